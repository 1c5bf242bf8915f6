/*
 * Lets the user choose one of three GPS configuration screens and navigates to it. The three child
 * presenters are built once in the constructor from their factories and reused on every button
 * press. OnRunStarting stores the application and controller-type identities, which the GPS
 * settings screen and the antenna offset screen receive as input. The antenna information button
 * first looks up the device application for the current device session. Only when that has an
 * antenna type does it call the position-sensor selection, push the information screen, and call
 * the selection again with its third argument false.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Dependency.Services;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarGps;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.TelasConfiguracoes;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.InicializacaoDados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.GPS
{
    /// <summary>
    /// The run input carries the application identity in Item1 and the controller type identity in
    /// Item2.
    /// </summary>
    public class ModeloApresentacaoTelaSelecaoConfiguracaoGps : PresentationModelBase<Tuple<IdentidadeAplicativo, IdentidadeTipoControlador>, Void>
    {
        public InformacaoHeader InformacaoHeader { get; }

        private readonly Bus                             bus;
        private readonly NavigationController            navigationController;

        /// <summary>
        /// Each presenter is created once, and that same instance is pushed on every press of its
        /// button.
        /// </summary>
        private readonly PresenterBase<ModeloApresentacaoConfiguracoesGps, IdentidadeAplicativo, Void>               apresentacaoConfiguracoesGps;
        private readonly PresenterBase<ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps, IdentidadeTipoControlador, Void>   apresentacaoConfiguracaoDeslocamentoAntenaGps;
        private readonly PresenterBase<ModeloApresentacaoConfiguracaoInformacoesGpsVeiculo, Void, Void>                apresentacaoConfiguracaoInformacoesGps;

        private readonly SelecaoTipoSensorPosicao selecaoTipoSensorPosicao;

        /// <summary>
        /// These start as fresh instances from the constructor and are replaced by the run input. A
        /// button press before the run starts passes those fresh instances.
        /// </summary>
        private IdentidadeAplicativo                   identidadeAplicativo;
        private IdentidadeTipoControlador              identidadeTipoControlador;

        public ModeloApresentacaoTelaSelecaoConfiguracaoGps(

            Bus                                         bus,
            NavigationController                        navigationController,
            InformacaoHeader                            informacaoHeader,

            SelecaoTipoSensorPosicao                    selecaoTipoSensorPosicao,

            Factory<PresenterBase<ModeloApresentacaoConfiguracaoInformacoesGpsVeiculo, Void, Void>>                        fabricaApresentacaoConfiguracaoInformacoesGps,
            Factory<PresenterBase<ModeloApresentacaoConfiguracoesGps, IdentidadeAplicativo, Void>>            fabricaApresentacaoConfiguracoesGps,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps, IdentidadeTipoControlador, Void>> fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps)
        {
            InformacaoHeader            = informacaoHeader;

            this.bus                    = bus;
            this.navigationController   = navigationController;
            this.selecaoTipoSensorPosicao = selecaoTipoSensorPosicao;

            // Each button is bound to a SynchronizedCommand that wraps the matching handler below.
            ComandoVoltar               = new SynchronizedCommand(Voltar);
            BtnConfigGps               = new SynchronizedCommand(FuncaoBtnConfigGps);
            BtnConfigAntena               = new SynchronizedCommand(FuncaoBtnConfigAntena);
            BtnInformacaoAntena               = new SynchronizedCommand(FuncaoBtnInformacaoAntena);

            apresentacaoConfiguracoesGps                        = fabricaApresentacaoConfiguracoesGps.Create();
            apresentacaoConfiguracaoDeslocamentoAntenaGps       = fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps.Create();
            apresentacaoConfiguracaoInformacoesGps              = fabricaApresentacaoConfiguracaoInformacoesGps.Create();

            identidadeAplicativo        = new IdentidadeAplicativo();
            identidadeTipoControlador   = new IdentidadeTipoControlador();
        }

        private ICommand comandoVoltar;
        public ICommand ComandoVoltar
        {
            get => comandoVoltar;
            set
            {
                // Notifies only when the new command differs by Equals; the constructor assigns
                // each command once.
                if (Equals(comandoVoltar, value)) return;
                comandoVoltar = value;
                OnPropertyChanged(nameof(ComandoVoltar));
            }
        }

        private ICommand btnConfigGps;
        public ICommand BtnConfigGps
        {
            get => btnConfigGps;
            set
            {
                if (Equals(btnConfigGps, value)) return;
                btnConfigGps = value;
                OnPropertyChanged(nameof(BtnConfigGps));
            }
        }

        private ICommand btnConfigAntena;
        public ICommand BtnConfigAntena
        {
            get => btnConfigAntena;
            set
            {
                if (Equals(btnConfigAntena, value)) return;
                btnConfigAntena = value;
                OnPropertyChanged(nameof(BtnConfigAntena));
            }
        }

        private ICommand btnInformacaoAntena;
        public ICommand BtnInformacaoAntena
        {
            get => btnInformacaoAntena;
            set
            {
                if (Equals(btnInformacaoAntena, value)) return;
                btnInformacaoAntena = value;
                OnPropertyChanged(nameof(BtnInformacaoAntena));
            }
        }

        protected override Task OnRunStarting(Tuple<IdentidadeAplicativo, IdentidadeTipoControlador> input)
        {
            // Item1 later goes to the GPS settings screen and Item2 to the antenna offset screen.
            identidadeAplicativo = input.Item1;
            identidadeTipoControlador = input.Item2;

            return Task.CompletedTask;
        }

        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }

        private async Task<DispositivoAplicativo<ParametrosAplicativoVeiculo>?> TaskObterDispositivoAplicativo()
        {
            // The device session is read first, because the device application lookup needs its
            // device identity.
            var consultaSessao = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();

            // Continues only when the session is present and carries no warnings. Any warning, or
            // a missing session, ends in null.
            if (consultaSessao.TryGetValue(out SessaoDoDispositivo sessaoDoDispositivo, out AvisosSessaoDoDispositivo avisosSessaoDoDispositivo) &&
                avisosSessaoDoDispositivo == AvisosSessaoDoDispositivo.Nenhum)
            {
                // The session's device identity is passed for both identity parameters of the
                // lookup.
                var consultaDispAplicativo =
                    await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(bus,
                            sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                            sessaoDoDispositivo.Identidade.IdentidadeDispositivo)
                        .NoSync();

                // A failed lookup also yields null; its error value is discarded.
                if (consultaDispAplicativo.TryGetValue(out DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo, out var _))
                {
                    return dispositivoAplicativo;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes this screen from the navigation stack.
        /// </summary>
        private async void Voltar() => await navigationController.PopAsync(this).WithSync();

        /// <summary>
        /// Passes whichever application identity OnRunStarting stored.
        /// </summary>
        private void FuncaoBtnConfigGps() => navigationController.PushAsync(apresentacaoConfiguracoesGps, identidadeAplicativo).WithSync();

        /// <summary>
        /// Passes whichever controller type identity OnRunStarting stored.
        /// </summary>
        private void FuncaoBtnConfigAntena() => navigationController.PushAsync(apresentacaoConfiguracaoDeslocamentoAntenaGps, identidadeTipoControlador).WithSync();

        /// <summary>
        /// Shows antenna information for the device application of the current session, bracketed
        /// by two position-sensor selections.
        /// </summary>
        private async Task FuncaoBtnInformacaoAntena()
        {
            var dispositivoAplicativo                   = await TaskObterDispositivoAplicativo().WithSync();

            // A null device application or a missing antenna type means nothing happens.
            if (dispositivoAplicativo?.Parametros.TipoAntena is not null)
            {
                // The selection runs with its third argument true before the information screen is
                // pushed.
                await selecaoTipoSensorPosicao.SelecionarTipoSensorPosicao(dispositivoAplicativo, dispositivoAplicativo.Parametros.TipoAntena.Value, true, true).WithSync();

                await navigationController.PushAsync(apresentacaoConfiguracaoInformacoesGps).WithSync();

                // After the awaited push completes, the same device and antenna type are selected
                // again with the third argument false; the fourth argument stays true in both
                // calls.
                await selecaoTipoSensorPosicao.SelecionarTipoSensorPosicao(dispositivoAplicativo, dispositivoAplicativo.Parametros.TipoAntena.Value, false, true).WithSync();
            }
        }
    }
}
