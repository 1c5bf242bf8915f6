/*
 * Drives the screen that edits a vehicle section's width and its horizontal and vertical offset.
 * On start it picks the vehicle controller identity from the input, gets the device session over
 * the bus, and loads the offset and first section width of the matching controlled device. Offset
 * edits push child presenters and take back their metre result. Width edits flow through the
 * LarguraSecao setter into ConfiguracaoSecao. Save is re-evaluated after each width or offset
 * change but forced off right after loading, so only a later edit can enable it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Validation;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo
{
    public partial class ModeloApresentacaoConfiguracaoSecaoVeiculo : PresentationModelBase<IdentidadeTipoControlador[], Void>
    {
        #region Fields

        private readonly Framework.Aplicacao.Messaging.Bus bus;
        private readonly MessageDialog messageDialog;
        private readonly NavigationController navigationController;
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoDeslocamentoHorizontalImplemento, Mathematics.Model.Dimensions.Length.Metre?, Mathematics.Model.Dimensions.Length.Metre?>> fabricaDeslocamentoHorizontalImplemento;
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoDeslocamentoVerticalImplemento, Mathematics.Model.Dimensions.Length.Metre?, Mathematics.Model.Dimensions.Length.Metre?>> fabricaDeslocamentoVerticalImplemento;
        private readonly SynchronizationContext synchronizationContext;
        private DisposableContainer disposable;
        /// <summary>
        /// Filled by TryGetValue in OnRunStarting; TaskObter dereferences it, so it may run only
        /// after a successful session lookup.
        /// </summary>
        private SessaoDoDispositivo? sessaoDoDispositivo;
        private ICommand? showPopUpSalvar;
        /// <summary>
        /// X and Y are replaced independently by the horizontal and vertical commands, each keeping
        /// the other axis.
        /// </summary>
        private Mathematics.Model.Geographic.PositionUtm2D deslocamento;
        private double larguraSecao;
        private bool isSalvarEnabled;
        /// <summary>
        /// Holds a default instance until OnRunStarting replaces it with the input entry of the
        /// vehicle application type; TaskObter uses it as part of the device key.
        /// </summary>
        private IdentidadeTipoControlador idControladorVeiculo = new IdentidadeTipoControlador();

        #endregion Fields

        #region Constructors

        public ModeloApresentacaoConfiguracaoSecaoVeiculo(
            Framework.Aplicacao.Messaging.Bus bus,
            MessageDialog messageDialog,
            NavigationController navigationController,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoDeslocamentoHorizontalImplemento, Mathematics.Model.Dimensions.Length.Metre?, Mathematics.Model.Dimensions.Length.Metre?>> fabricaDeslocamentoHorizontalImplemento,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoDeslocamentoVerticalImplemento, Mathematics.Model.Dimensions.Length.Metre?, Mathematics.Model.Dimensions.Length.Metre?>> fabricaDeslocamentoVerticalImplemento,
            SynchronizationContext synchronizationContext)
        {
            this.bus = bus;
            this.navigationController = navigationController;
            this.fabricaDeslocamentoHorizontalImplemento = fabricaDeslocamentoHorizontalImplemento;
            this.fabricaDeslocamentoVerticalImplemento = fabricaDeslocamentoVerticalImplemento;
            this.synchronizationContext = synchronizationContext;
            this.messageDialog = messageDialog;
            // Each command wraps its async task in SynchronizedCommand, the same wrapper for all
            // four actions.
            ComandoVoltar = new SynchronizedCommand(TaskVoltar);
            ComandoSalvar = new SynchronizedCommand(TaskSalvar);
            ComandoDeslocamentoHorizontal = new SynchronizedCommand(TaskDeslocamentoHorizontal);
            ComandoDeslocamentoVertical = new SynchronizedCommand(TaskDeslocamentoVertical);

            // Starts on the right side with zero width, so CheckIsSalvarEnabled yields false until
            // a positive width arrives.
            ConfiguracaoSecao = new ConfiguracaoSecao(Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.ComponentesTeorico.LocalControlador.Direita, new Mathematics.Model.Dimensions.Length.Metre(0));
        }

        #endregion Constructors

        #region Properties

        public ICommand? ShowPopUpSalvar
        {
            get => showPopUpSalvar;
            set
            {
                // Skipping equal values avoids raising a change notification when nothing changed.
                if (Equals(showPopUpSalvar, value)) return;
                showPopUpSalvar = value;
                OnPropertyChanged();
            }
        }

        public ICommand ComandoSalvar { get; }

        public ICommand ComandoVoltar { get; }

        public ICommand ComandoDeslocamentoHorizontal { get; }

        public ICommand ComandoDeslocamentoVertical { get; }

        public Mathematics.Model.Geographic.PositionUtm2D Deslocamento
        {
            get => deslocamento;
            private set
            {
                if (EqualityComparer<Mathematics.Model.Geographic.PositionUtm2D>.Default.Equals(deslocamento, value)) return;
                deslocamento = value;
                OnPropertyChanged();
            }
        }

        public ConfiguracaoSecao ConfiguracaoSecao { get; }

        /// <summary>
        /// Assigning a new value raises a notification that the OnPropertyChanged override
        /// intercepts to keep ConfiguracaoSecao.Largura and Save in step.
        /// </summary>
        public double LarguraSecao
        {
            get => larguraSecao;
            set
            {
                if (larguraSecao == value) return;
                larguraSecao = value;
                OnPropertyChanged();
            }
        }

        public bool IsSalvarEnabled
        {
            get => isSalvarEnabled;
            set
            {
                if (isSalvarEnabled == value) return;
                isSalvarEnabled = value;
                OnPropertyChanged();
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Mirrors LarguraSecao into ConfiguracaoSecao before forwarding the notification; e.g.
        /// setting 2.5 gives Largura 2.5 m and enables Save, while 0 disables it.
        /// </summary>
        public override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (propertyName == nameof(LarguraSecao))
            {
                ConfiguracaoSecao.Largura = new Mathematics.Model.Dimensions.Length.Metre(LarguraSecao);
                CheckIsSalvarEnabled();
            }
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Base disposal runs first; the container is then nulled, so a repeated call does nothing
        /// for it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            disposable?.Dispose();
            disposable = null;
        }

        protected override Task OnRunFinishing()
        {
            return base.OnRunFinishing();
        }

        /// <summary>
        /// Each validation failure shows a dialog and pops this page, returning early so TaskObter
        /// never runs without an identity and a session.
        /// </summary>
        protected override async Task OnRunStarting(IdentidadeTipoControlador[] input)
        {
            Requires.NotNull(input, nameof(input));

            /*
             *  OBTER O IDENTIDADE DO CONTROLADOR E VALIDAÇÃO DO MESMO
            */
            var identidadeTipoControladorVeiculo = input.FirstOrDefault(i => i.IdentidadeTipoAplicacao == Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao.FabricaIdentidadeTipoAplicacao.Veiculo);
            // FirstOrDefault yields the default when no input entry has the vehicle application
            // type, which is what this check catches.
            if (identidadeTipoControladorVeiculo.IsNull())
            {
                await messageDialog.ShowAsync("O tipo de controlador veículo não informado").WithSync();
                await TaskVoltar().WithSync();
                return;
            }
            idControladorVeiculo = identidadeTipoControladorVeiculo;

            /*
             *  OBTER A SESSÃO DO DISPOSITIVO E VALIDAÇÃO DO MESMO
            */
            var consulta = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();
            // On failure the warning comes back in aviso and is shown as the dialog's detail text.
            if (!consulta.TryGetValue(out sessaoDoDispositivo, out var aviso))
            {
                await messageDialog.ShowAsync("Sessao do Dispositivo fechada", aviso.ToString()).WithSync();
                await TaskVoltar().WithSync();
                return;
            }

            //Obter
            await TaskObter().WithSync();
            // Loading LarguraSecao may already have enabled Save; resetting here means an
            // unchanged configuration starts with Save off.
            IsSalvarEnabled = false;
        }

        /// <summary>
        /// Queries the bus for the controlled-device record keyed by the session's device and the
        /// vehicle controller identity, then applies it inside synchronizationContext.Send so bound
        /// properties change on that context before the method returns.
        /// </summary>
        private async Task TaskObter()
        {
            var obterDispositivoControlando = await bus.Send(new ObterDispositivoControlando(sessaoDoDispositivo.Identidade.IdentidadeDispositivo, new IdentidadeDispositivoControlando(sessaoDoDispositivo.Identidade.IdentidadeDispositivo, idControladorVeiculo))).WithSync();
            synchronizationContext.Send(_ =>
            {
                // A failed query is not reported; dispositivoControlando is then null and the
                // fallbacks below apply.
                obterDispositivoControlando.TryGetValue(out var dispositivoControlando, out var _);
                Deslocamento = dispositivoControlando?.Deslocamento ?? Mathematics.Model.Geographic.PositionUtm2D.Zero;
                // Only the first section's width is read; with no device the width becomes 0,
                // which through OnPropertyChanged leaves Save disabled.
                LarguraSecao = dispositivoControlando?.Secoes[0].Largura.Value ?? default;
            }, null);
        }

        private async Task TaskVoltar()
        {
            await navigationController.PopAsync(this).WithSync();
        }

        /// <summary>
        /// Pushes the horizontal offset presenter with the current X and awaits its result; a null
        /// result leaves the offset untouched. E.g. a returned 1.2 m with Y at 0.5 gives (1.2,
        /// 0.5).
        /// </summary>
        private async Task TaskDeslocamentoHorizontal()
        {
            var des = await navigationController.PushAsync(fabricaDeslocamentoHorizontalImplemento.Create(), Deslocamento.X).WithSync();
            if (des.HasValue)
            {
                Deslocamento = new Mathematics.Model.Geographic.PositionUtm2D(des.Value, Deslocamento.Y);
                CheckIsSalvarEnabled();
            }
        }

        /// <summary>
        /// Same flow for Y: the presenter starts from the current Y and a non-null result replaces
        /// only Y, keeping X.
        /// </summary>
        private async Task TaskDeslocamentoVertical()
        {
            var des = await navigationController.PushAsync(fabricaDeslocamentoVerticalImplemento.Create(), Deslocamento.Y).WithSync();
            if (des.HasValue)
            {
                Deslocamento = new Mathematics.Model.Geographic.PositionUtm2D(Deslocamento.X, des.Value);
                CheckIsSalvarEnabled();
            }
        }

        /// <summary>
        /// Save depends only on a positive section width, so offset changes re-check it but cannot
        /// enable it while the width is zero.
        /// </summary>
        private void CheckIsSalvarEnabled()
        {
            IsSalvarEnabled = ConfiguracaoSecao.Largura.Value > 0;
        }

        #endregion Methods
    }
}
