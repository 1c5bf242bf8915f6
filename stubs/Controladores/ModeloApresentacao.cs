// Stand-in for the Solribex platform: replaces the controllers' presentation bases (Solribex.Maquina.Controladores.ModeloApresentacao):
// the app screen that opens the configured controller type, and the controller type's screen that starts and ends the controller.
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao;

/// <summary>
/// An app's screen: loads the device session, then opens the screen of one of its controller types (factory 0 to 3)
/// with that session. The platform's further factories (<c>params</c>) are not used by this stand-in.
/// </summary>
public abstract class ModeloApresentacaoAplicativo<T0, T1, T2, T3> : PresentationModelBase<Void, Void>
    where T0 : ModeloApresentacaoConfiguracao
    where T1 : ModeloApresentacaoConfiguracao
    where T2 : ModeloApresentacaoConfiguracao
    where T3 : ModeloApresentacaoConfiguracao
{
    private readonly Factory<PresenterBase<T0, SessaoDoDispositivo, Void>> fabrica0;
    private readonly Factory<PresenterBase<T1, SessaoDoDispositivo, Void>> fabrica1;
    private readonly Factory<PresenterBase<T2, SessaoDoDispositivo, Void>> fabrica2;
    private readonly Factory<PresenterBase<T3, SessaoDoDispositivo, Void>> fabrica3;

    protected ModeloApresentacaoAplicativo(
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        Factory<PresenterBase<T0, SessaoDoDispositivo, Void>> fabrica0,
        Factory<PresenterBase<T1, SessaoDoDispositivo, Void>> fabrica1,
        Factory<PresenterBase<T2, SessaoDoDispositivo, Void>> fabrica2,
        Factory<PresenterBase<T3, SessaoDoDispositivo, Void>> fabrica3,
        params object[] outrasFabricas)
    {
        Bus = bus;
        MessageDialog = messageDialog;
        NavigationController = navigationController;
        this.fabrica0 = fabrica0;
        this.fabrica1 = fabrica1;
        this.fabrica2 = fabrica2;
        this.fabrica3 = fabrica3;
    }

    public abstract IdentidadeAplicativo IdentidadeAplicativo { get; }

    public SessaoDoDispositivo SessaoDoDispositivo
    {
        get => field;
        private set
        {
            field = value;
            OnPropertyChanged();
        }
    }

    protected Bus Bus { get; }

    protected MessageDialog MessageDialog { get; }

    protected NavigationController NavigationController { get; }

    /// <summary>
    /// Opens the screen of controller type <paramref name="valor"/> (the factory of that number) with the session;
    /// ends when that screen ends. <paramref name="animar"/> is the view's transition, which the console has not.
    /// </summary>
    public Task InicializarConfiguracao(ushort valor, bool animar) => valor switch
    {
        0 => NavigationController.PushAsync(fabrica0.Create(), SessaoDoDispositivo),
        1 => NavigationController.PushAsync(fabrica1.Create(), SessaoDoDispositivo),
        2 => NavigationController.PushAsync(fabrica2.Create(), SessaoDoDispositivo),
        3 => NavigationController.PushAsync(fabrica3.Create(), SessaoDoDispositivo),
        _ => MessageDialog.ShowAsync($"Tipo de controlador {valor} desconhecido", null, EventLevel.Error),
    };

    /// <summary>What the back key does: leaves the app's screen.</summary>
    public Task VoltarComBackButtonPress() => NavigationController.PopAsync(this);

    protected override async Task OnRunStarting(Void input)
    {
        var consulta = await Bus.Send(new ObterSessaoDoDispositivo()).WithSync();
        if (consulta.TryGetValue(out var sessao, out _))
        {
            SessaoDoDispositivo = sessao;
        }
    }
}

/// <summary>
/// A controller type's screen, started with the device session: <see cref="ComandoInicializar"/> starts the controller
/// model with that session and the devices' monitor; <see cref="ComandoFinalizar"/> ends the controller model.
/// </summary>
public abstract class ModeloApresentacaoConfiguracao : PresentationModelBase<SessaoDoDispositivo, Void>
{
    private readonly ModeloAplicacaoControladorVeiculo modeloAplicacaoControlador;
    private SessaoDoDispositivo sessaoDoDispositivo;

    protected ModeloApresentacaoConfiguracao(
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        MonitorDispositivos monitorDispositivos,
        ModeloAplicacaoControladorVeiculo modeloAplicacaoControlador)
    {
        NavigationController = navigationController;
        MonitorDispositivos = monitorDispositivos;
        this.modeloAplicacaoControlador = modeloAplicacaoControlador;
        ComandoInicializar = new SynchronizedCommand(Inicializar);
        ComandoFinalizar = new SynchronizedCommand(() => modeloAplicacaoControlador?.Finalizar() ?? Task.CompletedTask);
    }

    public MonitorDispositivos MonitorDispositivos { get; }

    public ICommand ComandoInicializar { get; }

    public ICommand ComandoFinalizar { get; }

    /// <summary>The app configuration (controller type) this screen is for.</summary>
    protected abstract IdentidadeConfiguracaoAplicativo IdentidadeConfiguracaoAplicativo { get; }

    protected NavigationController NavigationController { get; }

    protected override Task OnRunStarting(SessaoDoDispositivo input)
    {
        sessaoDoDispositivo = input;
        return Task.CompletedTask;
    }

    private async Task Inicializar()
    {
        if (modeloAplicacaoControlador is not null)
        {
            await modeloAplicacaoControlador.Iniciar(sessaoDoDispositivo).WithSync();
        }
        await MonitorDispositivos.Iniciar(sessaoDoDispositivo).WithSync();
    }
}
