/*
 * GPS submenu of the vehicle configuration with two destinations: the antenna offset screen and
 * the GPS information screen. Each button builds a new presenter from its injected factory and
 * pushes it, with no input, on the shared navigation controller. The back command pops this screen
 * off that same controller.
 */
using System.Windows.Input;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;

public class ModeloApresentacaoTelaSelecaoConfiguracaoVeiculoGps : PresentationModelBase<Void, Void>
{
    private readonly NavigationController navigationController;
    private readonly Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoInformacoesGps;
    private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps, Void, Void>> fabricaApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps;

    public ModeloApresentacaoTelaSelecaoConfiguracaoVeiculoGps(NavigationController navigationController, Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoInformacoesGps, Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps, Void, Void>> fabricaApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps)
    {
        this.navigationController = navigationController;
        this.fabricaApresentacaoInformacoesGps = fabricaApresentacaoInformacoesGps;
        this.fabricaApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps = fabricaApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps;
        this.ComandoVoltar = new SynchronizedCommand(Voltar);
        this.BtnDeslocamentoHorizontal = new SynchronizedCommand(FuncaoBtnDeslocamentoHorizontal);
        this.BtnInformacoesGps = new SynchronizedCommand(FuncaoBtnInformacoesGps);
    }

    /// <summary>
    /// Assigned once in the constructor; the setters notify only when the command instance actually
    /// changes.
    /// </summary>
    public ICommand ComandoVoltar { get => field; set { if (object.Equals(field, value)) return; field = value; OnPropertyChanged(nameof(ComandoVoltar)); } }
    public ICommand BtnDeslocamentoHorizontal { get => field; set { if (object.Equals(field, value)) return; field = value; OnPropertyChanged(nameof(BtnDeslocamentoHorizontal)); } }
    public ICommand BtnInformacoesGps { get => field; set { if (object.Equals(field, value)) return; field = value; OnPropertyChanged(nameof(BtnInformacoesGps)); } }

    /// <summary>
    /// The screen takes no input and loads nothing, so startup completes immediately.
    /// </summary>
    protected override Task OnRunStarting(Void input)
    {
        return Task.CompletedTask;
    }
    
    private async Task Voltar()
    {
        // Awaits the pop so the back command finishes only once this screen has left the stack.
        await navigationController.PopAsync(this);
    }
    /// <summary>
    /// The push task is discarded, so the command returns before the new screen is shown, and each
    /// press creates a new presenter.
    /// </summary>
    private void FuncaoBtnDeslocamentoHorizontal() { _ = navigationController.PushAsync(this.fabricaApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps.Create()); }
    private void FuncaoBtnInformacoesGps() { _ = navigationController.PushAsync(this.fabricaApresentacaoInformacoesGps.Create()); }
}
