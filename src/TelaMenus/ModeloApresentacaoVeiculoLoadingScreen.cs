/*
 * Loading screen that runs first. It reads the device's configured language, turns it into a
 * CultureInfo and passes it to the SetCultureInfo callback. It then opens the vehicle home screen
 * and removes itself from navigation. The culture lookup is awaited before navigation starts. A
 * failed lookup skips the callback, but navigation still happens.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.TelaMenus
{
    /// <summary>
    /// Takes no input and returns no result; its work all happens in OnRunStarting.
    /// </summary>
    public class ModeloApresentacaoVeiculoLoadingScreen : PresentationModelBase<Void, Void>
    {
        private readonly Bus bus;
        private readonly NavigationController navigationController;
        /// <summary>
        /// Creates the home screen presenter when the loading finishes.
        /// </summary>
        private readonly Factory<PresenterBase<ModeloApresentacaoTelaInicialVeiculo, Void, Void>> fabricaApresentacaoTelaInicialVeiculo;
        /// <summary>
        /// Set from outside; it is what actually applies the resolved culture.
        /// </summary>
        private Action<CultureInfo> setCultureInfo;

        public ModeloApresentacaoVeiculoLoadingScreen(Bus bus,
            NavigationController navigationController,
            Factory<PresenterBase<ModeloApresentacaoTelaInicialVeiculo, Void, Void>> fabricaApresentacaoTelaInicialVeiculo)
        {
            this.bus = bus;
            this.navigationController = navigationController;
            this.fabricaApresentacaoTelaInicialVeiculo = fabricaApresentacaoTelaInicialVeiculo;
        }

        public Action<CultureInfo> SetCultureInfo
        {
            get => setCultureInfo; set
            {
                // Delegates are compared with Equals, so an equal delegate does not raise a change
                // notification.
                if (Equals(setCultureInfo, value))
                    return;

                setCultureInfo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The order matters: the culture must be resolved before the home screen is created.
        /// </summary>
        protected override async Task OnRunStarting(Void input)
        {
            await GetCultureInfo();
            await NavegarParaTelaInicial();
        }

        private async Task NavegarParaTelaInicial()
        {
            // Pushes the home screen first, then pops this screen so it does not stay underneath
            // it.
            await navigationController.PushAsync(fabricaApresentacaoTelaInicialVeiculo.Create());
            await navigationController.PopAsync(this);
        }

        private async Task GetCultureInfo()
        {
            // The session supplies the device identity; without a fully found session, no culture
            // is applied.
            var consulta = await bus.Send(new ObterSessaoDoDispositivo());

            if (consulta.TryGetValue(out var sessaoDoDispositivo, out var avisosSessaoDoDispositivo) &&
                avisosSessaoDoDispositivo == AvisosSessaoDoDispositivo.EncontrouTodosOsDados)
            {
                // The current thread culture is the fallback for language types not listed in the
                // switch.
                var culture = Thread.CurrentThread.CurrentCulture;

                // The session's device identity is passed as both arguments.
                var consultaDisp = await bus.Send(new ObterDispositivo(sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
                    sessaoDoDispositivo.Identidade.IdentidadeDispositivo));

                if (consultaDisp.TryGetValue(out var disp, out var avisos) &&
                    avisos == AvisosDispositivo.EncontrouTodosOsDados)
                {
                    // For example, EspanholArgentina becomes es-AR, and MalaioMalasia becomes the
                    // neutral culture "ms".
                    switch (disp.TipoLinguagem.Linguagem)
                    {
                        case TipoLinguagem.Tipo.PortuguesBrasil:
                            culture = new CultureInfo("pt-BR");
                            break;
                        case TipoLinguagem.Tipo.EspanholArgentina:
                            culture = new CultureInfo("es-AR");
                            break;
                        case TipoLinguagem.Tipo.InglesEstadosUnidos:
                            culture = new CultureInfo("en-US");
                            break;
                        case TipoLinguagem.Tipo.ItalianoItalia:
                            culture = new CultureInfo("it-IT");
                            break;
                        case TipoLinguagem.Tipo.MalaioMalasia:
                            culture = new CultureInfo("ms");
                            break;
                        case TipoLinguagem.Tipo.IndonesioIndonesia:
                            culture = new CultureInfo("id-ID");
                            break;
                    }

                    // With no callback assigned, the resolved culture is discarded.
                    SetCultureInfo?.Invoke(culture);
                }
            }
        }
    }
}
