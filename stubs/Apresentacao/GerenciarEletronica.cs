// Stand-in for the Solribex platform: replaces the platform's GPS information screen
// (Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica); it only goes back.
using System.Windows.Input;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;

public class ModeloApresentacaoInformacoesGps : PresentationModelBase<Void, Void>
{
    public ModeloApresentacaoInformacoesGps(NavigationController navigationController)
    {
        ComandoVoltar = new SynchronizedCommand(() => navigationController.PopAsync(this));
    }

    public ICommand ComandoVoltar { get; }

    protected override Task OnRunStarting(Void input) => Task.CompletedTask;
}
