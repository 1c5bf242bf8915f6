/*
 * Tests drive the vehicle app's GPS screens and its position-sensor selection through the
 * `Ambiente` harness. Each test seeds the saved app record, opens a screen or resolves a service,
 * executes commands, then checks the simulated sensors and the text written to `Saida`. Sensors
 * start and stop asynchronously behind screen changes, so those checks poll with
 * `Ambiente.Esperar`. Calls to the selection service are checked right after the call returns,
 * with no polling. All sensor reads go through a copy taken under the lock on `ambiente.Dados`.
 */
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarGps;
using Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.GPS;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.InicializacaoDados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloSimulado.ModuloBasico;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Plataforma;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

/// <summary>
/// The platform's GPS menu, the position sensor chosen per antenna type and the old GPS configuration.
/// One class: the FlightGear test sets the process's <c>IpAddress</c> variable, so these never run side by side.
/// </summary>
public class GpsTestes
{
    /// <summary>
    /// Opens the GPS selection screen, passing the vehicle app identity and a vehicle controller
    /// type as the screen's argument, and returns its view model so tests can execute its buttons.
    /// </summary>
    private static Task<ModeloApresentacaoTelaSelecaoConfiguracaoGps> MenuGps(Ambiente ambiente) =>
        ambiente.Abrir<ModeloApresentacaoTelaSelecaoConfiguracaoGps, Tuple<IdentidadeAplicativo, IdentidadeTipoControlador>, Void>(
            Tuple.Create(FabricaIdentidadeAplicativo.Veiculo, new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1)));

    /// <summary>
    /// Copies the sensor list into a new array while holding the lock on `Dados`. Later `Single`,
    /// `Length` and pattern checks then work on a fixed snapshot, not on the live list.
    /// </summary>
    private static SensorSimuladoDados[] Simulados(Ambiente ambiente)
    {
        lock (ambiente.Dados)
        {
            return [.. ambiente.Dados.SensoresSimulados];
        }
    }

    /// <summary>Antenna information: the sensor of the saved antenna type is on while the GPS information shows, off after.</summary>
    [Theory]
    [InlineData(TipoSensorPosicao.SensoPosicaoSimuladoPreciso, ModuloSensorSimulado.Arquivo, "50")]
    [InlineData(TipoSensorPosicao.SensoPosicaoFlightGearPreciso, ModuloSensorSimulado.FlightGear, "127.0.0.1")]
    [InlineData(TipoSensorPosicao.SensoPosicaoTCPNMEAPreciso, ModuloSensorSimulado.Serial, "/dev/ttyUSB0 115200 SensoPosicaoTCPNMEAPreciso")]
    [InlineData(TipoSensorPosicao.SensoPosicaoAnalogicoPreciso, ModuloSensorSimulado.Analogico, "X 11 Y 12")]
    public async Task InformacaoAntena_LigaOSensorDoTipoDeAntenaMostraEDesliga(TipoSensorPosicao tipo, ModuloSensorSimulado modulo, string configuracao)
    {
        // The callback edits the seeded data before anything starts; here it saves the antenna
        // type of the current case.
        var ambiente = new Ambiente(d => d.Aplicativo.TipoAntena = tipo);
        var menu = await MenuGps(ambiente);

        // Opening the information screen starts the sensor. The next check confirms the screen
        // holds the same controller instance the container resolves.
        await ambiente.Executar(menu.BtnInformacaoAntena);
        Assert.Same(ambiente.Resolver<ModeloAplicacaoControladorVeiculoGuia>(),
            ambiente.Topo<ModeloApresentacaoConfiguracaoInformacoesGpsVeiculo>().ModeloAplicacaoControladorVeiculoGuia);
        // The analog sensor is set up in steps once the device reports its inputs: wait for the last (the inputs).
        await Ambiente.Esperar(() => Simulados(ambiente) is [var ligado] && (modulo != ModuloSensorSimulado.Analogico || ligado.EntradaEixoY is not null));

        // Exactly one sensor must be running. In all four cases it is the precise variant of the
        // expected module.
        var sensor = Assert.Single(Simulados(ambiente));
        Assert.Equal((modulo, true), (sensor.Modulo, sensor.Preciso));
        // Each module's configuration is turned into one string for comparison. For the serial
        // case, port, baud rate and type are joined with spaces, giving "/dev/ttyUSB0 115200
        // SensoPosicaoTCPNMEAPreciso".
        Assert.Equal(configuracao, modulo switch
        {
            ModuloSensorSimulado.Arquivo => $"{sensor.Intervalo}",
            ModuloSensorSimulado.FlightGear => sensor.Servidor,
            ModuloSensorSimulado.Serial => $"{sensor.Porta} {sensor.Baudrate} {sensor.Tipo}",
            _ => $"X {sensor.EntradaEixoX} Y {sensor.EntradaEixoY}",
        });

        // Leaving the information screen stops the sensor, which happens after the pop, hence the
        // wait. The GPS menu must then be back on top.
        await ambiente.Navegacao.PopAsync();
        await Ambiente.Esperar(() => Simulados(ambiente).Length == 0);
        Assert.Same(menu, ambiente.Navegacao.Topo);
    }

    /// <summary>A sensor goes off as it came on, the plain ones too, also with no baud rate saved.</summary>
    [Theory]
    [InlineData(TipoSensorPosicao.SensoPosicaoSimuladoPreciso, ModuloSensorSimulado.Arquivo, false)]
    [InlineData(TipoSensorPosicao.SensoPosicaoFlightGearPreciso, ModuloSensorSimulado.FlightGear, false)]
    [InlineData(TipoSensorPosicao.SensoPosicaoTCPNMEAPreciso, ModuloSensorSimulado.Serial, false)]
    [InlineData(TipoSensorPosicao.SensoPosicaoTCPNMEAPreciso, ModuloSensorSimulado.Serial, true)]
    public async Task SelecaoSensor_DesligaOQueLigou(TipoSensorPosicao tipo, ModuloSensorSimulado modulo, bool preciso)
    {
        // The tuple assignment saves the antenna type and clears the baud rate to null, covering
        // the case with no baud rate saved.
        var ambiente = new Ambiente(d => (d.Aplicativo.TipoAntena, d.Aplicativo.Baudrate) = (tipo, null));
        // A device record with identity 1 is fetched or created over the bus. The failure value
        // from `TryGetValue` is discarded.
        var selecao = ambiente.Resolver<SelecaoTipoSensorPosicao>();
        var identidade = new Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo(1);
        (await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(ambiente.Bus, identidade, identidade)).TryGetValue(out var dispositivo, out _);

        // `true` starts the sensor. The last argument chooses the precise or plain variant, and
        // the started sensor's `Preciso` flag must match it.
        await selecao.SelecionarTipoSensorPosicao(dispositivo, tipo, true, preciso);
        var sensor = Assert.Single(Simulados(ambiente));
        Assert.Equal((modulo, preciso), (sensor.Modulo, sensor.Preciso));
        // `false` stops it. The empty check runs without polling, so the sensor must be removed by
        // the time the call completes.
        await selecao.SelecionarTipoSensorPosicao(dispositivo, tipo, false, preciso);
        Assert.Empty(Simulados(ambiente));
    }

    /// <summary>The plain serial sensor started with the app's record: 9600 baud is raised to 115200 and saved; a failure is said.</summary>
    [Fact]
    public async Task SelecaoSensor_SerialDoAplicativo_Corrige9600EDizAFalha()
    {
        // A saved baud rate of 9600 is the value the selection must correct.
        var ambiente = new Ambiente(d => d.Aplicativo.Baudrate = 9600);
        var selecao = ambiente.Resolver<SelecaoTipoSensorPosicao>();
        var identidade = new Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo(1);
        (await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(ambiente.Bus, identidade, identidade)).TryGetValue(out var dispositivo, out _);

        await selecao.SelecionarTipoSensorPosicao(dispositivo, TipoSensorPosicao.SensoPosicaoTCPNMEAPreciso, true, false);
        // Both the running sensor and the stored app record must hold 115200 afterwards.
        Assert.Equal((115200u, 115200u), (Assert.Single(Simulados(ambiente)).Baudrate, ambiente.Dados.Aplicativo.Baudrate));
        await selecao.SelecionarTipoSensorPosicao(dispositivo, TipoSensorPosicao.SensoPosicaoTCPNMEAPreciso, false, false);

        // With an empty port, starting the serial sensor fails. The call still completes and the
        // failure appears only as text in `Saida`.
        dispositivo.Parametros.Porta = "";
        await selecao.SelecionarTipoSensorPosicao(dispositivo, TipoSensorPosicao.SensoPosicaoTCPNMEAPreciso, true, false);
        Assert.Contains("Erro ao iniciar Simulador de Sensor de Posicao Serial", ambiente.Saida.ToString());
    }

    /// <summary>Stopping the precise file sensor gives up on a device that does not answer, a second a try, and says so.</summary>
    [Fact]
    public async Task SelecaoSensor_ArquivoPrecisoSemResposta_DesisteEDiz()
    {
        var ambiente = new Ambiente();
        // This handler answers the precise-file change request only when cancelled. Every stop
        // attempt therefore hangs until the selection service gives up on it.
        ambiente.Bus.RegisterHandler<AlterarSensorPosicaoPrecisoArquivo, AvisosComponenteSimulado>(async (_, cancelamento) =>
        {
            await Task.Delay(Timeout.Infinite, cancelamento);
            return AvisosComponenteSimulado.Sucesso;
        });

        // This overload receives the device identity directly and only a stop flag.
        var parada = ambiente.Resolver<SelecaoTipoSensorPosicao>().SelecionarTipoSensorPosicao(
            new Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo(1), TipoSensorPosicao.SensoPosicaoSimuladoPreciso, false);

        // `WhenAny` against a 5-second delay fails the test, instead of hanging it, if the stop
        // never gives up.
        Assert.Same(parada, await Task.WhenAny(parada, Task.Delay(5000)));
        Assert.Contains("Erro ao finalizar Sensor Posição Arquivo", ambiente.Saida.ToString());
    }

    /// <summary>
    /// With the sensor type `Desligado`, the config and antenna-offset screens open and the
    /// information screen opens without a sensor. With no type saved, the information button opens
    /// nothing.
    /// </summary>
    [Fact]
    public async Task MenuGps_TelasDaPlataforma_DesligadoNaoLiga_SemTipoNaoAbre()
    {
        var ambiente = new Ambiente(d => d.Aplicativo.TipoAntena = TipoSensorPosicao.Desligado);
        var menu = await MenuGps(ambiente);

        await ambiente.Executar(menu.BtnConfigGps);
        // The returned screen is discarded; the call only serves to confirm the type of the top
        // screen.
        ambiente.Topo<ModeloApresentacaoConfiguracoesGps>();
        await ambiente.Navegacao.PopAsync();
        await ambiente.Executar(menu.BtnConfigAntena);
        ambiente.Topo<ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps>();
        await ambiente.Navegacao.PopAsync();

        await ambiente.Executar(menu.BtnInformacaoAntena);
        ambiente.Topo<ModeloApresentacaoConfiguracaoInformacoesGpsVeiculo>();
        Assert.Empty(Simulados(ambiente));
        await ambiente.Navegacao.PopAsync();
        // The saved record is changed directly between presses, and the next press reads the new
        // value.
        ambiente.Dados.Aplicativo.TipoAntena = null;
        await ambiente.Executar(menu.BtnInformacaoAntena);
        Assert.Same(menu, ambiente.Navegacao.Topo);
    }

    [Fact]
    public async Task FlightGear_UsaOEnderecoDeIpAddress()
    {
        // The variable is process-wide, which is why the class keeps its tests from running in
        // parallel. `finally` clears it even when an assertion fails.
        Environment.SetEnvironmentVariable("IpAddress", "127.0.0.2");
        try
        {
            var ambiente = new Ambiente(d => d.Aplicativo.TipoAntena = TipoSensorPosicao.SensoPosicaoFlightGearPreciso);
            await ambiente.Executar((await MenuGps(ambiente)).BtnInformacaoAntena);

            Assert.Equal("127.0.0.2", Assert.Single(Simulados(ambiente)).Servidor);
        }
        finally
        {
            Environment.SetEnvironmentVariable("IpAddress", null);
        }
    }

    /// <summary>Over the navigation screen: loads the saved port, antenna and baud rate (defaults when unset); answering "n" changes nothing; "s" with no antenna type saved reaches the save.</summary>
    [Fact]
    public async Task GpsOld_CarregaEAoNaoResponderMantem()
    {
        // The answers are taken in order by the two confirmation prompts: "n" for the first
        // command, "s" for the second.
        var ambiente = new Ambiente(d => (d.Aplicativo.TipoAntena, d.Aplicativo.Baudrate) = (null, null), respostas: "n\ns\n");
        // Startup runs in the background and is not awaited. The next waits observe its progress
        // through the navigation stack.
        _ = ambiente.Resolver<AplicativoVeiculoStartup>().Iniciar(CancellationToken.None);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoTelaInicialVeiculo { NomeDoTrabalho: not null });
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoTelaInicialVeiculo>().BtnNavegacao);
        // The old GPS screen is opened only after the guidance controller exists.
        await Ambiente.Esperar(() => ambiente.Resolver<ModeloAplicacaoControladorVeiculoGuia>().Controlador is not null);

        var gps = await ambiente.Abrir<ModeloApresentacaoConfiguracaoGpsOldVeiculo>();
        // With nothing saved, the screen shows the defaults: port "/dev/ttyUSB0", antenna
        // `MoroAc2` and 115200 baud.
        Assert.Equal(("/dev/ttyUSB0", TipoSensorPosicao.MoroAc2, 115200u), (gps.PortaSerialSelecionada, gps.TipoAntenaSelecionado, gps.BaundrateSelecionado));

        gps.TipoAntenaSelecionado = TipoSensorPosicao.SensoPosicaoFlightGearPreciso;
        gps.BaundrateSelecionado = 57600;
        await ambiente.Executar(gps.ComandoAlterarSensorPreciso);

        // After "n", the restart notice is shown and nothing changes: the record keeps its nulls,
        // no sensor starts and the screen stays on top.
        Assert.Contains("Reinicie o aplicativo", ambiente.Saida.ToString());
        Assert.Equal((null, null), (ambiente.Dados.Aplicativo.TipoAntena, ambiente.Dados.Aplicativo.Baudrate));
        Assert.Empty(Simulados(ambiente));
        Assert.Same(gps, ambiente.Navegacao.Topo);

        // Answered "s" with no antenna type saved: nothing to stop; a refused save shows its error.
        ambiente.Bus.RegisterHandler<AlterarDispositivoAplicativo<ParametrosAplicativoVeiculo>, AvisosDispositivoAplicativo>(
            (_, _) => Task.FromResult(AvisosDispositivoAplicativo.DispositivoNaoEncontrado));
        // The save handler registered just above answers `DispositivoNaoEncontrado`, so this
        // second command, answered "s", must report the save error.
        await ambiente.Executar(gps.ComandoAlterarSensorPreciso);
        Assert.Contains("Erro ao gravar informações", ambiente.Saida.ToString());
    }
}
