/*
 * Abstract base for a language settings screen. The constructor fills a fixed list of three
 * culture display names, selects the first one and wires a save command. Derived classes supply
 * the real loading and saving by overriding the virtual hooks. Callers load the current values
 * through InicializarValores, which defers to InicializarDadosIdioma, and the bus is exposed to
 * subclasses for sending messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;

using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.MeuAplicativo
{
    public abstract class ModeloApresentacaoConfiguracaoIdiomaAplicacao
        : PresentationModelBase<Void, Void>
    {
        protected ModeloApresentacaoConfiguracaoIdiomaAplicacao(Bus bus, ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
        {
            var culturaBr = new CultureInfo("pt-BR");
            var culturaAr = new CultureInfo("es-AR");
            var culturaUs = new CultureInfo("en-US");

            ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;

            // The command runs the virtual TaskSalvar, so an override's save logic is what
            // executes. A press while a save is still running is not run concurrently.
            ComandoSalvar = new SynchronizedCommand(TaskSalvar, SynchronizationBehavior.NoConcurrentExecution, true);
            // Display names come from CultureInfo, so their exact text depends on .NET
            // localization. The order is pt-BR, es-AR, en-US, and index 0 becomes the default
            // selection.
            var listaDeIdiomas = new List<string>{  culturaBr.DisplayName, culturaAr.DisplayName, culturaUs.DisplayName };

            ListaIdiomas = listaDeIdiomas;
            Bus = bus;
            IdiomaSelecionado = listaDeIdiomas[0];
        }
        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

        private ICommand comandoSalvar;
        public ICommand ComandoSalvar
        {
            get => comandoSalvar;
            set
            {
                if (object.Equals(comandoSalvar, value)) return;
                comandoSalvar = value;
                OnPropertyChanged(nameof(ComandoSalvar));
            }
        }
        public IList<string> ListaIdiomas { get; }

        private string idiomaSelecionado;
        public string IdiomaSelecionado
        {
            get => idiomaSelecionado;
            set
            {
                // Ordinal comparison, so selecting the same display name again raises no
                // notification.
                if (string.Equals(idiomaSelecionado, value, StringComparison.Ordinal)) return;
                idiomaSelecionado = value;
                OnPropertyChanged(nameof(IdiomaSelecionado));
            }
        }

        protected Bus Bus { get; }

        public async Task InicializarValores()
        {
            await InicializarDadosIdioma().WithSync();
        }
        protected virtual Task InicializarDadosIdioma()
        {
            return Task.CompletedTask;
        }
        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }
        protected virtual Task TaskSalvar()
        {
            return Task.CompletedTask;
        }
    }
}
