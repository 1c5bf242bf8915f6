// Stand-in for the Solribex platform: replaces the vehicle controller types
// (Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador).
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;

public static class IdentidadeTipoControladorVeiculo
{
    /// <summary>The vehicle's implement: offset, sections and speeds.</summary>
    public static IdentidadeTipoControlador Padrao { get; } = new(IdentidadeTipoAplicacao.Veiculo, 1);

    /// <summary>The light bar.</summary>
    public static IdentidadeTipoControlador BarraDeLuzVeiculo { get; } = new(IdentidadeTipoAplicacao.Veiculo, 2);
}
