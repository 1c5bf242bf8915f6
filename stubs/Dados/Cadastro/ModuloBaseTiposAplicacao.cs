// Stand-in for the Solribex platform: replaces the application types' factory
// (Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao).
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;

namespace Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;

public static class FabricaIdentidadeTipoAplicacao
{
    public static IdentidadeTipoAplicacao Veiculo => IdentidadeTipoAplicacao.Veiculo;
}
