/*
 * Presentation model that, when its run starts, sends a request on the bus for the device serial
 * number and exposes it as text. The setter is private, so the value changes only through that
 * lookup. If the reply is not an Ok result with a non-null device record, the text stays empty.
 */
using System;
using System.Threading.Tasks;

using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.MeuAplicativo
{
    public class ModeloApresentacaoConfiguracaoInformacaoSistema
        : PresentationModelBase<Void, Void>
    {
        private readonly Bus bus;
        public ModeloApresentacaoConfiguracaoInformacaoSistema(Bus bus)
        {
            this.bus = bus;
        }

        private string numeroSerieTexto = string.Empty;
        /// <summary>
        /// Receives the full reply object from TryGetValue, and only its NumeroSerie is shown.
        /// </summary>
        private NumeroSerieDoDispositivo numeroSerieDispositivo;
        public string NumeroSerieDispositivo
        {
            get => numeroSerieTexto;
            private set
            {
                if (string.Equals(numeroSerieTexto, value, System.StringComparison.Ordinal)) return;
                numeroSerieTexto = value;
                OnPropertyChanged(nameof(NumeroSerieDispositivo));
            }
        }
        protected override Task OnRunStarting(Void input)
        {
            return GetNumeroDeSerieDispositivo();
        }
        private async Task GetNumeroDeSerieDispositivo()
        {
            // An exception whose message exactly matches the table-not-found text is swallowed and
            // leaves the serial number empty. Any other exception propagates out of the run start.
            try
            {
                var nroSerieResult = await bus.Send(new ObterNumeroSerieDoDispositivo()).WithSync();

                if (nroSerieResult.TryGetValue(out this.numeroSerieDispositivo, out AvisosDispositivo avisosNroSerie) && avisosNroSerie == AvisosDispositivo.Ok && numeroSerieDispositivo != null)
                {
                    NumeroSerieDispositivo = numeroSerieDispositivo.NumeroSerie;
                }
            }
            catch(Exception e)when (e.Message == "The table 'dispositivo'.' was not found.")
            {
            }           
        }
    }
}
