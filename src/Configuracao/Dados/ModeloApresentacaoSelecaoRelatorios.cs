/*
 * Presentation model for a screen that takes a job identity, shows that job's name and offers
 * buttons that open one of three report screens or go back. OnRunStarting first asks the bus for
 * the device session, then stores the input and looks up the job by device identity and job
 * identity, reporting any failed lookup in a message dialog. The stored identity is the state the
 * commands share: every navigation command passes it as input to a newly created presenter.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;

public class ModeloApresentacaoSelecaoRelatorios : PresentationModelBase<IdentidadeTrabalho, Void>
{
    private readonly NavigationController navigationController;
    private readonly Bus bus;
    private readonly MessageDialog messageDialog;

    /// <summary>
    /// Each factory is called on every button press, so every push gets a fresh presenter instance.
    /// </summary>
    private readonly Factory<PresenterBase<ModeloApresentacaoListaDeAlarmesVeiculoGuia, IdentidadeTrabalho, Void>>
        modeloApresentacaoListaDeAlarmesVeiculoGuia;

    private readonly Factory<PresenterBase<ModeloApresentacaoRelatorioVeiculo, IdentidadeTrabalho, Void>>
        modeloApresentacaoRelatorioVeiculo;

    private readonly Factory<PresenterBase<ModeloApresentacaoMapa, IdentidadeTrabalho, Void>>
        modeloApresentacaoMapa;

    /// <summary>
    /// Starts as a default-constructed identity and is replaced only after the session lookup
    /// succeeds.
    /// </summary>
    private IdentidadeTrabalho identidadeTrabalho;

    public ModeloApresentacaoSelecaoRelatorios(NavigationController navigationController, Bus bus,
        MessageDialog messageDialog,
        Factory<PresenterBase<ModeloApresentacaoListaDeAlarmesVeiculoGuia, IdentidadeTrabalho, Void>>
            modeloApresentacaoListaDeAlarmesVeiculoGuia,
        Factory<PresenterBase<ModeloApresentacaoRelatorioVeiculo, IdentidadeTrabalho, Void>>
            modeloApresentacaoRelatorioVeiculo, Factory<PresenterBase<ModeloApresentacaoMapa, IdentidadeTrabalho, Void>>
            modeloApresentacaoMapa)
    {
        this.navigationController = navigationController;
        this.bus = bus;
        this.messageDialog = messageDialog;

        this.modeloApresentacaoListaDeAlarmesVeiculoGuia = modeloApresentacaoListaDeAlarmesVeiculoGuia;
        this.modeloApresentacaoRelatorioVeiculo = modeloApresentacaoRelatorioVeiculo;
        this.modeloApresentacaoMapa = modeloApresentacaoMapa;
        identidadeTrabalho = new IdentidadeTrabalho();
        // Empty so the bound view shows no name until the job is found.
        NomeDoTrabalho = string.Empty;
        BtnVoltar = new SynchronizedCommand(() => navigationController.PopAsync(this));
        BtnAlarmes = new SynchronizedCommand(NavegarAlarmes);
        BtnIndicadores = new SynchronizedCommand(NavegarIndicadores);
        BtnMapa = new SynchronizedCommand(NavegarMapa);
    }

    public ICommand BtnVoltar { get; }
    public ICommand BtnAlarmes { get; }
    public ICommand BtnIndicadores { get; }
    public ICommand BtnMapa { get; }
    /// <summary>
    /// Raising the change notification lets the view refresh when OnRunStarting fills in the name
    /// after the screen is shown.
    /// </summary>
    public string NomeDoTrabalho { get; private set { field = value; OnPropertyChanged(); } }

    /// <inheritdoc />
    protected override async Task OnRunStarting(IdentidadeTrabalho input)
    {
        var consultaObterSessaoDoDispositivo= await bus.Send(new ObterSessaoDoDispositivo()).WithSync();
        // On failure the method returns before storing the input, so later navigation passes the
        // constructor's default identity.
        if (!consultaObterSessaoDoDispositivo.TryGetValue(out var sessaoDoDispositivo, out var aviso))
        {
            await messageDialog.ShowAsync($"Sessão do dispositivo não encontrada {aviso}").WithSync();
            
            return;
        }
        
        identidadeTrabalho = input;

        var consultaTrabalho =
            await bus.Send(new ObterTrabalho(sessaoDoDispositivo.Identidade.IdentidadeDispositivo, input)).WithSync();
        // If the job is not found, the input identity is still kept, so navigation passes it on
        // while the name stays empty.
        if (consultaTrabalho.TryGetValue(out var trabalho, out var avisoTrabalho))
        {
            NomeDoTrabalho = trabalho.Nome;
        }
        else
        {
            await messageDialog.ShowAsync($"Trabalho não encontrado {avisoTrabalho}").WithSync();
        }
    }

    private async Task NavegarAlarmes()
    {
        // Awaits the push, so the command finishes only once the new presenter has been pushed
        // with the stored identity.
        await navigationController.PushAsync(modeloApresentacaoListaDeAlarmesVeiculoGuia.Create(),
            identidadeTrabalho).WithSync();
    }

    private async Task NavegarIndicadores()
    {
        await navigationController.PushAsync(modeloApresentacaoRelatorioVeiculo.Create(), identidadeTrabalho).WithSync();
    }

    private async Task NavegarMapa()
    {
        await navigationController.PushAsync(modeloApresentacaoMapa.Create(), identidadeTrabalho).WithSync();
    }
}
