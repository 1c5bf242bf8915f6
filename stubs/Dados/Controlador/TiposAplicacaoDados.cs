// Stand-in for the Solribex platform: replaces the application-type identity
// (Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados).
namespace Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

public sealed record IdentidadeTipoAplicacao(byte Valor)
{
    public static IdentidadeTipoAplicacao Veiculo { get; } = new(1);
}
