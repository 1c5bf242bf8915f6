/*
 * Tests for ServicoInformacaoDispositivo, which looks up device information over the bus, and
 * ComunicacaoSensorAnalogico, which connects the analog position sensor and configures its inputs.
 * The device tests seed client and device records, or replace bus handlers, to observe the
 * password sent, the company type, failed lookups and reuse of the result. One device test also
 * reads on a thread whose SynchronizationContext drops everything posted to it. The sensor tests
 * go through the GPS screen or drive the communication object directly. They then check the
 * simulated sensor and analog input records left in the test data.
 */
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.GPS;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.InicializacaoDados;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Clientes.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Plataforma;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

/// <summary>The device information service and the analog position sensor's communication.</summary>
public class ServicosTestes
{
    [Fact]
    public void InformacoesDispositivo_TipoEmpresaDoCliente()
    {
        var ambiente = new Ambiente(d =>
        {
            // The device points at client 2, which is added with company type PrestadorDeServico.
            d.Dispositivo.Cliente = 2;
            d.Clientes.Add(new ClienteJson { Id = 2, Nome = "Agro", TipoEmpresa = "PrestadorDeServico" });
        });

        var informacoes = ambiente.Resolver<ServicoInformacaoDispositivo>().InformacoeDispositivo;

        Assert.Equal((new IdentidadeDispositivo(1), TipoEmpresa.PrestadorDeServico), (informacoes.Identidade, informacoes.TipoEmpresa));
        // A second resolve gives back the same information object, so the result is kept after a
        // successful lookup.
        Assert.Same(informacoes, ambiente.Resolver<ServicoInformacaoDispositivo>().InformacoeDispositivo);
    }

    [Fact]
    public void InformacoesDispositivo_SenhaDaConfiguracao()
    {
        // The service is expected to send this environment variable as the lookup password;
        // finally clears it so later tests do not see it.
        Environment.SetEnvironmentVariable("SenhaDispositivo", "segredo");
        try
        {
            var ambiente = new Ambiente();
            string senha = null;
            // The handler captures the password and answers that the device was not found, which
            // leaves Identidade null.
            ambiente.Bus.RegisterHandler<ObterInformacoesDispositivoPorNumeroSerie, Result<InformacoesDispositivo, AvisosDispositivo>>((m, _) =>
            {
                senha = m.Senha;
                return Task.FromResult<Result<InformacoesDispositivo, AvisosDispositivo>>(AvisosDispositivo.DispositivoNaoEncontrado);
            });

            Assert.Null(ambiente.Resolver<ServicoInformacaoDispositivo>().InformacoeDispositivo.Identidade);
            Assert.Equal("segredo", senha);
        }
        finally
        {
            Environment.SetEnvironmentVariable("SenhaDispositivo", null);
        }
    }

    [Theory]
    [InlineData(null, true, TipoEmpresa.Produtor)]
    [InlineData(9, false, TipoEmpresa.NaoInformado)]
    [InlineData(-1, false, TipoEmpresa.NaoInformado)]
    public void InformacoesDispositivo_SemClienteUsaOPrimeiro_FalhaDaVazia(int? cliente, bool encontrado, TipoEmpresa esperado)
    {
        // A null client falls back to the first client (Produtor), and client 9 does not exist
        // (NaoInformado). -1 is the test's marker for removing the device record altogether.
        var ambiente = new Ambiente(d =>
        {
            d.Dispositivo.Cliente = cliente;
            if (cliente == -1)
            {
                d.Dispositivo = null;
            }
        });

        var informacoes = ambiente.Resolver<ServicoInformacaoDispositivo>().InformacoeDispositivo;

        Assert.Equal((encontrado, esperado), (informacoes.Identidade is not null, informacoes.TipoEmpresa));
    }

    /// <summary>A failed lookup is asked again at the next read, and a read on a screen's thread (whose queue waits while
    /// the read blocks it) ends.</summary>
    [Fact]
    public void InformacoesDispositivo_FalhaNaoFicaGuardada_LidaNaThreadDaTela()
    {
        var ambiente = new Ambiente();
        // A second bus with a Backend over the same data serves the real answer once the failure
        // has been spent.
        var dispositivo = new Bus();
        _ = new Backend(dispositivo, ambiente.Dados);
        var falhas = 1;
        ambiente.Bus.RegisterHandler<ObterNumeroSerieDoDispositivo, Result<NumeroSerieDoDispositivo, AvisosDispositivo>>(async (mensagem, cancelamento) =>
        {
            await Task.Delay(10);
            // falhas-- compares before decrementing: the first call sees 1 and throws, and later
            // calls see 0 and forward to the second bus.
            return falhas-- > 0 ? throw new IOException("sem resposta") : await dispositivo.Send(mensagem, cancelamento);
        });
        var servico = ambiente.Resolver<ServicoInformacaoDispositivo>();

        // The first read surfaces the failure wrapped in an AggregateException; the next read asks
        // again rather than repeating it.
        Assert.Throws<AggregateException>(() => servico.InformacoeDispositivo);
        // LongRunning gives the read its own thread, where the context is set to one that drops
        // posts. A read that needed to resume on that context would never end, and the 5-second
        // wait catches that.
        var leitura = Task.Factory.StartNew(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new TelaBloqueada());
            return servico.InformacoeDispositivo;
        }, TaskCreationOptions.LongRunning);

        Assert.True(leitura.Wait(TimeSpan.FromSeconds(5)), "blocked");
        Assert.Equal(new IdentidadeDispositivo(1), leitura.Result.Identidade);
    }

    /// <summary>A screen's thread, blocked: what is posted to it waits.</summary>
    private sealed class TelaBloqueada : SynchronizationContext
    {
        /// <summary>
        /// Discards the callback, so any continuation posted here never runs.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
        }
    }

    [Fact]
    public async Task SensorAnalogico_LigadoPelaInformacaoDaAntena()
    {
        // The antenna type in the data is the precise analog position sensor.
        var ambiente = new Ambiente(d => d.Aplicativo.TipoAntena = TipoSensorPosicao.SensoPosicaoAnalogicoPreciso);
        var gps = await ambiente.Abrir<ModeloApresentacaoTelaSelecaoConfiguracaoGps, Tuple<IdentidadeAplicativo, IdentidadeTipoControlador>, Solribex.Void>(
            Tuple.Create(FabricaIdentidadeAplicativo.Veiculo, new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1)));

        // Opening the antenna information turns the sensor on; the wait lasts until the simulated
        // sensor gets its X input.
        await ambiente.Executar(gps.BtnInformacaoAntena);
        ambiente.Topo<ModeloApresentacaoConfiguracaoInformacoesGpsVeiculo>();
        await Ambiente.Esperar(() => ambiente.Dados.SensoresSimulados.Any(s => s.EntradaEixoX is not null));

        var sensor = Assert.Single(ambiente.Dados.SensoresSimulados);
        // Inputs 11 and 12 are bound to the X and Y axes of a precise analog sensor.
        Assert.Equal((ModuloSensorSimulado.Analogico, true, 11, 12), (sensor.Modulo, sensor.Preciso, sensor.EntradaEixoX, sensor.EntradaEixoY));
        Assert.Equal([-23.0, -47.0], sensor.Posicao);

        await ambiente.Navegacao.PopAsync();
        // Popping the information screen removes the simulated sensor again.
        await Ambiente.Esperar(() => ambiente.Dados.SensoresSimulados.Count == 0);
    }

    [Fact]
    public async Task SensorAnalogico_EixosXYZ_ConfiguracaoDasEntradas()
    {
        var ambiente = new Ambiente();
        // The using disposes the communication object when the test ends.
        using var comunicacao = ambiente.Resolver<ComunicacaoSensorAnalogico>();
        var iniciado = new TaskCompletionSource();
        // TrySetResult lets the event fire more than once without throwing.
        comunicacao.SensorAnalogicoInitialized += (_, _) => iniciado.TrySetResult();

        await comunicacao.LigarSensorPosicaoAnalogicoPorCompleto(new IdentidadeDispositivo(1), true);
        await iniciado.Task.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.Equal("/dev/ttyHSL0", comunicacao.PortaSelecionada);
        Assert.Equal([11, 12, 13], comunicacao.SensoresAnalogicos.Select(s => s.Valor));
        Assert.Equal((11, 12, 13), (comunicacao.EntradaAnalogicaEixoX.Identidade.Valor, comunicacao.EntradaAnalogicaEixoY.Identidade.Valor, comunicacao.EntradaAnalogicaEixoZ.Identidade.Valor));
        Assert.True(comunicacao.PosicaoConectado);
        Assert.Equal(5, comunicacao.SensorPosicaoPrecisoAnalogico.Identidade.Valor);

        await comunicacao.TaskConfiguracaoEntradaAnalogica();

        // The first two inputs are configured and the third is not.
        Assert.Equal([true, true, false], ambiente.Dados.EntradasAnalogicas.Select(e => e.Configuracao is not null));
        Assert.Equal(comunicacao.ConfiguracaoEntradaAnalogicaPadrao, ambiente.Dados.EntradasAnalogicas[0].Configuracao);
        // Empty output means no error message was shown.
        Assert.Equal("", ambiente.Saida.ToString());
    }

    [Fact]
    public async Task SensorAnalogico_PortaVazia_MostraErroESemEntradasNaoDefineEixos()
    {
        // Removing the third analog input leaves two in the data.
        var ambiente = new Ambiente(d => d.EntradasAnalogicas.RemoveAt(2));
        using var comunicacao = ambiente.Resolver<ComunicacaoSensorAnalogico>();

        // The selected port is still empty here, so connecting fails and the FalhaNaConexao error
        // is shown.
        await comunicacao.ConectarPortaSerial();
        Assert.Contains("FalhaNaConexao", ambiente.Saida.ToString());

        comunicacao.PortaSelecionada = "/dev/ttyUSB0";
        await comunicacao.ConectarPortaSerial();
        await comunicacao.BuscarAnalogicas();

        Assert.Equal(2, comunicacao.SensoresAnalogicos.Count);
        // With only two inputs found, where the earlier test had three, no X axis input is set.
        Assert.Null(comunicacao.EntradaAnalogicaEixoX.Identidade);
    }
}
