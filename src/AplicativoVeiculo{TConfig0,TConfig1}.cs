/*
 * Abstract base presentation model for the Veiculo application, which resolves a
 * device-application record before running. While startup runs, it obtains or initializes that
 * record for the current device session's device. If the record cannot be obtained, it shows the
 * warnings in a critical dialog and navigates back. Otherwise it stores the record and initializes
 * configuration from the record's default configuration.
 */
using System.Threading;
using System.Threading.Tasks;
using Solribex;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Recursos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo
{
  /// <summary>
  /// Represents a Veiculo  application.
  /// </summary>
  public abstract class AplicativoVeiculo<TConfig0, TConfig1> 
    : ModeloApresentacaoAplicativo<TConfig0, TConfig1>
    where TConfig0 : VeiculoNenhum
    where TConfig1 : VeiculoGuia
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="AplicativoVeiculo{TConfig0, TConfig1}"/> class using the specified bus, messageDialog, 
    /// navigationController and factories.
    /// </summary>
    /// <param name="bus">The bus.</param>
    /// <param name="messageDialog">The messageDialog.</param>
    /// <param name="navigationController">The navigationController.</param>
    /// <param name="synchronizatonContext">The synchronization context of the associated view.</param>
    /// <param name="fabrica0">The primeiro view factory.</param>
    /// <param name="fabrica1">The segundo view factory.</param>
    protected AplicativoVeiculo
    (
      Bus bus,
      MessageDialog messageDialog,
      NavigationController navigationController,
      SynchronizationContext synchronizatonContext,
      Factory<PresenterBase<TConfig0, SessaoDoDispositivo, Void>> fabrica0,
      Factory<PresenterBase<TConfig1, SessaoDoDispositivo, Void>> fabrica1
    ) : base(bus, messageDialog, synchronizatonContext, navigationController, fabrica0, fabrica1)
    {
    }

    /// <inheritdoc/>
    public override IdentidadeAplicativo IdentidadeAplicativo => FabricaIdentidadeAplicativo.Veiculo;

    /// <summary>
    /// Backing field; it stays unset until OnRunStarting obtains a record.
    /// </summary>
    DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo;
    /// <summary>
    /// Gets the aplicativo parameters.
    /// </summary>
    public DispositivoAplicativo<ParametrosAplicativoVeiculo> DispositivoAplicativo
    {
      // Equal values are ignored, so change notification fires only on a real change; the setter
      // is private, so only this class assigns it.
      get => dispositivoAplicativo; private set { if (dispositivoAplicativo == value) return; dispositivoAplicativo = value; OnPropertyChanged(); }
    }

    /// <inheritdoc/>
    protected override async Task OnRunStarting(Void input)
    {
      // Base startup is awaited before any Veiculo-specific work begins.
      await base.OnRunStarting(input).WithSync();

      // The session's device identity is passed for both identity arguments; the repository
      // returns an existing entry or initializes one.
      var dispositivosAplicativos = await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar
      (
        Bus,
        SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
        SessaoDoDispositivo.Identidade.IdentidadeDispositivo
      ).WithSync();

      // TryGetValue yields either the record or the warnings explaining why it is unavailable.
      if (!dispositivosAplicativos.TryGetValue
          (
            out var dispositivoAplicativoVeiculo,
            out var avisosVeiculo
          )
      )
      {
        _ = await MessageDialog.ShowAsync
        (
          caption: "Dispositivo Aplicativo Nao Dadastrado",
          messageBoxText: avisosVeiculo.ToString(),
          level: EventLevel.Critical,
          MessageDialogResult.OK
        ).WithSync();

        // Once the dialog is acknowledged, navigation goes back and the method returns, so
        // DispositivoAplicativo stays unset and no configuration is initialized.
        VoltarComBackButtonPress();

        return;
      }

      // Assigning through the property raises change notification before configuration
      // initialization starts.
      DispositivoAplicativo = dispositivoAplicativoVeiculo;

      // Reached only on success; the configuration comes from the stored record's default
      // configuration value.
      await InicializarConfiguracao
      (
        DispositivoAplicativo.ConfiguracaoPadrao.Valor
      ).WithSync();
    }

  }
}
