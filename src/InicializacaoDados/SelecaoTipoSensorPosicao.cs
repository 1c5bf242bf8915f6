/*
 * Turns a chosen position-sensor type into start or stop requests for the matching sensor or
 * simulator, sent over the message bus. The two public SelecionarTipoSensorPosicao overloads
 * switch on the type and on posicaoPreciso, then hand off to a private Inicializar or Finalizar
 * helper; off, automatic and coarse types, and any unlisted value, send nothing. The serial
 * helpers read the device's stored application parameters through
 * RepositorioDispositivoAplicativoVeiculo, save a 9600 baud rate as 115200 before starting, and
 * fall back to fixed defaults when the lookup yields nothing. The FlightGear helpers send
 * serverIp, taken from the IpAddress environment variable or left at loopback. Start failures are
 * shown through messageDialog, and stopping the file sensor uses two one-second attempts before it
 * reports an error.
 */
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ModuloVeiculo.Localidades;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Mapas;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Assets;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.InicializacaoDados
{
    /// <summary>
    /// Holds no per-call state. Each helper builds its message from its arguments, the injected
    /// services and serverIp, so calls for different devices do not share data beyond that address.
    /// </summary>
    public class SelecaoTipoSensorPosicao
    {
        /// <summary>
        /// Every simulator command and every repository read or save in this class goes through
        /// this bus.
        /// </summary>
        private readonly Solribex.Framework.Aplicacao.Messaging.Bus bus;
        /// <summary>
        /// Used only to report failures: a result other than Sucesso when starting, or a failure or
        /// timeout when stopping the file sensor.
        /// </summary>
        private readonly Presentation.View.MessageDialog messageDialog;
        /// <summary>
        /// Used only to start the analog sensor. Stopping it goes through the bus instead.
        /// </summary>
        private readonly ComunicacaoSensorAnalogico comunicacaoSensorAnalogico;

        /// <summary>
        /// Starts as the loopback address. It is sent in every FlightGear start and stop message.
        /// </summary>
        private string serverIp = "127.0.0.1";
        public SelecaoTipoSensorPosicao(Solribex.Framework.Aplicacao.Messaging.Bus bus, Presentation.View.MessageDialog messageDialog, ComunicacaoSensorAnalogico comunicacaoSensorAnalogico)
        {
            this.bus = bus;
            this.messageDialog = messageDialog;
            this.comunicacaoSensorAnalogico = comunicacaoSensorAnalogico;
            // The variable is read once, at construction. When it is set, its value replaces the
            // default, and later changes to the environment are not picked up.
            var ip = Environment.GetEnvironmentVariable("IpAddress");
            if (ip != null) { serverIp = ip; }
        }

        /// <summary>
        /// Returns without doing anything on a null identity. inicializar picks start or stop, and
        /// posicaoPreciso picks which helper family handles the type. For example,
        /// SensoPosicaoUDPNMEAPreciso with inicializar true and posicaoPreciso false reaches
        /// InicializarSetupPortaSerialVeiculo, which sends AlterarSensorPosicaoSerial instead of
        /// AlterarSensorPosicaoPrecisoSerial.
        /// </summary>
        public async Task SelecionarTipoSensorPosicao(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo, TipoSensorPosicao tipoSensorPosicao, bool inicializar = true, bool posicaoPreciso = true)
        {
            if (identidadeDispositivo == null) return;
            // Both branches match the same enum labels, including the ones named Preciso. Only
            // this flag decides whether the precise messages or the plain ones are sent.
            if (posicaoPreciso)
                switch (tipoSensorPosicao)
                {
                    case TipoSensorPosicao.SensoPosicaoAnalogicoPreciso:
                        if (inicializar)
                        {
                            await InicializarSensorAnalogicoPreciso(identidadeDispositivo);
                        } else {
                            await FinalizarSensorAnalogicoPreciso(identidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoSimuladoPreciso:
                        if (inicializar)
                        {
                            await InicializarSetupArquivoVeiculoPreciso(identidadeDispositivo);
                        } else {
                            await FinalizarSetupArquivoVeiculoPreciso(identidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoFlightGearPreciso:
                        if (inicializar)
                        {
                            await InicializarSetupFlightGearVeiculoPreciso(identidadeDispositivo);
                        } else {
                            await FinalizarSetupFlightGearVeiculoPreciso(identidadeDispositivo);
                        }
                        break;
                    // All eleven RS232, UDP, TCP and Bluetooth types share one helper, and the
                    // selected type is not passed on. The message carries the stored TipoAntena
                    // instead, or SensoPosicaoUDPVWReduzidoPreciso when none is stored.
                    case TipoSensorPosicao.SensoPosicaoRS232NMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoRS232MessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoRS232VWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPMessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPMessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPVWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoBluetoothNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoBluetoothMessageJsonPreciso:
                        if (inicializar)
                        {
                            await InicializarSetupPortaSerialVeiculoPreciso(identidadeDispositivo);
                        } else {
                            await FinalizarSetupPortaSerialVeiculoPreciso(identidadeDispositivo);
                        }

                        break;
                    // The default label is merged with the explicit ones, so any value not listed
                    // above also ends here, sending nothing and showing no error.
                    default:
                    case TipoSensorPosicao.Desligado:
                    case TipoSensorPosicao.Automatico:
                    case TipoSensorPosicao.SensoPosicaoAnalogicoGrosseiro:
                    case TipoSensorPosicao.SensoPosicaoSimuladoGrosseiro:
                        break;
                }
            else
                switch (tipoSensorPosicao)
                {
                    // Both the analog start and the precise analog start below call the same
                    // method. In this branch only the stop differs, sending
                    // AlterarSensorPosicaoAnalogico.
                    case TipoSensorPosicao.SensoPosicaoAnalogicoPreciso:
                        if (inicializar)
                        {
                            await InicializarSensorAnalogico(identidadeDispositivo);
                        }
                        else
                        {

                            await FinalizarSensorAnalogico(identidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoSimuladoPreciso:
                        if (inicializar)
                        {
                            await InicializarSetupArquivoVeiculo(identidadeDispositivo);
                        }
                        else
                        {
                            await FinalizarSetupArquivoVeiculo(identidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoFlightGearPreciso:
                        if (inicializar)
                        {
                            await InicializarSetupFlightGearVeiculo(identidadeDispositivo);
                        }
                        else
                        {
                            await FinalizarSetupFlightGearVeiculo(identidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoRS232NMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoRS232MessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoRS232VWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPMessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPMessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPVWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoBluetoothNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoBluetoothMessageJsonPreciso:
                        if (inicializar)
                        {
                            await InicializarSetupPortaSerialVeiculo(identidadeDispositivo);
                        } else {
                            await FinalizarSetupPortaSerialVeiculo(identidadeDispositivo);
                        }

                        break;
                    // As above, unlisted values fall through to a silent break.
                    default:
                    case TipoSensorPosicao.Desligado:
                    case TipoSensorPosicao.Automatico:
                    case TipoSensorPosicao.SensoPosicaoAnalogicoGrosseiro:
                    case TipoSensorPosicao.SensoPosicaoSimuladoGrosseiro:
                        break;
                }
        }
        /// <summary>
        /// Same routing as the identity overload, driven by the identity inside the application
        /// object. dispositivoAplicativo itself must not be null, because Identidade is
        /// dereferenced before any check.
        /// </summary>
        public async Task SelecionarTipoSensorPosicao(DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo, TipoSensorPosicao tipoSensorPosicao, bool inicializar = true, bool posicaoPreciso = true)
        {
            if (dispositivoAplicativo.Identidade.IdentidadeDispositivo == null) return;
            if (posicaoPreciso)
                switch (tipoSensorPosicao)
                {
                    case TipoSensorPosicao.SensoPosicaoAnalogicoPreciso:
                        if (inicializar)
                        {
                            await InicializarSensorAnalogicoPreciso(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        else
                        {
                            await FinalizarSensorAnalogicoPreciso(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoSimuladoPreciso:
                        if (inicializar)
                        {
                            await InicializarSetupArquivoVeiculoPreciso(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        else
                        {
                            await FinalizarSetupArquivoVeiculoPreciso(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoFlightGearPreciso:
                        if (inicializar)
                        {
                            await InicializarSetupFlightGearVeiculoPreciso(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        else
                        {
                            await FinalizarSetupFlightGearVeiculoPreciso(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoRS232NMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoRS232MessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoRS232VWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPMessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPMessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPVWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoBluetoothNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoBluetoothMessageJsonPreciso:
                        if (inicializar)
                        {
                            // The precise serial helpers take only the identity, so they reread
                            // the parameters from the repository even though this overload already
                            // holds them.
                            await InicializarSetupPortaSerialVeiculoPreciso(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        else
                        {
                          await FinalizarSetupPortaSerialVeiculoPreciso(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }

                        break;
                    default:
                    case TipoSensorPosicao.Desligado:
                    case TipoSensorPosicao.Automatico:
                    case TipoSensorPosicao.SensoPosicaoAnalogicoGrosseiro:
                    case TipoSensorPosicao.SensoPosicaoSimuladoGrosseiro:
                        break;
                }
            else
                switch (tipoSensorPosicao)
                {
                    case TipoSensorPosicao.SensoPosicaoAnalogicoPreciso:
                        if (inicializar)
                        {
                            await InicializarSensorAnalogico(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        else
                        {
                          await FinalizarSensorAnalogico(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoSimuladoPreciso:
                        if (inicializar)
                        {
                            // The file and FlightGear helpers need only the identity, so the
                            // parameters held by dispositivoAplicativo are not used for them.
                            await InicializarSetupArquivoVeiculo(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        } else
                        {
                          await FinalizarSetupArquivoVeiculo(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoFlightGearPreciso:
                        if (inicializar)
                        {
                            await InicializarSetupFlightGearVeiculo(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        } else {
                          await FinalizarSetupFlightGearVeiculo(dispositivoAplicativo.Identidade.IdentidadeDispositivo);
                        }
                        break;
                    case TipoSensorPosicao.SensoPosicaoRS232NMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoRS232MessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoRS232VWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPMessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPMessageJsonPreciso:
                    case TipoSensorPosicao.SensoPosicaoTCPVWReduzidoPreciso:
                    case TipoSensorPosicao.SensoPosicaoBluetoothNMEAPreciso:
                    case TipoSensorPosicao.SensoPosicaoBluetoothMessageJsonPreciso:


                        // Unlike every other case, this passes the whole object. The serial helper
                        // uses its Parametros as given, with no repository read and no NotNull
                        // check.
                        if (inicializar)
                        {
                            await InicializarSetupPortaSerialVeiculo(dispositivoAplicativo);
                        } else {
                          await FinalizarSetupPortaSerialVeiculo(dispositivoAplicativo);
                        }

                        break;
                    default:
                    case TipoSensorPosicao.Desligado:
                    case TipoSensorPosicao.Automatico:
                    case TipoSensorPosicao.SensoPosicaoAnalogicoGrosseiro:
                    case TipoSensorPosicao.SensoPosicaoSimuladoGrosseiro:
                        break;
                }
        }

        /// <summary>
        /// Replaces the address used by later FlightGear start and stop messages from this
        /// instance.
        /// </summary>
        private void SetServerIp(string ipAddress)
        {
            this.serverIp = ipAddress;
        }
        /// <summary>
        /// Starts the plain serial sensor for one device. The device identity is passed as both the
        /// device and the application identity in the repository lookup.
        /// </summary>
        private async Task InicializarSetupPortaSerialVeiculo(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            Solribex.Validation.Requires.NotNull(identidadeDispositivo, nameof(identidadeDispositivo));
            var consultaDispAplicativo =
                    await RepositorioDispositivoAplicativoVeiculo
                        .ObterOuInicializar(bus, identidadeDispositivo: identidadeDispositivo, identidadeAplicacao: identidadeDispositivo);
            AvisosComponenteSimulado avisosComponenteSimulado;
            // TryGetValue false means the lookup produced no application. The else branch then
            // sends fixed defaults and saves nothing.
            if(consultaDispAplicativo.TryGetValue(out var dispositivoAplicativo, out var _))
            {
                // A stored 9600 is saved as 115200 before the message is built, so the message and
                // the stored record agree. A stored 57600 is sent unchanged, and a null rate is
                // sent as 115200 without being saved.
                if (dispositivoAplicativo.Parametros.Baudrate == 9600)
                {
                    dispositivoAplicativo.Parametros.Baudrate = 115200;
                    await RepositorioDispositivoAplicativoVeiculo
                        .Alterar(bus, identidadeDispositivo: identidadeDispositivo, argumento: dispositivoAplicativo, cancellationToken: default);
                }

                // The first flag is true here and false in the Finalizar helpers. Null port, rate
                // or antenna type are replaced by "/dev/ttyHSL1", 115200 and
                // SensoPosicaoUDPVWReduzidoPreciso.
                avisosComponenteSimulado =
                    await bus.Send(new AlterarSensorPosicaoSerial(identidadeDispositivo,
                        true,
                        dispositivoAplicativo.Parametros.Porta ?? "/dev/ttyHSL1",
                        dispositivoAplicativo.Parametros.Baudrate ?? 115200,
                        true,
                        dispositivoAplicativo.Parametros.TipoAntena ?? TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso));
            }
            else
            {
                // These are the same defaults used for null fields above, so a device with no
                // stored application starts just like one whose fields are all null.
                avisosComponenteSimulado =
                    await bus.Send(new AlterarSensorPosicaoSerial(identidadeDispositivo,
                        true,
                        "/dev/ttyHSL1",
                        115200,
                        true,
                        TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso));
            }
            // Any result other than Sucesso is shown with the enum member's name as the dialog's
            // second argument. Nothing is retried.
            if (avisosComponenteSimulado != AvisosComponenteSimulado.Sucesso)
            {
                await messageDialog.ShowAsync("Erro ao iniciar Simulador de Sensor de Posicao Serial", avisosComponenteSimulado.ToString());
            }
        }
        /// <summary>
        /// Works directly on the caller's object. A 9600 rate is overwritten on that instance as
        /// well as saved, so the caller sees 115200 after the call.
        /// </summary>
        private async Task InicializarSetupPortaSerialVeiculo(DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo)
        {
                if (dispositivoAplicativo.Parametros.Baudrate == 9600)
                {
                    dispositivoAplicativo.Parametros.Baudrate = 115200;
                    await RepositorioDispositivoAplicativoVeiculo
                        .Alterar(bus, identidadeDispositivo: dispositivoAplicativo.Identidade.IdentidadeDispositivo, argumento: dispositivoAplicativo, cancellationToken: default);
                }

                // Same message and defaults as the identity overload, but there is no branch for a
                // missing application, because the parameters are already in hand.
                var avisosComponenteSimulado = await bus.Send(new AlterarSensorPosicaoSerial(dispositivoAplicativo.Identidade.IdentidadeDispositivo,
                        true,
                        dispositivoAplicativo.Parametros.Porta ?? "/dev/ttyHSL1",
                        dispositivoAplicativo.Parametros.Baudrate ?? 115200,
                        true,
                        dispositivoAplicativo.Parametros.TipoAntena ?? TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso));
                if (avisosComponenteSimulado != AvisosComponenteSimulado.Sucesso)
                {
                    await messageDialog.ShowAsync("Erro ao iniciar Simulador de Sensor de Posicao Serial", avisosComponenteSimulado.ToString());
                }
        }
        /// <summary>
        /// Same steps as the plain serial start, but it sends AlterarSensorPosicaoPrecisoSerial. On
        /// failure the dialog shows a localized resource, not the result's name.
        /// </summary>
        private async Task InicializarSetupPortaSerialVeiculoPreciso(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            Solribex.Validation.Requires.NotNull(identidadeDispositivo, nameof(identidadeDispositivo));
            var consultaDispAplicativo = await RepositorioDispositivoAplicativoVeiculo
                    .ObterOuInicializar(bus,
                        identidadeDispositivo: identidadeDispositivo,
                        identidadeAplicacao: identidadeDispositivo);
            AvisosComponenteSimulado avisosComponenteSimulado;
            if (consultaDispAplicativo.TryGetValue(out var dispositivoAplicativo, out var _))
            {
                if (dispositivoAplicativo.Parametros.Baudrate == 9600)
                {
                    dispositivoAplicativo.Parametros.Baudrate = 115200;
                    await RepositorioDispositivoAplicativoVeiculo
                        .Alterar(bus, identidadeDispositivo: identidadeDispositivo, argumento: dispositivoAplicativo, cancellationToken: default);
                }

                avisosComponenteSimulado =
                    await bus.Send(new AlterarSensorPosicaoPrecisoSerial(identidadeDispositivo,
                        true,
                        dispositivoAplicativo.Parametros.Porta ?? "/dev/ttyHSL1",
                        dispositivoAplicativo.Parametros.Baudrate ?? 115200,
                        true,
                        dispositivoAplicativo.Parametros.TipoAntena ?? TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso));
            }
            else
            {
                avisosComponenteSimulado =
                    await bus.Send(new AlterarSensorPosicaoPrecisoSerial(identidadeDispositivo,
                        true,
                        "/dev/ttyHSL1",
                        115200,
                        true,
                        TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso));
            }
            if (avisosComponenteSimulado != AvisosComponenteSimulado.Sucesso)
            {
                await messageDialog.ShowAsync(LanguageResourcesVeiculo4.ErroIniciarSimuladorSensor, null);
            }
        }

        /// <summary>
        /// Starts the sensor through comunicacaoSensorAnalogico with the flag true. Any failure
        /// handling happens inside that call, since no result is checked here.
        /// </summary>
        private async Task InicializarSensorAnalogico(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            await comunicacaoSensorAnalogico.LigarSensorPosicaoAnalogicoPorCompleto(identidadeDispositivo, true);
        }
        /// <summary>
        /// Identical to InicializarSensorAnalogico. The precise and plain analog paths differ only
        /// in the message sent when stopping.
        /// </summary>
        private async Task InicializarSensorAnalogicoPreciso(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            await comunicacaoSensorAnalogico.LigarSensorPosicaoAnalogicoPorCompleto(identidadeDispositivo, true);
        }

        /// <summary>
        /// Sends the file simulator start with 100 and an empty string. Unlike the file stop, there
        /// is no timeout here, so this awaits for as long as the bus takes.
        /// </summary>
        private async Task InicializarSetupArquivoVeiculo(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            Solribex.Validation.Requires.NotNull(identidadeDispositivo, nameof(identidadeDispositivo));
            var avisoSimulador =
                await bus.Send(new AlterarSensorPosicaoArquivo(identidadeDispositivo, 100, string.Empty));
            if (avisoSimulador != AvisosComponenteSimulado.Sucesso)
            {
                await messageDialog.ShowAsync(LanguageResourcesVeiculo4.ErroIniciarSimuladorSensoPosicao, null);
            }
        }
        /// <summary>
        /// The precise file start sends AlterarSensorPosicaoPrecisoArquivo with 50 instead of 100
        /// and reports failure with the same resource.
        /// </summary>
        private async Task InicializarSetupArquivoVeiculoPreciso(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            Solribex.Validation.Requires.NotNull(identidadeDispositivo, nameof(identidadeDispositivo));
            var avisoSimulador =
                   await bus.Send(new AlterarSensorPosicaoPrecisoArquivo(identidadeDispositivo, 50, string.Empty));
            if (avisoSimulador != AvisosComponenteSimulado.Sucesso)
            {
                await messageDialog.ShowAsync(LanguageResourcesVeiculo4.ErroIniciarSimuladorSensoPosicao, null);
            }
        }
        /// <summary>
        /// Sends serverIp with the flag true to start. The last argument is false here and true in
        /// FinalizarSetupFlightGearVeiculo.
        /// </summary>
        private async Task InicializarSetupFlightGearVeiculo(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            Solribex.Validation.Requires.NotNull(identidadeDispositivo, nameof(identidadeDispositivo));
            var avisoSimulador =
                   await bus.Send(new AlterarSensorPosicaoFligthGear(identidadeDispositivo, true, this.serverIp, false));
            if (avisoSimulador != AvisosComponenteSimulado.Sucesso)
            {
                await messageDialog.ShowAsync(LanguageResourcesVeiculo4.ErroIniciarSimuladorSensorPosicaoFlightGear, null);
            }
        }
        /// <summary>
        /// The precise FlightGear message takes no fourth argument. Start and stop differ only in
        /// the boolean.
        /// </summary>
        private async Task InicializarSetupFlightGearVeiculoPreciso(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            Solribex.Validation.Requires.NotNull(identidadeDispositivo, nameof(identidadeDispositivo));
            var avisoSimulador =
                 await bus.Send(new AlterarSensorPosicaoPrecisoFligthGear(identidadeDispositivo, true, this.serverIp));
            if (avisoSimulador != AvisosComponenteSimulado.Sucesso)
            {
                await messageDialog.ShowAsync(LanguageResourcesVeiculo4.ErroIniciarSimuladorSensoPosicao, null);
            }
        }

        /// <summary>
        /// Stops the serial sensor from parameters already in hand, with the same null defaults as
        /// the start. The bus result is discarded, so a failed stop shows nothing.
        /// </summary>
        private async Task FinalizarSetupPortaSerialVeiculo(DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo)
        {
            await bus.Send(new AlterarSensorPosicaoSerial(dispositivoAplicativo.Identidade.IdentidadeDispositivo,
                        false,
                        dispositivoAplicativo.Parametros.Porta ?? "/dev/ttyHSL1",
                        dispositivoAplicativo.Parametros.Baudrate ?? 115200,
                        true,
                        dispositivoAplicativo.Parametros.TipoAntena ?? TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso));
        }

        /// <summary>
        /// Rereads the parameters by identity through TaskObterDispositivoAplicativo, so the stop
        /// carries the stored port, rate and antenna type when they are available.
        /// </summary>
        private async Task FinalizarSetupPortaSerialVeiculo(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
           DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo = await TaskObterDispositivoAplicativo(identidadeDispositivo);

           if (dispositivoAplicativo != null)
           {
               await bus.Send(new AlterarSensorPosicaoSerial(identidadeDispositivo,
                       false,
                       dispositivoAplicativo.Parametros.Porta ?? "/dev/ttyHSL1",
                       dispositivoAplicativo.Parametros.Baudrate ?? 115200,
                       true,
                       dispositivoAplicativo.Parametros.TipoAntena ?? TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso));
           }
           else
           {
               // With no application found, the stop carries rate 0, the second flag false and
               // TipoSensorPosicao.Desligado, unlike the start defaults of 115200, true and the
               // UDP type.
               await bus.Send(new AlterarSensorPosicaoSerial(identidadeDispositivo,
                       false,
                        "/dev/ttyHSL1",
                        0,
                        false,
                        TipoSensorPosicao.Desligado));
           }
       }
        /// <summary>
        /// Precise counterpart of the serial stop by identity. It takes the same two paths and also
        /// ignores the bus result.
        /// </summary>
        private async Task FinalizarSetupPortaSerialVeiculoPreciso(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            
            DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo = await TaskObterDispositivoAplicativo(identidadeDispositivo);

            if (dispositivoAplicativo != null)
            {
                await bus.Send(new AlterarSensorPosicaoPrecisoSerial(identidadeDispositivo,
                        false,
                        dispositivoAplicativo.Parametros.Porta ?? "/dev/ttyHSL1",
                        dispositivoAplicativo.Parametros.Baudrate ?? 115200,
                        true,
                        dispositivoAplicativo.Parametros.TipoAntena ?? TipoSensorPosicao.SensoPosicaoUDPVWReduzidoPreciso));
            } else
            {
                await bus.Send(new AlterarSensorPosicaoPrecisoSerial(identidadeDispositivo,
                        false,
                        "/dev/ttyHSL1",
                        0,
                        false,
                        TipoSensorPosicao.Desligado));
            }
        }

        /// <summary>
        /// Stop sends false and serverIp. Whatever address is current at this moment is used, even
        /// if it changed after the start.
        /// </summary>
        private async Task FinalizarSetupFlightGearVeiculo(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            Solribex.Validation.Requires.NotNull(identidadeDispositivo, nameof(identidadeDispositivo));
            await bus.Send(new AlterarSensorPosicaoFligthGear(identidadeDispositivo, false, this.serverIp, true));
        }
        /// <summary>
        /// The result of the precise FlightGear stop is discarded, so no dialog appears on failure.
        /// </summary>
        private async Task FinalizarSetupFlightGearVeiculoPreciso(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            Solribex.Validation.Requires.NotNull(identidadeDispositivo, nameof(identidadeDispositivo));
            await bus.Send(new AlterarSensorPosicaoPrecisoFligthGear(identidadeDispositivo, false, this.serverIp));
        }
        /// <summary>
        /// Stops the file simulator in at most two attempts, each bounded to one second by its own
        /// token source. The timeout takes effect only if bus.Send observes the token. Only
        /// OperationCanceledException is caught; any other exception escapes to the caller.
        /// </summary>
        private async Task FinalizarSetupArquivoVeiculo(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            Solribex.Validation.Requires.NotNull(identidadeDispositivo, nameof(identidadeDispositivo));
            System.Diagnostics.Debug.WriteLine("Finalizando sensor arquivo veiculo");
            // The using declaration disposes this source when the method returns, after the retry
            // in the catch block has also finished.
            using var cts1 = new CancellationTokenSource(TimeSpan.FromSeconds(1));
            try
            {
                // First attempt, which passes 0 where the start passed 100. A non-Sucesso reply
                // shows a dialog and is not retried; only a timeout leads to the second attempt.
                var avisoSimulador = await bus.Send(new AlterarSensorPosicaoArquivo(identidadeDispositivo, 0, string.Empty), cts1.Token);
                if (avisoSimulador != AvisosComponenteSimulado.Sucesso)
                {
                    await messageDialog.ShowAsync("Erro ao finalizar Sensor Posição Arquivo", null);
                }
            }
            catch (OperationCanceledException)
            {
                System.Diagnostics.Debug.WriteLine("AlterarSensorPosicaoPrecisoArquivo timed out after 1 second");
                // A fresh source gives the retry its own full second. For example, a first attempt
                // cancelled at about 1 s and a second at about 2 s show the dialog roughly two
                // seconds after the call began.
                using var cts2 = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                try
                {
                    // Passing false in the second position selects the constructor that takes a
                    // bool there, since C# does not convert bool to int.
                    var avisoSimulador = await bus.Send(new AlterarSensorPosicaoArquivo(identidadeDispositivo, false, string.Empty), cts2.Token);
                    if (avisoSimulador != AvisosComponenteSimulado.Sucesso)
                    {
                        await messageDialog.ShowAsync("Erro ao finalizar Sensor Posição Arquivo", null);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Both attempts timed out. The user sees the same message as for a non-Sucesso
                    // reply.
                    System.Diagnostics.Debug.WriteLine("AlterarSensorPosicaoPrecisoArquivo timed out after 1 second");
                    await messageDialog.ShowAsync("Erro ao finalizar Sensor Posição Arquivo", null);
                }
            }
        }
        /// <summary>
        /// Same two-attempt pattern as the plain file stop, but each send runs inside Task.Run with
        /// the same token.
        /// </summary>
        private async Task FinalizarSetupArquivoVeiculoPreciso(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            Solribex.Validation.Requires.NotNull(identidadeDispositivo, nameof(identidadeDispositivo));

            System.Diagnostics.Debug.WriteLine("Finalizando sensor arquivo veiculo");
            using var cts1 = new CancellationTokenSource(TimeSpan.FromSeconds(1));
            try
            {
                // Task.Run with an async delegate unwraps to the inner result. If the token is
                // already cancelled before the delegate starts, the returned task is cancelled
                // without sending. Either way the wait is bounded by the same one-second source.
                var avisoSimulador = await Task.Run(() => bus.Send(new AlterarSensorPosicaoPrecisoArquivo(identidadeDispositivo, 0, string.Empty), cts1.Token),cts1.Token);
                if (avisoSimulador != AvisosComponenteSimulado.Sucesso)
                {

                    await messageDialog.ShowAsync("Erro ao finalizar Sensor Posição Arquivo", null);
                }
            }
            catch (OperationCanceledException)
            {
                System.Diagnostics.Debug.WriteLine("AlterarSensorPosicaoPrecisoArquivo timed out after 1 second");
                using var cts2 = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                try
                {
                    // The retry sends false in place of 0, selecting the bool constructor of
                    // AlterarSensorPosicaoPrecisoArquivo, under a fresh one-second token.
                    var avisoSimulador = await Task.Run(() => bus.Send(new AlterarSensorPosicaoPrecisoArquivo(identidadeDispositivo, false, string.Empty), cts2.Token), cts2.Token);

                    if (avisoSimulador != AvisosComponenteSimulado.Sucesso)
                    {
                        await messageDialog.ShowAsync("Erro ao finalizar Sensor Posição Arquivo", null);
                    }
                }
                catch (OperationCanceledException)
                {
                    // The second timeout ends the stop with the error dialog. No further attempt
                    // is made.
                    System.Diagnostics.Debug.WriteLine("AlterarSensorPosicaoPrecisoArquivo timed out after 1 second");
                    await messageDialog.ShowAsync("Erro ao finalizar Sensor Posição Arquivo", null);
                }
            }
        }

        /// <summary>
        /// The plain analog stop sends only the identity over the bus and ignores the result,
        /// whereas the start went through comunicacaoSensorAnalogico.
        /// </summary>
        private async Task FinalizarSensorAnalogico(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            await bus.Send(new AlterarSensorPosicaoAnalogico(identidadeDispositivo));
        }
        /// <summary>
        /// The precise analog stop uses its own message type. It also discards the result and shows
        /// no dialog.
        /// </summary>
        private async Task FinalizarSensorAnalogicoPreciso(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            await bus.Send(new AlterarSensorPosicaoPrecisoAnalogico(identidadeDispositivo));
        }


        /// <summary>
        /// Uses the same lookup as the serial start helpers, with the identity as both device and
        /// application identity. It returns the application when TryGetValue succeeds and null
        /// otherwise, discarding TryGetValue's second out value. Callers then choose between stored
        /// parameters and the Desligado defaults.
        /// </summary>
        private async Task<DispositivoAplicativo<ParametrosAplicativoVeiculo>?> TaskObterDispositivoAplicativo(Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo identidadeDispositivo)
        {
            var consultaDispAplicativo =
                await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(bus,
                    identidadeDispositivo: identidadeDispositivo,
                    identidadeAplicacao: identidadeDispositivo);

            if (consultaDispAplicativo.TryGetValue(out var dispositivoAplicativo, out var _))
            {
                return dispositivoAplicativo;
            }

            return null;
        }
    }
}
