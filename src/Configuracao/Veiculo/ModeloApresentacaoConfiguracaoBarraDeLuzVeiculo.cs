/*
 * Presentation model for a screen that edits two light-bar distances of the current device's
 * vehicle controller. On start it asks the bus for the device session, then loads the light-bar
 * controlling-device record. If that load fails, it first obtains or initializes the
 * applying-device record and then obtains or initializes the light-bar record, and it copies any
 * stored distances into its properties. Editing either distance recomputes IsSalvarEnabled, which
 * needs both values above zero. Saving reloads the record, writes both distances back through
 * Alterar and runs the success or error popup command supplied from outside.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;

using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Mathematics.Model.Dimensions.Length;

using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosControlando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.DispositivosAplicando;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposControlador;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Indicadores;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Alarmes;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosAplicando;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
/// <summary>
/// Runs with no input and produces no output, as the Void type arguments show.
/// </summary>
public class ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo
    : PresentationModelBase<Void, Void>
{
    private readonly Bus bus;
    private readonly NavigationController navigationController;

    /// <summary>
    /// Filled only by OnRunStarting; SalvarParametros reads its identity again, so saving relies on
    /// the start having found a session.
    /// </summary>
    private SessaoDoDispositivo sessaoDoDispositivo;

    public ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo(Bus bus, NavigationController navigationController)
    {
        this.bus = bus;
        this.navigationController = navigationController;
        ComandoVoltar = new SynchronizedCommand(Voltar, SynchronizationBehavior.Ignore, true);
        ComandoSalvar = new SynchronizedCommand(SalvarParametros, SynchronizationBehavior.Ignore, true);
    }

    #region Commands
    public ICommand ComandoSalvar { get; }
    public ICommand ComandoVoltar { get; }


    /// <summary>
    /// Assigned from outside; executed with a null argument after a successful save. When it is
    /// unset, the null-conditional call shows nothing.
    /// </summary>
    public ICommand ShowPopUpSalvar {
        get => this.showPopUpSalvar;
        set
        {
            if (Equals(this.showPopUpSalvar, value))
                return;
            this.showPopUpSalvar = value;
            OnPropertyChanged(nameof(ShowPopUpSalvar));
        }
    }

    /// <summary>
    /// Executed when Alterar returns anything other than Completo; like ShowPopUpSalvar it may be
    /// left unset.
    /// </summary>
    public ICommand ShowPopUpErro
    {
        get => this.showPopUpErro;
        set
        {
            if (Equals(this.showPopUpErro, value)) return;
            this.showPopUpErro = value;
            OnPropertyChanged(nameof(ShowPopUpErro));
        }
    }
    #endregion

    #region Propriedades
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ICommand showPopUpSalvar;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ICommand showPopUpErro;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float distanciaEntrePontosBarraDeLuz;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float distanciaDeRealinhamento;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isSalvarEnabled;
    
    public float DistanciaEntrePontosBarraDeLuz
    {
        get => this.distanciaEntrePontosBarraDeLuz;
        set
        {
            // Exact float comparison: an equal value skips both the enablement check and the
            // change notification.
            if (this.distanciaEntrePontosBarraDeLuz == value) return;
            this.distanciaEntrePontosBarraDeLuz = value;
            // Runs before the notification, so IsSalvarEnabled is already updated when listeners
            // hear of the distance change.
            OnDistanciaEntrePontosBarraDeLuzChanged();
            OnPropertyChanged(nameof(DistanciaEntrePontosBarraDeLuz));
        }
    }
    public float DistanciaDeRealinhamento
    {
        get => this.distanciaDeRealinhamento;
        set
        {
            if (this.distanciaDeRealinhamento == value) return;
            this.distanciaDeRealinhamento = value;
            OnDistanciaDeRealinhamentoChanged();
            OnPropertyChanged(nameof(DistanciaDeRealinhamento));
        }
    }
    public bool IsSalvarEnabled
    {
        get => this.isSalvarEnabled;
        set
        {
            if (this.isSalvarEnabled == value) return;
            this.isSalvarEnabled = value;
            OnPropertyChanged(nameof(IsSalvarEnabled));
        }
    }
    #endregion

    /// <summary>
    /// Loads the stored parameters. Any failed step returns silently, leaving both distances at 0
    /// and saving disabled.
    /// </summary>
    protected override async Task OnRunStarting(Void input)
    {
        var consultaSessao = 
            await this.bus.Send(new ObterSessaoDoDispositivo())
                .WithSync();
        // The session is written straight into the field that SalvarParametros uses later.
        if (!consultaSessao.TryGetValue(out this.sessaoDoDispositivo, out AvisosSessaoDoDispositivo aviso))
            return;

        var consulta = await RepositorioDispositivoControlandoVeiculo
            .Obter(this.bus, this.sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    this.sessaoDoDispositivo.Identidade.IdentidadeDispositivo, 
                    IdentidadeTipoControladorVeiculo.BarraDeLuzVeiculo)
            .WithSync();

        // Fallback path taken when the light-bar record cannot be read as it stands.
        if (!consulta.TryGetValue(out var dispositivoControlando, out _))
        {
            // The applying-device record is obtained or initialized before the light-bar record is
            // created; if this fails, nothing is loaded.
            var consultaDispositivoAplicando = await RepositorioDispositivoAplicandoVeiculo.ObterOuInicializar(this.bus,
                this.sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                this.sessaoDoDispositivo.Identidade.IdentidadeDispositivo)
                .WithSync();

            if (!consultaDispositivoAplicando.TryGetValue(out _, out _))
            {
                return;
            }

            // Second attempt that initializes the record if needed, passing four Metre values of
            // 3.
            consulta = await RepositorioDispositivoControlandoVeiculo
                .ObterOuInicializar(this.bus, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, 
                    sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    IdentidadeTipoControladorVeiculo.BarraDeLuzVeiculo,
                    new Metre[] { new Metre(3d), new Metre(3d), new Metre(3d), new Metre(3d) })
                .WithSync();

            if (!consulta.TryGetValue(out dispositivoControlando, out _))
            {
                return;
            }
        }

        // Only values that are present overwrite the properties; a missing value keeps the current
        // one.
        if (dispositivoControlando.Parametros.DistanciaEntrePontosBarraDeLuz.HasValue)
        {
            this.DistanciaEntrePontosBarraDeLuz = dispositivoControlando.Parametros.DistanciaEntrePontosBarraDeLuz.Value;
        }

        if (dispositivoControlando.Parametros.DistanciaDeRealinhamento.HasValue)
        {
            this.DistanciaDeRealinhamento = dispositivoControlando.Parametros.DistanciaDeRealinhamento.Value;
        }

        // The setters above may have turned saving on. For example, loading 2 and then 5 gives
        // false after the first set and true after the second. This line forces it back to false,
        // so an unedited screen cannot save.
        this.IsSalvarEnabled = false;
    }

    
    private async Task SalvarParametros() 
    {
        // Re-reads the record instead of keeping the one loaded at start, so the write is based on
        // the current stored state.
        var consulta = await RepositorioDispositivoControlandoVeiculo
            .Obter(this.bus, sessaoDoDispositivo.Identidade.IdentidadeDispositivo, 
                    sessaoDoDispositivo.Identidade.IdentidadeDispositivo, 
                    IdentidadeTipoControladorVeiculo.BarraDeLuzVeiculo)
            .WithSync();

        // Saving proceeds only when the read returns Completo. Otherwise the method ends without
        // showing either popup.
        if (consulta.TryGetValue(out var dispositivoControlando, out var avisosDispositivoControlando) && avisosDispositivoControlando == AvisosDispositivoControlando.Completo)
        {
            dispositivoControlando.Parametros.DistanciaEntrePontosBarraDeLuz = DistanciaEntrePontosBarraDeLuz;
            dispositivoControlando.Parametros.DistanciaDeRealinhamento = DistanciaDeRealinhamento;
            
            var alterar = await RepositorioDispositivoControlandoVeiculo
                .Alterar(this.bus, this.sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    dispositivoControlando).WithSync();

            // On success, saving is disabled until the next edit enables it again.
            if (alterar == AvisosDispositivoControlando.Completo)
            {
                this.IsSalvarEnabled = false;
                ShowPopUpSalvar?.Execute(null);
            }
            else
            {
                ShowPopUpErro?.Execute(null);
            }
        }
    }
    
    private async Task Voltar() 
    {
        // Removes this screen from the navigation stack without saving.
        await this.navigationController.PopAsync(this).WithSync();
    }

    private void OnDistanciaEntrePontosBarraDeLuzChanged()
    {
        // Both distances must be positive. For example, 1.5 and 0 gives false, and 1.5 and 2 gives
        // true. The handler below checks the same condition.
        this.IsSalvarEnabled = DistanciaEntrePontosBarraDeLuz > 0 && DistanciaDeRealinhamento > 0;
    }
    
    private void OnDistanciaDeRealinhamentoChanged()
    {
        this.IsSalvarEnabled = DistanciaDeRealinhamento > 0 && DistanciaEntrePontosBarraDeLuz > 0;
    }
}
