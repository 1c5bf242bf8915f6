// Stand-in for the Solribex platform: replaces the applications' factory (Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos).
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;

namespace Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;

public static class FabricaIdentidadeAplicativo
{
    public static IdentidadeAplicativo Veiculo { get; } = new(1);
}
