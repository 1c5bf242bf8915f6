/*
 * Backs the vehicle start screen. On run it reads the device's current session through the bus and
 * keeps the session identity and the job chosen in it. It then fills in the operator, vehicle,
 * application and job names shown on screen. The six commands either pop this screen or push other
 * screens through the navigation controller, each built from its own injected factory. The session
 * identity, the job identity and the controller-type array are the state shared between the run
 * start and the commands. While the session query has not succeeded, the session identity stays
 * null, and most loaders and the navigation command return without doing anything.
 */
#region Usings
using System;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using Solribex.Dominio.Mensagens.ModuloOperacao;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Assets;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Threading;
#endregion
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;

public class ModeloApresentacaoTelaInicialVeiculo : PresentationModelBase<Void, Void>
{
    #region Campos
    /// <summary>
    /// Every query and command in this class goes through this bus, and each result is checked for
    /// the Nenhum warning before its value is used.
    /// </summary>
    private readonly Bus bus;

    /// <summary>
    /// Used only in the default branch of ObterNomeDoAplicativo, to switch onto this context before
    /// pushing the configuration screen.
    /// </summary>
    private readonly SynchronizationContext synchronizationContext;
    private readonly NavigationController navigationController;
    private readonly MessageDialog messageDialog;
    /// <summary>
    /// Builds the job management screen, which takes the current job identity as input and returns
    /// a job identity, or null when none is returned; three commands use it to pick a job.
    /// </summary>
    private readonly Factory<PresenterBase<ModeloApresentacaoGerenciamentoTrabalho, IdentidadeTrabalho, IdentidadeTrabalho>> fabricaTelaGerenciarTrabalho;

    private readonly Factory<PresenterBase<ModeloApresentacaoOpcoesControladorVeiculo, Void, Void>> fabricaOpcoesControladorVeiculo;
    private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoAplicativoVeiculo, Void, Void>> fabricaApresentacaoConfiguracaoAplicativo;
    /// <summary>
    /// Receives the controller-type array set by ObterNomeDoAplicativo; it is used only by
    /// TaskBtnConfigurar.
    /// </summary>
    private readonly Factory<PresenterBase<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo, IdentidadeTipoControlador[], Void>> fabricaApresentacaoTelaSelecaoConfiguracaoVeiculo;
    private readonly Factory<PresenterBase<ModeloApresentacaoSelecaoRelatorios, IdentidadeTrabalho, Void>> fabricaApresentacaoSelecaoRelatorios;

    /// <summary>
    /// Set only in OnRunStarting when the session query succeeds. While it is null, the operator,
    /// vehicle and application loaders and TaskBtnNavegacao return early.
    /// </summary>
    private IdentidadeSessaoDoDispositivo? identidadeSessaoDoDispositivo = null;
    /// <summary>
    /// Stays null unless the stored default configuration is 1 or 2. For either value it holds a
    /// single vehicle controller type with number 1.
    /// </summary>
    private IdentidadeTipoControlador[]? identidadesTiposControlador = null;
    /// <summary>
    /// Current job. It is taken from the session command at run start and replaced by the job
    /// screen's result in the three job-selecting commands; only TaskBtnNavegacao saves it back
    /// into the session.
    /// </summary>
    private IdentidadeTrabalho? idTrabalho = null;
    #endregion

    /// <summary>
    /// Commands are created and the serial-number and version lookups are started before the
    /// factories are stored. This order works because the factories are read only when a command
    /// runs, not during construction.
    /// </summary>
    public ModeloApresentacaoTelaInicialVeiculo(Bus bus,
                                                SynchronizationContext synchronizationContext,
                                                NavigationController navigationController,
                                                MessageDialog messageDialog,
                                                Factory<PresenterBase<ModeloApresentacaoGerenciamentoTrabalho, IdentidadeTrabalho, IdentidadeTrabalho>> fabricaTelaGerenciarTrabalho,
                                                Factory<PresenterBase<ModeloApresentacaoOpcoesControladorVeiculo, Void, Void>> fabricaOpcoesControladorVeiculo,
                                                Factory<PresenterBase<ModeloApresentacaoConfiguracaoAplicativoVeiculo, Void, Void>> fabricaApresentacaoConfiguracaoAplicativo,
                                                Factory<PresenterBase<ModeloApresentacaoSelecaoRelatorios, IdentidadeTrabalho, Void>> fabricaApresentacaoSelecaoRelatorios,
                                                Factory<PresenterBase<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo, IdentidadeTipoControlador[], Void>> fabricaApresentacaoTelaSelecaoConfiguracaoVeiculo)
    {
        this.bus = bus;

        this.synchronizationContext = synchronizationContext;
        this.navigationController = navigationController;
        this.messageDialog = messageDialog;

        // Each command runs its task with the BusyIndicator behavior of SynchronizedCommand.
        BtnVoltar = new SynchronizedCommand(TaskBtnVoltar, SynchronizationBehavior.BusyIndicator, true);
        BtnNavegacao = new SynchronizedCommand(TaskBtnNavegacao, SynchronizationBehavior.BusyIndicator, true);
        BtnGerenciar = new SynchronizedCommand(TaskBtnGerenciar, SynchronizationBehavior.BusyIndicator, true);
        BtnDadosTrabalho = new SynchronizedCommand(TaskBtnDadosTrabalho, SynchronizationBehavior.BusyIndicator, true);
        BtnConfigurar = new SynchronizedCommand(TaskBtnConfigurar, SynchronizationBehavior.BusyIndicator, true);
        ComandoSelecionarTrabalho = new SynchronizedCommand(TaskComandoSelecionarTrabalho, SynchronizationBehavior.BusyIndicator, true);

        // Not awaited, so the constructor may return before the bus answers; the serial number
        // reaches the view later through the NumeroSerieDispositivo change notification.
        GetNumeroDeSerieDispositivo();
        GetInformacaoVersao();

        this.fabricaTelaGerenciarTrabalho = fabricaTelaGerenciarTrabalho;
        this.fabricaOpcoesControladorVeiculo = fabricaOpcoesControladorVeiculo;
        this.fabricaApresentacaoConfiguracaoAplicativo = fabricaApresentacaoConfiguracaoAplicativo;
        this.fabricaApresentacaoSelecaoRelatorios = fabricaApresentacaoSelecaoRelatorios;
        this.fabricaApresentacaoTelaSelecaoConfiguracaoVeiculo = fabricaApresentacaoTelaSelecaoConfiguracaoVeiculo;
    }

    #region Comandos
    /// <summary>
    /// Comando para voltar à tela anterior.
    /// </summary>
    public ICommand BtnVoltar { get => btnVoltar; set { if (Equals(btnVoltar, value)) { return; } btnVoltar = value; OnPropertyChanged(nameof(BtnVoltar)); } }
    private ICommand btnVoltar;

    /// <summary>
    /// Like every property in this class, the setter returns early when the value is unchanged, so
    /// OnPropertyChanged fires only on a real change. The string properties compare ordinally.
    /// </summary>
    public ICommand BtnNavegacao { get => btnNavegacao; set { if (Equals(btnNavegacao, value)) { return; } btnNavegacao = value; OnPropertyChanged(nameof(BtnNavegacao)); } }
    private ICommand btnNavegacao;

    public ICommand BtnGerenciar { get => btnGerenciar; set { if (Equals(btnGerenciar, value)) { return; } btnGerenciar = value; OnPropertyChanged(nameof(BtnGerenciar)); } }
    private ICommand btnGerenciar;

    public ICommand BtnDadosTrabalho { get => btnDadosTrabalho; set { if (Equals(btnDadosTrabalho, value)) { return; } btnDadosTrabalho = value; OnPropertyChanged(nameof(BtnDadosTrabalho)); } }
    private ICommand btnDadosTrabalho;

    public ICommand BtnConfigurar { get => btnConfigurar; set { if (Equals(btnConfigurar, value)) { return; } btnConfigurar = value; OnPropertyChanged(nameof(BtnConfigurar)); } }
    private ICommand btnConfigurar;

    public ICommand ComandoSelecionarTrabalho { get => comandoSelecionarTrabalho; set { if (Equals(comandoSelecionarTrabalho, value)) { return; } comandoSelecionarTrabalho = value; OnPropertyChanged(nameof(ComandoSelecionarTrabalho)); } }
    private ICommand comandoSelecionarTrabalho;

    #endregion

    #region Strings
    /// <summary>
    /// Obtém ou define o nome do operador.
    /// </summary>
    public string NomeOperador { get => nomeOperador; set { if (String.Equals(nomeOperador, value, StringComparison.Ordinal)) { return; } nomeOperador = value; OnPropertyChanged(nameof(NomeOperador)); } }
    private string nomeOperador;

    /// <summary>
    /// Obtém ou define o nome do trabalho.
    /// </summary>
    public string NomeDoTrabalho { get => nomeDoTrabalho; set { if (String.Equals(nomeDoTrabalho, value, StringComparison.Ordinal)) { return; } nomeDoTrabalho = value; OnPropertyChanged(nameof(NomeDoTrabalho)); } }
    private string nomeDoTrabalho;

    /// <summary>
    /// Obtém ou define o nome do veículo.
    /// </summary>
    public string NomeVeiculo { get => nomeVeiculo; set { if (String.Equals(nomeVeiculo, value, StringComparison.Ordinal)) { return; } nomeVeiculo = value; OnPropertyChanged(nameof(NomeVeiculo)); } }
    private string nomeVeiculo;

    /// <summary>
    /// Obtém ou define o nome do aplicativo.
    /// </summary>
    public string NomeDoAplicativo { get => nomeDoAplicativo; set { if (String.Equals(nomeDoAplicativo, value, StringComparison.Ordinal)) { return; } nomeDoAplicativo = value; OnPropertyChanged(nameof(NomeDoAplicativo)); } }
    private string nomeDoAplicativo;
    #endregion

    #region Booleans
    /// <summary>
    /// True only after the default configuration resolved to 1 or 2; the default branch sets it to
    /// false.
    /// </summary>
    public bool IsAplicativoEnabled { get => isAplicativoEnabled; set { if (isAplicativoEnabled == value) { return; } isAplicativoEnabled = value; OnPropertyChanged(nameof(IsAplicativoEnabled)); } }
    private bool isAplicativoEnabled;

    #endregion
    /// <summary>
    /// Starts empty and keeps that value if the serial-number query fails, returns a warning, or
    /// throws the filtered table-not-found exception.
    /// </summary>
    public string NumeroSerieDispositivo { get => numeroSerieDispositivo; private set { if (String.Equals(numeroSerieDispositivo, value, StringComparison.Ordinal) ) { return; } numeroSerieDispositivo = value; OnPropertyChanged(nameof(NumeroSerieDispositivo)); } }
    private string numeroSerieDispositivo = String.Empty;

    /// <summary>
    /// Set once, from the constructor, by GetInformacaoVersao.
    /// </summary>
    public string VersionInfo { get => versionInfo; private set { if (String.Equals(versionInfo, value, StringComparison.Ordinal)) { return; } versionInfo = value; OnPropertyChanged(nameof(VersionInfo)); } }
    private string versionInfo = String.Empty;

    protected override async Task OnRunStarting(Void input)
    {
        // The parameterless session query is used here because no device identity is known yet.
        // Later queries pass the device and session identities taken from this result.
        Result<SessaoDoDispositivo, AvisosSessaoDoDispositivo> consulta = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();

        // If the query fails or warns, both identities stay null and ObterStrings still runs. The
        // operator, vehicle and application names are then left unset, and the no-job text is
        // shown.
        if (consulta.TryGetValue(out SessaoDoDispositivo? sessaoDoDispositivo, out AvisosSessaoDoDispositivo avisosSessaoDoDispositivo) &&
            avisosSessaoDoDispositivo == AvisosSessaoDoDispositivo.Nenhum)
        {
            identidadeSessaoDoDispositivo = sessaoDoDispositivo.Identidade;


            // The job may itself be null when the session command has none, which makes
            // ObterNomeDoTrabalho show StringsVeiculo.SemTrabalho.
            idTrabalho = sessaoDoDispositivo.Comando.IdentidadeTrabalho;

        }
        await ObterStrings().WithSync();
    }

    /// <summary>
    /// Declared async void so the constructor can start it without awaiting; the result is applied
    /// through the property setter once the bus replies.
    /// </summary>
    private async void GetNumeroDeSerieDispositivo()
    {
        // Only an exception whose message is exactly the missing 'dispositivo' table text is
        // swallowed here; any other exception is not caught.
        try
        {
            Result<NumeroSerieDoDispositivo, AvisosDispositivo> nroSerieResult = await bus.Send(new ObterNumeroSerieDoDispositivo()).WithSync();

            // The payload is null-checked as well as the warning before its NumeroSerie is read.
            if (nroSerieResult.TryGetValue(out NumeroSerieDoDispositivo? numeroSerie, out AvisosDispositivo avisosNroSerie) &&
                avisosNroSerie == AvisosDispositivo.Nenhum && numeroSerie is not null)
            {
                NumeroSerieDispositivo = numeroSerie.NumeroSerie;
            }
        }
        catch (Exception e) when (e.Message == "The table 'dispositivo'.' was not found.") { /* not initialized yet */ }
    }

    /// <summary>
    /// Builds the shown version by dropping any text after '+' and lowering the last dot-separated
    /// number by one. Example: '2.5.8+abc' gives '2.5.8', split into 2, 5 and 8; the loop appends
    /// '2.' and '5.', and the last part becomes 7, yielding '2.5.7'. Without the attribute, the
    /// fallback '0.0.0' yields '0.0.-1'. A non-numeric last part such as '8-rc' is kept as is,
    /// giving '2.5.8-rc'.
    /// </summary>
    private void GetInformacaoVersao()
    {
        // Obtém informações sobre a versão do aplicativo.
        var infoCompilacao = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyInformationalVersionAttribute)) as AssemblyInformationalVersionAttribute;
        // Obtém o texto de informational version do atributo obtido.
        string informationalVersionDaCompilacao = infoCompilacao?.InformationalVersion ?? "0.0.0";
        // Obtém a versão base da informational version.
        string versaoBaseDaCompilacao = informationalVersionDaCompilacao.Split('+')[0];
        // Obtém as informações de versão.
        string[] informacoesDaVersion = versaoBaseDaCompilacao.Split('.');
        // Constrói o texto para informação da nova versão do aplicativo.
        StringBuilder stringBuilderVersao = new StringBuilder();
        // Every part except the last is copied with a trailing dot. A version with no dot skips
        // the loop, so '7' becomes '6'.
        for (int i = 0; i < informacoesDaVersion.Length - 1; i++)
        {
            stringBuilderVersao.Append(informacoesDaVersion[i]);
            stringBuilderVersao.Append('.');
        }
        if (Int32.TryParse(informacoesDaVersion[informacoesDaVersion.Length - 1], out int numeroBase))
        {
            stringBuilderVersao.Append(numeroBase - 1);
        }
        else
        {
            stringBuilderVersao.Append(informacoesDaVersion[informacoesDaVersion.Length - 1]);
        }
        // Atualiza a variável de information version com o resultado.
        VersionInfo = stringBuilderVersao.ToString();
    }

    /// <summary>
    /// Pops this screen; TaskBtnGerenciar does exactly the same.
    /// </summary>
    private async Task TaskBtnVoltar()
    {
        await navigationController.PopAsync(this).WithSync();
    }

    #region Task Obter
    /// <summary>
    /// Reads the vehicle application record for the session's device, or initializes it through the
    /// repository, passing the device identity as both identity arguments. It then maps the
    /// record's default configuration value to the shown name.
    /// </summary>
    private async Task ObterNomeDoAplicativo()
    {
        if (identidadeSessaoDoDispositivo is null)
        {
            return;
        }

        Result<DispositivoAplicativo<ParametrosAplicativoVeiculo>, AvisosDispositivoAplicativo> result =
            await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(bus, identidadeSessaoDoDispositivo.IdentidadeDispositivo, identidadeSessaoDoDispositivo.IdentidadeDispositivo).WithSync();

        if (result.TryGetValue(out DispositivoAplicativo<ParametrosAplicativoVeiculo>? dispositivoAplicativo, out AvisosDispositivoAplicativo avisoDispApp) &&
            avisoDispApp == AvisosDispositivoAplicativo.Nenhum)
        {
            // Values 1 and 2 differ only in the displayed name; both enable the application and
            // store the same single controller type.
            switch (dispositivoAplicativo.ConfiguracaoPadrao.Valor)
            {
                case 1: //guia 2D
                    NomeDoAplicativo = "Guia 2D";
                    IsAplicativoEnabled = true;
                    identidadesTiposControlador = new IdentidadeTipoControlador[] { new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1) };
                    break;
                case 2: //guia 3D
                    NomeDoAplicativo = "Guia 3D";
                    IsAplicativoEnabled = true;
                    identidadesTiposControlador = new IdentidadeTipoControlador[] { new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1) };
                    break;
                // Any other value, for example 0, disables the application, leaves
                // identidadesTiposControlador as it was, and pushes the application configuration
                // screen.
                default:
                    NomeDoAplicativo = "Selecione Tipo de Controlador";
                    IsAplicativoEnabled = false;
                    // Switches to the stored synchronization context before the push; this is the
                    // only navigation in the class preceded by such a switch.
                    await synchronizationContext.SwitchTo();
                    await navigationController.PushAsync<ModeloApresentacaoConfiguracaoAplicativoVeiculo>(fabricaApresentacaoConfiguracaoAplicativo.Create()).WithSync();
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the loaders one after another in this order. The application loader may push the
    /// configuration screen, and that push is awaited before the job name is loaded.
    /// </summary>
    private async Task ObterStrings()
    {
        await ObterNomeOperadorVeiculo().WithSync();
        await ObterNomeDoAplicativo().WithSync();
        await ObterNomeDoTrabalho().WithSync();
    }

    /// <summary>
    /// Queries the session again by device and session identity to read its command, then resolves
    /// the operator and vehicle identities it holds into names. Either name stays unchanged when
    /// its identity is null or its query fails or warns.
    /// </summary>
    private async Task ObterNomeOperadorVeiculo()
    {
        if (identidadeSessaoDoDispositivo is null)
        {
            return;
        }

        Result<SessaoDoDispositivo, AvisosSessaoDoDispositivo> retornoSessaoIniciada = await bus.Send(new ObterSessaoDoDispositivo(identidadeSessaoDoDispositivo.IdentidadeDispositivo, identidadeSessaoDoDispositivo)).WithSync();
        if (retornoSessaoIniciada.TryGetValue(out SessaoDoDispositivo? sessaoDoDispositivo, out AvisosSessaoDoDispositivo avisosSessaoDoDispositivo) &&
         avisosSessaoDoDispositivo == AvisosSessaoDoDispositivo.Nenhum)
        {
            if (sessaoDoDispositivo.Comando.IdentidadeOperador is not null)
            {
                Result<Operador, AvisosOperador> consultaOperador = await bus.Send(new ObterOperador(identidadeSessaoDoDispositivo.IdentidadeDispositivo, sessaoDoDispositivo.Comando.IdentidadeOperador)).WithSync();
                if (consultaOperador.TryGetValue(out Operador? operador, out AvisosOperador avisosOperador) && avisosOperador == AvisosOperador.Nenhum)
                {
                    NomeOperador = operador.Nome;
                }
            }

            if (sessaoDoDispositivo.Comando.IdentidadeVeiculo is not null)
            {
                // The fully qualified Veiculo type is written out because, inside this namespace,
                // the simple name Veiculo would resolve to the enclosing namespace.
                Result<Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados.Veiculo, AvisosVeiculo> consultaVeiculo = await bus.Send(new ObterVeiculo(identidadeSessaoDoDispositivo.IdentidadeDispositivo, sessaoDoDispositivo.Comando.IdentidadeVeiculo)).WithSync();
                if (consultaVeiculo.TryGetValue(out Solribex.Maquina.Mensagens.ModuloCapacidade.Veiculos.Dados.Veiculo? veiculo, out AvisosVeiculo avisosVeiculo) && avisosVeiculo == AvisosVeiculo.Nenhum)
                {
                    NomeVeiculo = veiculo.Nome;
                }
            }
        }

    }

    /// <summary>
    /// Shows StringsVeiculo.SemTrabalho when no session or job is known. When the job query fails
    /// or warns, the previous name is left in place.
    /// </summary>
    private async Task ObterNomeDoTrabalho()
    {
        if (identidadeSessaoDoDispositivo is null || idTrabalho is null)
        {
            NomeDoTrabalho = StringsVeiculo.SemTrabalho;
            return;
        }

        Result<Trabalho, AvisosTrabalho> consultaTrabalho = await bus.Send(new ObterTrabalho(identidadeSessaoDoDispositivo.IdentidadeDispositivo, idTrabalho)).WithSync();
        if (consultaTrabalho.TryGetValue(out Trabalho? trabalho, out AvisosTrabalho avisosTrabalho) && avisosTrabalho == AvisosTrabalho.Nenhum)
        {
            NomeDoTrabalho = trabalho.Nome;
        }
    }
    #endregion


    /// <summary>
    /// Opens the job screen with the current job as input; a null result or the same job leaves the
    /// state unchanged. The new job is kept only in this screen and is not written to the session
    /// here.
    /// </summary>
    private async Task TaskComandoSelecionarTrabalho()
    {
        IdentidadeTrabalho? idNovo = await navigationController.PushAsync(fabricaTelaGerenciarTrabalho.Create(), idTrabalho).WithSync();

        //ocorreu mudança de trabalho
        if (idNovo is not null && idNovo != idTrabalho)
        {
            idTrabalho = idNovo;
            await ObterNomeDoTrabalho().WithSync();
        }
    }

    /// <summary>
    /// Requires a known session. Without a job, it first asks for one and stops if none is
    /// returned. It then rereads the session, sets the job on its command, saves the command, and
    /// opens the controller options screen only if the save reports no warning.
    /// </summary>
    private async Task TaskBtnNavegacao()
    {
        if (identidadeSessaoDoDispositivo is null)
        {
            return;
        }

        //não tem trabalho selecionado, chama tela de selecionar trabalho
        if (idTrabalho is null)
        {
            //recebe o trabalho selecionado
            idTrabalho = await navigationController.PushAsync(fabricaTelaGerenciarTrabalho.Create(), idTrabalho).WithSync();
            if (idTrabalho is null)
            {
                return;
            }
            await ObterNomeDoTrabalho().WithSync();
        }

        //retorna sessão ativa do dispositivo, para alterar o comando atribuido a esta sessão
        Result<SessaoDoDispositivo, AvisosSessaoDoDispositivo> retornoSessaoDispositivo = await bus.Send(new ObterSessaoDoDispositivo(identidadeSessaoDoDispositivo.IdentidadeDispositivo, identidadeSessaoDoDispositivo)).WithSync();
        // If this query fails or warns, the command ends with no message and no navigation, though
        // a job just chosen stays in idTrabalho.
        if (retornoSessaoDispositivo.TryGetValue(out SessaoDoDispositivo? sessaoDoDispositivo, out AvisosSessaoDoDispositivo avisosSessaoDoDispositivo) && avisosSessaoDoDispositivo == AvisosSessaoDoDispositivo.Nenhum)
        {
            // The session's command object is changed in place and then sent whole, so its
            // operator and vehicle identities go out unchanged along with the new job.
            sessaoDoDispositivo.Comando.IdentidadeTrabalho = idTrabalho;
            // Salva informações do trabalho selecionado na sessão.
            AlterarComandoSessaoDoDispositivo cmd = new AlterarComandoSessaoDoDispositivo(identidadeSessaoDoDispositivo.IdentidadeDispositivo, sessaoDoDispositivo.Identidade, sessaoDoDispositivo.Comando);
            // Envia comando.
            AvisosSessaoDoDispositivo resultado = await bus.Send(cmd).WithSync();

            if (resultado == AvisosSessaoDoDispositivo.Nenhum)
            {
                await navigationController.PushAsync<ModeloApresentacaoOpcoesControladorVeiculo>(fabricaOpcoesControladorVeiculo.Create()).WithSync();
            }
            else
            {
                // The dialog text includes the warning value returned by the bus.
                await messageDialog.ShowAsync($"Erro alterando sessão de dispositivo {resultado}").WithSync();
            }
        }
    }

    /// <summary>
    /// Sair do aplicativo.
    /// </summary>
    private async Task TaskBtnGerenciar()
    {
        await navigationController.PopAsync(this).WithSync();
    }

    /// <summary>
    /// Does nothing while identidadesTiposControlador is null, which is the case when the
    /// application loader never reached the 1 or 2 branch.
    /// </summary>
    private async Task TaskBtnConfigurar()
    {
        //selecionou controlador na opção guia 2d e 3d, chama opções de controlador veiculo
        if (identidadesTiposControlador is not null)
        {
            await navigationController.PushAsync<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo, IdentidadeTipoControlador[]>(fabricaApresentacaoTelaSelecaoConfiguracaoVeiculo.Create(), identidadesTiposControlador).WithSync();
        }

    }

    /// <summary>
    /// Uses the same pick-a-job-first flow as TaskBtnNavegacao, but needs no session and does not
    /// save the job to it; it then opens the report selection screen for that job.
    /// </summary>
    private async Task TaskBtnDadosTrabalho()
    {
        if (idTrabalho is null)
        {
            idTrabalho = await navigationController.PushAsync(fabricaTelaGerenciarTrabalho.Create(), idTrabalho).WithSync();
            if (idTrabalho is null)
            {
                return;
            }
            await ObterNomeDoTrabalho().WithSync();
        }
        // idTrabalho cannot be null at this point: either it was set on entry, or the early return
        // above would have run.
        await navigationController.PushAsync<ModeloApresentacaoSelecaoRelatorios, IdentidadeTrabalho>(fabricaApresentacaoSelecaoRelatorios.Create(), idTrabalho!).WithSync();

    }
}
