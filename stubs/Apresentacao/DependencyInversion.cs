// Stand-in for the Solribex platform: replaces the registration of the controllers' application layer
// (Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.DependencyInversion): one controller model of each type
// and one devices' monitor, shared by every screen.
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.DependencyInversion;

public sealed class ModeloApresentacaoAplicativosContainerRegistration : ImmutableContainerBuilder
{
    public ModeloApresentacaoAplicativosContainerRegistration()
        : base(GetRegistrations())
    {
    }

    private static IEnumerable<ContainerRegistration> GetRegistrations()
    {
        yield return CreateSingleton<ModeloAplicacaoControladorVeiculoNenhum>();
        yield return CreateSingleton<ModeloAplicacaoControladorVeiculoGuia>();
        yield return CreateSingleton<ModeloAplicacaoControladorVeiculoPiloto>();
        yield return CreateSingleton<MonitorDispositivos>();
    }
}
