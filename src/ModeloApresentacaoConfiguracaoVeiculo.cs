/*
 * Gives vehicle configuration screens their back navigation and styles the devices a monitor
 * reports. While running, each device-per-application entry that is added or replaced gets legends
 * assigned to its alarm and telemetry collections, and some of those collections are hidden. The
 * collection handler is attached in OnRunStarting and detached in OnRunFinishing, so styling
 * happens only between those calls. The guide subclass keeps its guide controller model and fixes
 * the configuration identity to the vehicle application with number 1.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.TiposAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Legends;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo
{
    public abstract class ModeloApresentacaoConfiguracaoVeiculo : ModeloApresentacaoConfiguracao
    {
        #region Fields

        /// <summary>
        /// Legend instances are created once per presentation model and shared across every device
        /// it styles.
        /// </summary>
        private readonly LegendWithPaint legendaTelemetriaApontamentoAlarme = new LegendaFixa(Colors.Red, new Paint(1, Colors.Red));
        /// <summary>
        /// Four-colour strategy legend, used only for the summarised alarm collection.
        /// </summary>
        private readonly LegendWithPaint legendaTelemetriaApontamentoAlarmeResumida = new LegendaCustomColorStrategy(new Color[] { Colors.Red, Colors.Yellow, Colors.Green, Colors.Blue });
        /// <summary>
        /// Used for both the full and the summarised point telemetry collections.
        /// </summary>
        private readonly LegendWithPaint legendaTelemetriaPontual = new LegendaFixa(Colors.Red, new Paint(1, Colors.Red));
        private readonly LegendWithPaint legendaTelemetriaIntermitente = new LegendaFixa(Colors.Yellow, new Paint(1, Colors.Yellow));
        private readonly LegendWithPaint legendaTelemetriaContinuaResumida = new LegendaFixa(new Color(150, 118, 253, 158), new Paint(0, new Color(0, 118, 253, 158)));
        /// <summary>
        /// Built with the same arguments as the summarised continuous legend but kept as a separate
        /// instance.
        /// </summary>
        private readonly LegendWithPaint legendaTelemetriaContinua = new LegendaFixa(new Color(150, 118, 253, 158), new Paint(0, new Color(0, 118, 253, 158)));

        #endregion Fields

        #region Constructors

        protected ModeloApresentacaoConfiguracaoVeiculo(Bus bus,
                                                        MessageDialog messageDialog,
                                                        SynchronizationContext synchronizationContext,
                                                        MonitorDispositivos monitorDispositivos,
                                                        NavigationController navigationController,
                                                        ModeloAplicacaoControladorVeiculo? modeloAplicacaoControladorVeiculo = default) :
                                                        base(bus, messageDialog, synchronizationContext, navigationController, monitorDispositivos, modeloAplicacaoControladorVeiculo)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Returns the vehicle application identity from the factory on every read.
        /// </summary>
        protected IdentidadeAplicativo IdentidadeAplicativo
        {
            get => Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos.FabricaIdentidadeAplicativo.Veiculo;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Finishes through ComandoFinalizar, stops the device monitor, and only then pops this
        /// page.
        /// </summary>
        public async Task FuncaoVoltar()
        {
            ComandoFinalizar.Execute(null);
            MonitorDispositivos.Parar();
            await NavigationController.PopAsync(this).WithSync();
        }


        /// <summary>
        /// Subscribing before the base start runs means changes raised while it runs are styled
        /// too.
        /// </summary>
        protected override Task OnRunStarting(SessaoDoDispositivo input)
        {
            MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.CollectionChanged += OnDispositivosTrabalhandoPorAplicacao_ColecaoMudada;
            return base.OnRunStarting(input);
        }

        protected override Task OnRunFinishing()
        {
            // Detaching before base finishing stops this model from restyling devices after it is
            // done running.
            MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao.CollectionChanged -= OnDispositivosTrabalhandoPorAplicacao_ColecaoMudada;
            return base.OnRunFinishing();
        }

        /// <summary>
        /// Only Add and Replace carry new items to style; Remove and Reset usually have no NewItems
        /// and return early, and the remaining cases do nothing.
        /// </summary>
        private void OnDispositivosTrabalhandoPorAplicacao_ColecaoMudada(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems is null)
                return;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Replace:

                    foreach (var item in e.NewItems)
                    {
                        // Every new item must be a DispositivoTrabalhandoPorAplicacao; any other
                        // type makes this cast throw.
                        var dispositivo = (DispositivoTrabalhandoPorAplicacao)item;
                        dispositivo.ColecaoApontamentoAlarme.Legenda = legendaTelemetriaApontamentoAlarme;
                        // Both alarm collections and the summarised continuous collection are
                        // hidden; the visibility of the remaining collections is left unchanged.
                        dispositivo.ColecaoApontamentoAlarme.Visivel = false;
                        dispositivo.ColecaoApontamentoAlarmeResumido.Legenda = legendaTelemetriaApontamentoAlarmeResumida;
                        dispositivo.ColecaoApontamentoAlarmeResumido.Visivel = false;
                        dispositivo.ColecaoTelemetriaPontual.Legenda = legendaTelemetriaPontual;
                        dispositivo.ColecaoTelemetriaPontualResumida.Legenda = legendaTelemetriaPontual;
                        dispositivo.ColecaoTelemetriaIntermitente.Legenda = legendaTelemetriaIntermitente;
                        dispositivo.ColecaoTelemetriaIntermitenteResumida.Legenda = legendaTelemetriaIntermitente;
                        dispositivo.ColecaoTelemetriaContinua.Legenda = legendaTelemetriaContinua;
                        dispositivo.ColecaoTelemetriaContinuaResumida.Legenda = legendaTelemetriaContinuaResumida;
                        dispositivo.ColecaoTelemetriaContinuaResumida.Visivel = false;
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    break;

                case NotifyCollectionChangedAction.Move:
                    break;

                case NotifyCollectionChangedAction.Reset:
                    break;
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// Guide vehicle configuration that pairs the abstract vehicle model with a guide controller
    /// model.
    /// </summary>
    public class ModeloApresentacaoConfiguracaoVeiculoGuia : ModeloApresentacaoConfiguracaoVeiculo
    {
        #region Constructors

        public ModeloApresentacaoConfiguracaoVeiculoGuia(Bus bus,
                                                         MessageDialog messageDialog,
                                                         SynchronizationContext synchronizationContext,
                                                         NavigationController navigationController,
                                                         MonitorDispositivos monitorDispositivos,
                                                         ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia) :
                                                         base(bus, messageDialog, synchronizationContext, monitorDispositivos, navigationController, modeloAplicacaoControladorVeiculoGuia)
        {
            // The same instance reaches the base as a general vehicle controller model; this
            // property keeps it with its guide type.
            ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        }

        #endregion Constructors

        #region Properties

        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

        protected override IdentidadeConfiguracaoAplicativo IdentidadeConfiguracaoAplicativo
        {
            // Builds a new identity on each read from the vehicle application identity and the
            // number 1.
            get => new IdentidadeConfiguracaoAplicativo(IdentidadeAplicativo, 1);
        }

        #endregion Properties
    }
}
