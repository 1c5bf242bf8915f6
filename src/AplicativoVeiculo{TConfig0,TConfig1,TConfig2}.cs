/*
 * Starts a vehicle application presentation model and loads its per-device record before any
 * configuration is shown. The constructor hands the three configuration presenter factories and
 * shared services to the generic base. When a run starts, the base start-up finishes first, then
 * the bus is asked to get or create the vehicle device-application record for the current device
 * session. A failure shows a critical dialog and navigates back; a success stores the record,
 * raising a change notification, and initializes configuration from its default value.
 */
using System.Threading;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Mensagens;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Void = Solribex.Void;


namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;

/// <summary>
/// Each configuration type parameter is constrained to a different vehicle configuration type, one
/// per factory taken by the constructor.
/// </summary>
public abstract class AplicativoVeiculo<TConfig0, TConfig1, TConfig2>
    : ModeloApresentacaoAplicativo<TConfig0, TConfig1, TConfig2>
    where TConfig0 : ModeloApresentacaoConfiguracaoVeiculoNenhum
    where TConfig1 : ModeloApresentacaoConfiguracaoVeiculoGuia
    where TConfig2 : ModeloApresentacaoConfiguracaoVeiculoPiloto
{
    /// <summary>
    /// All dependencies are forwarded to the base without any checks or changes.
    /// </summary>
    protected AplicativoVeiculo(
        Bus bus,
        MessageDialog messageDialog,
        NavigationController navigationController,
        SynchronizationContext synchronizatonContext,
        Factory<PresenterBase<TConfig0, SessaoDoDispositivo, Void>> fabrica0,
        Factory<PresenterBase<TConfig1, SessaoDoDispositivo, Void>> fabrica1,
        Factory<PresenterBase<TConfig2, SessaoDoDispositivo, Void>> fabrica2)
        : base(
            bus,
            messageDialog,
            synchronizatonContext,
            navigationController,
            fabrica0,
            fabrica1,
            fabrica2
        ) {}

    /// <summary>
    /// The identity is fixed for every instance, whatever configuration types are used.
    /// </summary>
    public override IdentidadeAplicativo IdentidadeAplicativo
        => FabricaIdentidadeAplicativo.Veiculo;
    
    public DispositivoAplicativo<ParametrosAplicativoVeiculo> DispositivoAplicativo
    {
        get;
        // The setter is private and only run-start assigns it, so outside code can only read and
        // observe the record.
        private set
        {
            // Skipping equal values means listeners are notified only on a real change.
            if(field == value)
                return;

            field = value;
            OnPropertyChanged(nameof(DispositivoAplicativo));
        }
    }
    
    protected override async Task OnRunStarting(Void input)
    {
        // Base start-up is awaited first so its work completes before the device lookup below.
        await base.OnRunStarting(input).WithSync();
        
        Result<DispositivoAplicativo<ParametrosAplicativoVeiculo>,
            AvisosDispositivoAplicativo> resultVeiculo =
            await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(
                    this.Bus,
                    SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    SessaoDoDispositivo.Identidade.IdentidadeDispositivo)
                .WithSync();

        // A result holds either the record or warnings, and exactly one of the two out values is
        // meaningful.
        if (!resultVeiculo.TryGetValue(out var dispositivoAplicativo, out var avisoResultado))
        {
            await this.MessageDialog.ShowAsync(
                               titulo: "Dispositivo Aplicativo Nao Dadastrado",
                               menssagem: avisoResultado.ToString(),
                               eventoLevel: EventLevel.Critical)
                           .WithSync();
            // Returning here leaves the property unchanged and skips configuration initialization
            // entirely.
            this.VoltarComBackButtonPress();
            return;
        }
        
        DispositivoAplicativo = dispositivoAplicativo;
        
        
        // The stored property is read after assignment, so the configuration comes from the record
        // just loaded.
        await this.InicializarConfiguracao(DispositivoAplicativo.ConfiguracaoPadrao.Valor)
                  .WithSync();
    }
}
