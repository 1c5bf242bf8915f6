// Stand-in for the Solribex platform: replaces the platform's antenna-offset screen
// (Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarGps); it only goes back.
using System.Windows.Input;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarGps;

public class ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps : PresentationModelBase<IdentidadeTipoControlador, Void>
{
    public ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps(NavigationController navigationController)
    {
        ComandoVoltar = new SynchronizedCommand(() => navigationController.PopAsync(this));
    }

    public ICommand ComandoVoltar { get; }

    protected override Task OnRunStarting(IdentidadeTipoControlador input) => Task.CompletedTask;
}
