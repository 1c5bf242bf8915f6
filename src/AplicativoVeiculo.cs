/*
 * Presentation model for the vehicle application: it passes four presenter factories to the
 * generic base and, when a run starts, loads the device's vehicle application record and applies
 * its default configuration. The record is fetched over the bus using the current session's device
 * identity. If that fails, the warnings are shown in an error dialog and the application navigates
 * back. If it succeeds, the record is stored with a change notification and configuration is
 * initialised from its default.
 */
using System.Threading;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.Estados;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Assets;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Modelos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;

public abstract class AplicativoVeiculo<
        TConfig0, TConfig1, TConfig2, TConfig3
    > : ModeloApresentacaoAplicativo<
        TConfig0, TConfig1, TConfig2, TConfig3
    >
    where TConfig0 : ModeloApresentacaoConfiguracao
    where TConfig1 : ModeloApresentacaoConfiguracao
    where TConfig2 : ModeloApresentacaoConfiguracao
    where TConfig3 : ModeloApresentacaoConfiguracao {
    // Construtor

    protected AplicativoVeiculo(
        Bus bus,
        MessageDialog messageDialog,
        NavigationController navigationController,
        SynchronizationContext synchronizationContext,
        Factory<PresenterBase<TConfig0, SessaoDoDispositivo, Void>> fabrica0,
        Factory<PresenterBase<TConfig1, SessaoDoDispositivo, Void>> fabrica1,
        Factory<PresenterBase<TConfig2, SessaoDoDispositivo, Void>> fabrica2,
        Factory<PresenterBase<TConfig3, SessaoDoDispositivo, Void>> fabrica3
    )
    : base(
        bus,
        messageDialog,
        synchronizationContext,
        navigationController,
        fabrica0,
        fabrica1,
        fabrica2,
        fabrica3,

        null, null, null, null, null, null, null, null,
        null, null, null, null, null, null, null, null,
        null, null, null, null, null, null, null, null,
        null, null, null) {
    }

    /// <summary>
    /// The identity is fixed to the vehicle value from the identity factory for every instance.
    /// </summary>
    public override IdentidadeAplicativo IdentidadeAplicativo =>
        FabricaIdentidadeAplicativo.Veiculo;

    DispositivoAplicativo<
        ParametrosAplicativoVeiculo
    >? _dispositivoAplicativo;

    public DispositivoAplicativo<
        ParametrosAplicativoVeiculo
    >? DispositivoAplicativo {
        get => _dispositivoAplicativo;
        private set {
            // An unchanged value per == returns early, so listeners are notified only on a real
            // change.
            if (_dispositivoAplicativo == value) {
                return;
            }

            _dispositivoAplicativo = value;
            OnPropertyChanged(nameof(DispositivoAplicativo));
        }
    }

    public async Task InicializarConfiguracaoPadrao() {
        // The session's device identity is passed for both identity arguments; the result is
        // unpacked with TryGetValue below.
        var dispositivoAplicativo = await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(
            Bus,
            SessaoDoDispositivo.Identidade.IdentidadeDispositivo,
            SessaoDoDispositivo.Identidade.IdentidadeDispositivo
        ).WithSync();

        if (!dispositivoAplicativo.TryGetValue(
                out var dispositivoAplicativoValor,
                out var dispositivoAplicativoAvisos
            )) {
            // The failure's warnings become the dialog text, at error level with only an OK
            // button, and the dialog is awaited before navigating away.
            await MessageDialog.ShowAsync(
                   dispositivoAplicativoAvisos.ToString (),
                LanguageResourcesVeiculo4.DispositivoAplicativoNaoCadastrado,
                EventLevel.Error,
                MessageDialogResult.OK
            ).WithSync();

            // Navigating back and returning skips configuration, so DispositivoAplicativo stays as
            // it was.
            await VoltarComBackButtonPress().WithSync();

            return;
        }

        DispositivoAplicativo = dispositivoAplicativoValor;

        // On success the configuration is built from the stored record's default configuration
        // value.
        await InicializarConfiguracao(
            DispositivoAplicativo.ConfiguracaoPadrao.Valor,
            false
        ).WithSync();
    }

    protected override async Task OnRunStarting(Void input) {
        // Base start-up is awaited to completion before the default configuration is loaded.
        await base.OnRunStarting(input).WithSync();

        await InicializarConfiguracaoPadrao().WithSync();
    }
}
