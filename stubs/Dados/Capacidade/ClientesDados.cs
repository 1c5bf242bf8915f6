// Stand-in for the Solribex platform: replaces the client data (Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados).
namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;

public sealed record IdentidadeCliente(int Valor);

public enum TipoEmpresa
{
    NaoInformado = 0,
    Produtor,
    PrestadorDeServico,
}

public sealed record Cliente(TipoEmpresa TipoEmpresa);
