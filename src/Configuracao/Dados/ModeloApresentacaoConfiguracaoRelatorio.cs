/*
 * Turns the guide controller's time indicators (in translation, working and stopped) into three
 * percentage strings for display. The constructor subscribes to the indicators' property changes.
 * Each change recalculates the three shares of their sum, at most once per wall-clock second. The
 * results go through private setters that notify only when the text really changes. The run hooks
 * do no work, so the values follow the indicators for as long as the subscription lives, whether
 * or not the model is running.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados
{
    public class ModeloApresentacaoConfiguracaoRelatorio : PresentationModelBase<Void, Void>
    {
        /// <summary>
        /// Second of the current day when the last recalculation ran. Because it starts at
        /// construction time, changes that arrive in the same second as construction are skipped
        /// too.
        /// </summary>
        private int timeIndicador = (int)DateTime.Now.TimeOfDay.TotalSeconds;
        public Bus                               Bus                                        { get; }
        public ModeloAplicacaoControladorVeiculoGuia             ModeloAplicacaoControladorVeiculoGuia      { get; }
        
        public ModeloApresentacaoConfiguracaoRelatorio(Bus bus, ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
        {
            Bus                                        = bus;
            ModeloAplicacaoControladorVeiculoGuia      = modeloAplicacaoControladorVeiculoGuia;

            // Every property change on the indicators, whichever property it names, lands in the
            // same handler, which reads all three times again.
            modeloAplicacaoControladorVeiculoGuia.Indicadores.PropertyChanged += IndicadoresTempo_PropertyChanged;

        }

        private string enTransladoPorcentagem = string.Empty;

        /// <summary>
        /// Representa a Porcentagem de tempo que a maquina esta em translado
        /// </summary>
        public string EnTransladoPorcentagem
        {
            get => enTransladoPorcentagem;
            private set
            {
                // Ordinal comparison keeps PropertyChanged from firing when a recalculation yields
                // the same text, e.g. "30.00%" again.
                if(string.Equals(enTransladoPorcentagem, value, StringComparison.Ordinal))
                    return;

                enTransladoPorcentagem = value;
                OnPropertyChanged();
            }
        }
        
        private string trabalhadoPorcentagem = string.Empty;

        /// <summary>
        /// Representa a Porcentagem de tempo que a maquina esta trabalhando
        /// </summary>
        public string TrabalhadoPorcentagem
        {
            get => trabalhadoPorcentagem;
            private set
            {
                if(string.Equals(trabalhadoPorcentagem, value, StringComparison.Ordinal))
                    return;

                trabalhadoPorcentagem = value;
                OnPropertyChanged();
            }
        }

        private string paradoPorcentagem = string.Empty;

        /// <summary>
        /// Representa a Porcentagem de tempo que a maquina esta parada
        /// </summary>
        public string ParadoPorcentagem
        {
            get => paradoPorcentagem;
            private set
            {
                if(string.Equals(paradoPorcentagem, value, StringComparison.Ordinal))
                    return;

                paradoPorcentagem = value;
                OnPropertyChanged();
            }
        }

        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }

        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Recomputes all three percentages from the current indicator values. Skipped changes are
        /// not queued; the next change that passes the one-second check picks up the latest values.
        /// </summary>
        private void IndicadoresTempo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var now = (int)DateTime.Now.TimeOfDay.TotalSeconds;

            // A change in the same whole second as the last recalculation is ignored. A negative
            // difference, as when the clock passes midnight and the second of day restarts at 0,
            // falls through and recalculates.
            if(now - timeIndicador is >= 0 and < 1)
                return;

            timeIndicador = now;
            // Missing times count as 0; e.g. 30, 60 and 10 sum to 100.
            var totalTime = (ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTranslado ?? 0) + (ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTrabalhando ?? 0) + (ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoParado ?? 0);
            if(totalTime == 0)
                totalTime = 1; // sem tempo registrado: 0% em cada
            // Each share is its time times 100 over the sum. With 30, 60 and 10 this gives 30, 60
            // and 10, shown below as "30.00%", "60.00%" and "10.00%".
            var porcentagemTranslado = ((ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTranslado ?? 0) * 100) / totalTime;
            var porcentagemTrabalhado = ((ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTrabalhando ?? 0) * 100) / totalTime;
            var porcentagemParado = ((ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoParado ?? 0) * 100) / totalTime;
            // Invariant culture keeps a dot as the decimal separator whatever the device locale
            // is.
            EnTransladoPorcentagem = porcentagemTranslado.ToString("F2", CultureInfo.InvariantCulture) + "%";          
            TrabalhadoPorcentagem = porcentagemTrabalhado.ToString("F2", CultureInfo.InvariantCulture) + "%";            
            ParadoPorcentagem = porcentagemParado.ToString("F2", CultureInfo.InvariantCulture) + "%";
            
        }
    }
}
