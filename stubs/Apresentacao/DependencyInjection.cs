// Stand-in for the Solribex platform: replaces the registration of the platform's screens
// (Solribex.Maquina.Apresentacao.ModeloApresentacao.DependencyInjection) that our screens open.
using Solribex.Framework.Infraestrutura.DependencyInversion;
using Solribex.Infraestrutura.Dependency;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarGps;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.TelasConfiguracoes;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.DependencyInjection;

public sealed class ModeloApresentacaoContainerRegistration : ImmutableContainerBuilder
{
    public ModeloApresentacaoContainerRegistration()
        : base(GetRegistrations())
    {
    }

    private static IEnumerable<ContainerRegistration> GetRegistrations()
    {
        yield return CreateTransient<ModeloApresentacaoGerenciamentoTrabalho>();
        yield return CreateTransient<ModeloApresentacaoConfiguracaoDeslocamentoHorizontalImplemento>();
        yield return CreateTransient<ModeloApresentacaoConfiguracaoDeslocamentoVerticalImplemento>();
        yield return CreateTransient<ModeloApresentacaoInformacoesGps>();
        yield return CreateTransient<ModeloApresentacaoConfiguracoesGps>();
        yield return CreateTransient<ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps>();
        yield return CreateSingleton<InformacaoHeader>();
    }
}
