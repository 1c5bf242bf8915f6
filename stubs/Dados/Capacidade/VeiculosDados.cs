// Stand-in for the Solribex platform: replaces the veiculo data (Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados).
namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;

public sealed record IdentidadeVeiculo(int Valor);

public sealed record Veiculo(string Nome);
