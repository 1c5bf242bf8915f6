/*
 * Drives a screen that edits the X offset of the device's position sensor. OnRunStarting runs
 * first. It loads the device session and the app's port, antenna type and baud rate, then
 * subscribes to sensor configuration events. It selects the first listed sensor and reads its
 * offset. The offset is kept as a centimetre magnitude and a separate sign. Any change to either
 * value enables Save. Saving re-reads the sensor's current configuration and sends it back
 * unchanged except for the offset, which becomes sign × cm / 100 metres on X and zero on Y.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using System.Windows.Input;
using Solribex.Maquina.Apresentacao.ModeloApresentacao;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloSolribex.DispositivoAplicativos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Eventos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicaoPreciso.Eventos;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.Trcs.Eventos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloEmbarcado.Componentes.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;

public class ModeloApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps : PresentationModelBase<Void, Void>, IDisposable
{
    private readonly Bus bus;
    private readonly MessageDialog messageDialog;

    /// <summary>
    /// Set only by a successful OnRunStarting. Every later method dereferences it with the
    /// null-forgiving operator, so they assume that step succeeded.
    /// </summary>
    private SessaoDoDispositivo? sessaoDoDispositivo;
    /// <summary>
    /// Holds the bus handler registrations made in OnRunStarting. It is replaced on each run and
    /// disposed together with this model.
    /// </summary>
    private DisposableContainer? disposableContainer;

    public ModeloApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps(
        Bus bus, MessageDialog messageDialog,
        NavigationController navigationController)
    {
        this.bus = bus;
        this.messageDialog = messageDialog;

        // Both commands use the same synchronization behaviour. Back removes this model from the
        // navigation stack and discards its result.
        ComandoVoltar = new SynchronizedCommand(
            async () => { _ = await navigationController.PopAsync(this).WithSync(); }, SynchronizationBehavior.ModeloApresentacao);
        ComandoSalvar = new SynchronizedCommand(
            TaskSalvarConfiguracao, SynchronizationBehavior.ModeloApresentacao);
    }

    #region Propriedades

    private TipoSensorPosicao _TipoAntenaSelecionado;

    public TipoSensorPosicao TipoAntenaSelecionado
    {
        get => this._TipoAntenaSelecionado;
        set
        {
            if (this._TipoAntenaSelecionado == value) return;
            this._TipoAntenaSelecionado = value;
            this.OnPropertyChanged();
        }
    }


    /// <summary>
    /// Starts empty, and OnRunStarting also maps a missing port to an empty string. The setter
    /// itself does not reject null.
    /// </summary>
    private string _PortaSerialSelecionada = string.Empty;

    public string PortaSerialSelecionada
    {
        get => this._PortaSerialSelecionada;
        set
        {
            if (string.Equals(this._PortaSerialSelecionada, value, StringComparison.Ordinal)) return;
            this._PortaSerialSelecionada = value;
            this.OnPropertyChanged();
        }
    }


    /// <summary>
    /// Filled from the stored app parameters. Zero (the uint default) when the parameter is absent.
    /// </summary>
    private uint _BaudrateSelecionado;

    public uint BaudrateSelecionado
    {
        get => this._BaudrateSelecionado;
        set
        {
            if (this._BaudrateSelecionado == value) return;
            this._BaudrateSelecionado = value;
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// The sensor whose offset is being edited. Event handlers compare its identity, and Save
    /// refuses to run while it is null.
    /// </summary>
    private Componente? _ComponenteSelecionado;

    public Componente? ComponenteSelecionado
    {
        get => this._ComponenteSelecionado;
        set
        {
            if (Equals(this._ComponenteSelecionado, value)) return;
            this._ComponenteSelecionado = value;
            this.OnPropertyChanged();
        }
    }

    private ICommand? _ComandoVoltar;

    public ICommand? ComandoVoltar
    {
        get => this._ComandoVoltar;
        set
        {
            if (Equals(this._ComandoVoltar, value)) return;
            this._ComandoVoltar = value;
            this.OnPropertyChanged();
        }
    }

    private ICommand? _ComandoSalvar;

    public ICommand? ComandoSalvar
    {
        get => this._ComandoSalvar;
        set
        {
            if (Equals(this._ComandoSalvar, value)) return;
            this._ComandoSalvar = value;
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// Holds the sign of the X offset as Math.Sign returns it (-1, 0 or 1), while
    /// DeslocamentoXcmValue holds the magnitude. Save multiplies them, so a sign of 0 saves 0 m
    /// whatever the centimetre value. Like the magnitude setter, this one calls
    /// OnDeslocamentoXcmValueChanged before notifying, which enables Save.
    /// </summary>
    private int _DeslocamentoXbuttons;

    public int DeslocamentoXbuttons
    {
        get => this._DeslocamentoXbuttons;
        set
        {
            if (this._DeslocamentoXbuttons == value) return;
            this._DeslocamentoXbuttons = value;
            this.OnDeslocamentoXcmValueChanged();
            this.OnPropertyChanged();
        }
    }

    /// <summary>
    /// Magnitude in centimetres, never negative when loaded. Example: a stored X of -0.35 m loads
    /// as 35 with sign -1 and is saved back as -1 × 35 / 100 = -0.35 m.
    /// </summary>
    private double _DeslocamentoXcmValue;

    public double DeslocamentoXcmValue
    {
        get => this._DeslocamentoXcmValue;
        set
        {
            // Exact double comparison, so only an identical value skips the notification and the
            // Save enabling.
            if (this._DeslocamentoXcmValue == value) return;
            this._DeslocamentoXcmValue = value;
            this.OnDeslocamentoXcmValueChanged();
            this.OnPropertyChanged();
        }
    }


    /// <summary>
    /// Bound to the Save button. It is cleared after each load and each successful save, and set by
    /// any offset edit.
    /// </summary>
    private bool _IsSalvarEnabled;

    public bool IsSalvarEnabled
    {
        get => this._IsSalvarEnabled;
        set
        {
            if (this._IsSalvarEnabled == value) return;
            this._IsSalvarEnabled = value;
            this.OnPropertyChanged();
        }
    }

    #endregion

    protected override async Task OnRunStarting(Void input)
    {
        var consulta = await this.bus.Send(new ObterSessaoDoDispositivo()).WithSync();
        // On failure the dialog is shown and the method returns without calling Finish, unlike the
        // app-record failure below. The session field then stays null.
        if (!consulta.TryGetValue(out this.sessaoDoDispositivo, out var aviso))
        {
            _ = await this.messageDialog.ShowAsync(
                    "Sessao do Dispositivo fechada", aviso.ToString(),
                    EventLevel.Error, MessageDialogResult.None)
                .WithSync();
            return;
        }

        // The device identity is passed for both arguments. The repository call returns the stored
        // app record, creating it if needed.
        var consultaDispAplicativo = await RepositorioDispositivoAplicativoSolribex
            .ObterOuInicializar(this.bus, this.sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                this.sessaoDoDispositivo.Identidade.IdentidadeDispositivo).WithSync();
        if (!consultaDispAplicativo.TryGetValue(out var dispositivoAplicativo, out var avisoDispAplicativo))
        {
            _ = await this.messageDialog.ShowAsync(
                    "Aplicativo Solribex nao cadastrado!", avisoDispAplicativo.ToString(),
                    EventLevel.Error, MessageDialogResult.None)
                .WithSync();
            // Ends this screen's run, because without the app record there are no parameters to
            // show.
            _ = await base.Finish(Void.Value).WithSync();
            return;
        }

        // Absent parameters fall back to an empty string or the type's default value.
        this.PortaSerialSelecionada = dispositivoAplicativo.Parametros.Porta ?? string.Empty;
        this.TipoAntenaSelecionado = dispositivoAplicativo.Parametros.TipoAntena ?? default;
        this.BaudrateSelecionado = dispositivoAplicativo.Parametros.Baudrate ?? default;


        // Disposing the previous container before creating a new one keeps a repeated run from
        // holding two registrations for each event.
        this.disposableContainer?.Dispose();
        this.disposableContainer = new DisposableContainer();
        this.disposableContainer.Add(
            this.bus.RegisterEventHandler<ConfiguracaoSensorPosicaoAlterada>(
                this.EventoConfiguracaoSensorPosicaoAlterada));
        this.disposableContainer.Add(
            this.bus.RegisterEventHandler<ConfiguracaoSensorPosicaoPrecisoAlterada>(
                this.EventoConfiguracaoSensorPosicaoPrecisoAlterada));
        // Loading the offset goes through the property setters, which turn Save on. The next line
        // turns it off again, including on paths where the load itself did not.
        await this.TaskObterTodosSensoresPosicao().WithSync();

        this.IsSalvarEnabled = false;
    }
    protected override void Dispose(bool disposing)
    {
        // The container is disposed whatever the value of disposing, after the base disposal.
        base.Dispose(disposing);
        this.disposableContainer?.Dispose();
    }

    private Task EventoConfiguracaoSensorPosicaoPrecisoAlterada(
        ConfiguracaoSensorPosicaoPrecisoAlterada notification, CancellationToken cancellationToken)
    {
        // Ignores notifications for other components. With nothing selected, the left side is null
        // and only a notification with a null identity would pass.
        if (this.ComponenteSelecionado?.Identidade != notification.IdentidadeComponente)
            return Task.CompletedTask;
        // Converts metres to a centimetre magnitude and keeps the sign apart. Because the setters
        // run, an external change leaves Save enabled.
        this.DeslocamentoXcmValue = Math.Abs(notification.ConfiguracaoSensorPosicaoPreciso.Deslocamento.X.Value * 100d);
        this.DeslocamentoXbuttons = Math.Sign(notification.ConfiguracaoSensorPosicaoPreciso.Deslocamento.X.Value);
        return Task.CompletedTask;
    }

    private Task EventoConfiguracaoSensorPosicaoAlterada(
        ConfiguracaoSensorPosicaoAlterada notification, CancellationToken cancellationToken)
    {
        // Same filtering and conversion as the precise-sensor handler, for the ordinary sensor
        // event.
        if (this.ComponenteSelecionado?.Identidade != notification.IdentidadeComponente)
            return Task.CompletedTask;
        this.DeslocamentoXcmValue = Math.Abs(notification.ConfiguracaoSensorPosicao.Deslocamento.X.Value * 100d);
        this.DeslocamentoXbuttons = Math.Sign(notification.ConfiguracaoSensorPosicao.Deslocamento.X.Value);
        return Task.CompletedTask;
    }



    #region Metodo

    /// <summary>
    /// Only the first sensor is used: the loop selects it, reads its offset and breaks. Precise
    /// sensors are queried only when the ordinary query fails. A successful but empty ordinary page
    /// selects nothing and does not fall through.
    /// </summary>
    private async Task TaskObterTodosSensoresPosicao()
    {
        var obterPosicao = new ObterTodosSensoresPosicao(
            this.sessaoDoDispositivo!.Identidade.IdentidadeDispositivo,
            null);

        var retornoObterPosicao = await this.bus
            .Send(obterPosicao)
            .WithSync();
        if (retornoObterPosicao.TryGetValue(
                out var paginaResultadoPosicao, out _))
        {
            foreach (var posicao in paginaResultadoPosicao)
            {
                // The selection must be set before reading, because TaskLerConfiguracaoTrc returns
                // early when nothing is selected.
                this.ComponenteSelecionado = posicao.ToComponente();
                await this.TaskLerConfiguracaoTrc(posicao.Identidade).WithSync();
                break;
            }
        }
        else
        {
            var obterPosicaoPreciso = new ObterTodosSensoresPosicaoPreciso(
                this.sessaoDoDispositivo!.Identidade.IdentidadeDispositivo,
                null);

            var retornoObterPosicaoPreciso = await this.bus
                .Send(obterPosicaoPreciso)
                .WithSync();
            if (retornoObterPosicaoPreciso.TryGetValue(
                    out var paginaResultadoPreciso, out _))
            {
                foreach (var posicao in paginaResultadoPreciso)
                {
                    this.ComponenteSelecionado = posicao.ToComponente();
                    await this.TaskLerConfiguracaoTrc(posicao.Identidade).WithSync();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The null check is on the selected component, but the sensor is looked up by the identity
    /// argument. The precise sensor is tried first and the ordinary one second, the reverse of the
    /// listing order.
    /// </summary>
    private async Task TaskLerConfiguracaoTrc(IdentidadeComponente? identidadeComponente)
    {
        if (this.ComponenteSelecionado == null)
            return;
        var consultaPosicaoPreciso = await this.bus.Send(new ObterSensorPosicaoPreciso(
            this.sessaoDoDispositivo!.Identidade.IdentidadeDispositivo,
            identidadeComponente, false,
            false)).WithSync();
        if (consultaPosicaoPreciso.TryGetValue(out var posicaoPreciso, out var _))
        {
            // Each successful branch ends by disabling Save, because the two assignments above
            // have just enabled it.
            this.DeslocamentoXcmValue = Math.Abs(posicaoPreciso.Configuracao.Deslocamento.X.Value * 100d);
            this.DeslocamentoXbuttons = Math.Sign(posicaoPreciso.Configuracao.Deslocamento.X.Value);
            this.IsSalvarEnabled = false;
        }
        else
        {
            var consultaPosicao = await this.bus.Send(new ObterSensorPosicao(
                this.sessaoDoDispositivo!.Identidade.IdentidadeDispositivo,
                identidadeComponente, false,
                false)).WithSync();
            if (!consultaPosicao.TryGetValue(out var posicao, out _))
            {
                // Reached only when neither lookup succeeds. The displayed values keep whatever
                // they held before.
                _ = await this.messageDialog.ShowAsync(
                        "Erro: Não foi possivel encontrar Sensor de Posição")
                    .WithSync();
                return;
            }

            this.DeslocamentoXcmValue = Math.Abs(posicao.Configuracao.Deslocamento.X.Value * 100d);
            this.DeslocamentoXbuttons = Math.Sign(posicao.Configuracao.Deslocamento.X.Value);
            this.IsSalvarEnabled = false;
        }
    }

    /// <summary>
    /// Looks up the ordinary sensor first and the precise one second. Each configuration is rebuilt
    /// by copying every field from the stored one except the offset, so only X changes and Y is
    /// forced to zero.
    /// </summary>
    private async Task TaskSalvarConfiguracao()
    {
        if (this.ComponenteSelecionado == null)
        {
            _ = await this.messageDialog.ShowAsync(
                    "Erro: Selecione um Sensor de Posição", "Erro")
                .WithSync();
            return;
        }

        // Re-reading right before saving means the other fields come from the sensor's current
        // configuration, not from a copy taken at load time.
        var consultaPosicao = await this.bus.Send(new ObterSensorPosicao(
            this.sessaoDoDispositivo!.Identidade.IdentidadeDispositivo,
            this.ComponenteSelecionado.Identidade!, false,
            false)).WithSync();
        if (consultaPosicao.TryGetValue(out var posicao, out var _))
        {
            var aviso = await this.bus.Send(new ConfigurarSensorPosicao(
                    this.sessaoDoDispositivo!.Identidade.IdentidadeDispositivo,
                    this.ComponenteSelecionado.Identidade!, new ConfiguracaoSensorPosicao(
                        posicao.Configuracao.Tipo,
                        posicao.Configuracao.Frequencia,
                        new PositionUtm2D(
                            new Metre(
                                this.DeslocamentoXbuttons *
                                this.DeslocamentoXcmValue / 100),
                            Metre.Zero),
                        posicao.Configuracao.FilterF,
                        posicao.Configuracao.FilterK,
                        posicao.Configuracao.VelocidadeMinima)))
                .WithSync();
            // Any non-default result from the configure command counts as failure. The method
            // returns before the success dialog, so Save stays enabled for a retry.
            if (aviso != default)
            {
                _ = await this.messageDialog.ShowAsync(
                        $"Erro: Não foi possivel configurar Sensor de Posição\n{aviso}", "Erro")
                    .WithSync();
                return;
            }
        }
        else
        {
            var consultaPosicaoPreciso = await this.bus.Send(new ObterSensorPosicaoPreciso(
                this.sessaoDoDispositivo!.Identidade.IdentidadeDispositivo,
                this.ComponenteSelecionado.Identidade!, false,
                false)).WithSync();
            // The precise configuration also carries Altura, which is copied unchanged.
            if (!consultaPosicaoPreciso.TryGetValue(out var posicaoPreciso, out var _))
            {
                _ = await this.messageDialog.ShowAsync(
                        "Erro: Não foi possivel encontrar Sensor de Posição", "Erro")
                    .WithSync();
                return;
            }

            var aviso = await this.bus.Send(new ConfigurarSensorPosicaoPreciso(
                    this.sessaoDoDispositivo!.Identidade.IdentidadeDispositivo,
                    this.ComponenteSelecionado.Identidade!, new ConfiguracaoSensorPosicaoPreciso(
                        posicaoPreciso.Configuracao.Tipo,
                        posicaoPreciso.Configuracao.Frequencia,
                        new PositionUtm2D(
                            new Metre(
                                this.DeslocamentoXbuttons *
                                this.DeslocamentoXcmValue / 100),
                            Metre.Zero),
                        posicaoPreciso.Configuracao.Altura,
                        posicaoPreciso.Configuracao.FilterF,
                        posicaoPreciso.Configuracao.FilterK,
                        posicaoPreciso.Configuracao.VelocidadeMinima
                    )))
                .WithSync();
            if (aviso != default)
            {
                _ = await this.messageDialog.ShowAsync(
                        $"Erro: Não foi possivel configurar Sensor de Posição Preciso\n{aviso}", "Erro")
                    .WithSync();
                return;
            }
        }

        // Missing localized strings fall back to empty text.
        _ = await this.messageDialog.ShowAsync(Strings.AsConfiguracoesDaAplicacaoForamSalvas ?? "",
                Strings.Sucesso ?? "")
            .WithSync();
        // Reached only after one of the two configure commands succeeds. Save stays off until the
        // next edit.
        this.IsSalvarEnabled = false;
    }


    #endregion

    /// <summary>
    /// Called by both offset setters, so any edit, including one made by an event handler, marks
    /// the offset as unsaved.
    /// </summary>
    private void OnDeslocamentoXcmValueChanged()
    {
        this.IsSalvarEnabled = true;
    }

    /// <summary>
    /// The explicit interface implementation forwards to the base class Dispose.
    /// </summary>
    void IDisposable.Dispose() => base.Dispose();
}
