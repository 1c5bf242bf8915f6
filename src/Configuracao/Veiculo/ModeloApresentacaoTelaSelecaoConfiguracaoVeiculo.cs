/*
 * Vehicle configuration menu that opens one of four sub-screens: vehicle speeds, sections, light
 * bar and a GPS submenu. When run, it receives an array of controller type identities and keeps
 * it. It forwards that array only to the sections screen; the other three open with no input. Each
 * button command builds a fresh presenter from its injected factory and pushes it on the shared
 * navigation controller, and the back command pops this screen.
 */
using System.Windows.Input;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;

public class ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo : PresentationModelBase<IdentidadeTipoControlador[], Void>
{
    private readonly NavigationController navigationController;
    private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculoVeiculo, Void, Void>> fabricaApresentacaoConfiguracaoVeiculoVeiculo;
    private readonly Factory<PresenterBase<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculoGps, Void, Void>> fabricaApresentacaoTelaSelecaoConfiguracaoVeiculoGps;
    private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoSecaoVeiculo, IdentidadeTipoControlador[], Void>> _fabricaApresentacaoConfiguracaoSecao;
    private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo, Void, Void>> fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo;
    /// <summary>
    /// Starts empty so that a sections push before OnRunStarting forwards an empty array instead of
    /// null; OnRunStarting replaces it with the caller's input.
    /// </summary>
    private IdentidadeTipoControlador[] identidadesTiposControlador = [];

    public ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo(NavigationController navigationController, Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculoVeiculo, Void, Void>> fabricaApresentacaoConfiguracaoVeiculoVeiculo, Factory<PresenterBase<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculoGps, Void, Void>> fabricaApresentacaoTelaSelecaoConfiguracaoVeiculoGps, Factory<PresenterBase<ModeloApresentacaoConfiguracaoSecaoVeiculo, IdentidadeTipoControlador[], Void>> fabricaApresentacaoConfiguracaoSecao, Factory<PresenterBase<ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo, Void, Void>> fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo)
    {
        this.navigationController = navigationController;
        this.fabricaApresentacaoConfiguracaoVeiculoVeiculo = fabricaApresentacaoConfiguracaoVeiculoVeiculo;
        this.fabricaApresentacaoTelaSelecaoConfiguracaoVeiculoGps = fabricaApresentacaoTelaSelecaoConfiguracaoVeiculoGps;
        _fabricaApresentacaoConfiguracaoSecao = fabricaApresentacaoConfiguracaoSecao;
        this.fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo = fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo;
        this.ComandoVoltar = new SynchronizedCommand(Voltar);
        this.BtnConfigVeiculo = new SynchronizedCommand(FuncaoBtnConfigVeiculo);
        this.BtnConfigSecoes = new SynchronizedCommand(FuncaoBtnConfigSecoes);
        this.BtnConfigBarraDeLuz = new SynchronizedCommand(FuncaoBtnConfigBarraDeLuz);
        this.BtnConfigGps = new SynchronizedCommand(FuncaoBtnConfigGps);
    }

    /// <summary>
    /// All five commands are assigned once in the constructor; the setters still skip equal values
    /// and notify, so a replaced command would reach the bindings.
    /// </summary>
    public ICommand ComandoVoltar { get => field; set { if (object.Equals(field, value)) return; field = value; OnPropertyChanged(nameof(ComandoVoltar)); } }
    public ICommand BtnConfigVeiculo { get => field; set { if (object.Equals(field, value)) return; field = value; OnPropertyChanged(nameof(BtnConfigVeiculo)); } }
    public ICommand BtnConfigSecoes { get => field; set { if (object.Equals(field, value)) return; field = value; OnPropertyChanged(nameof(BtnConfigSecoes)); } }
    public ICommand BtnConfigBarraDeLuz { get => field; set { if (object.Equals(field, value)) return; field = value; OnPropertyChanged(nameof(BtnConfigBarraDeLuz)); } }
    public ICommand BtnConfigGps { get => field; set { if (object.Equals(field, value)) return; field = value; OnPropertyChanged(nameof(BtnConfigGps)); } }

    /// <summary>
    /// Nothing here awaits, so a completed task is returned. The array reference is stored as
    /// given, without a null check.
    /// </summary>
    protected override Task OnRunStarting(IdentidadeTipoControlador[] input)
    {
        identidadesTiposControlador = input;
        return Task.CompletedTask;
    }
    
    private async Task Voltar()
    {
        await navigationController.PopAsync(this);
    }
    /// <summary>
    /// Every press creates a new presenter, and the push task is discarded, so the handler returns
    /// without waiting for navigation to finish.
    /// </summary>
    private void FuncaoBtnConfigVeiculo() { _ = navigationController.PushAsync(this.fabricaApresentacaoConfiguracaoVeiculoVeiculo.Create()); }
    /// <summary>
    /// The only destination that takes input; it receives the array stored by OnRunStarting.
    /// </summary>
    private void FuncaoBtnConfigSecoes() { _ = navigationController.PushAsync(this._fabricaApresentacaoConfiguracaoSecao.Create(), identidadesTiposControlador); }
    private void FuncaoBtnConfigBarraDeLuz() { _ = navigationController.PushAsync(this.fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo.Create()); }
    private void FuncaoBtnConfigGps() { _ = navigationController.PushAsync(this.fabricaApresentacaoTelaSelecaoConfiguracaoVeiculoGps.Create()); }
}
