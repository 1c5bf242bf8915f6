// Stand-in for the Solribex platform: replaces the operador data (Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados).
namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;

public sealed record IdentidadeOperador(int Valor);

public sealed record Operador(string Nome);
