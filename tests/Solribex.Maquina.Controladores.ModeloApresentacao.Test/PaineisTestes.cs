/*
 * Tests for the panels that open over the Guia 2D navigation screen once the guide controller has
 * started. Navegar drives the app from startup to that screen and returns the controller. Each
 * test then opens panels with ambiente.Abrir, checks what they read from the controller or the
 * stored data, and pops them to get back to navigation. Other cases cover a declined restart
 * prompt on the language panel, and a failing serial number query that shows up in the panel's
 * opening task. They also cover the right bar's curve-ending check by distance from point A.
 */
using System.Reflection;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.GPS;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.MeuAplicativo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.TelaMenus;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Plataforma;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

/// <summary>The panels a view opens over the navigation screen, where the controller is started.</summary>
public class PaineisTestes
{
    /// <summary>Home, then its navigation button: the Guia 2D navigation screen with the controller started.</summary>
    private static async Task<ModeloAplicacaoControladorVeiculoGuia> Navegar(Ambiente ambiente)
    {
        // Startup is not awaited; its task runs on while the test polls the navigation stack
        // instead.
        _ = ambiente.Resolver<AplicativoVeiculoStartup>().Iniciar(CancellationToken.None);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoTelaInicialVeiculo { NomeDoTrabalho: not null });
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoTelaInicialVeiculo>().BtnNavegacao);
        var controlador = ambiente.Resolver<ModeloAplicacaoControladorVeiculoGuia>();
        // Waiting for SessaoDoDispositivo as well ensures panels opened afterwards find a started
        // controller.
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoNavegacaoGuia2D && controlador.SessaoDoDispositivo is not null);
        return controlador;
    }

    [Fact]
    public async Task Idioma_MostraOSalvo_RespostaNaoMantem()
    {
        // respostas feeds the dialog answers: "n" declines the restart question asked on save.
        var ambiente = new Ambiente(d => d.Aplicativo.Idioma = "EnglishUnitedStates", respostas: "n\n");
        await Navegar(ambiente);
        var idioma = await ambiente.Abrir<ModeloApresentacaoConfiguracaoIdiomaAplicacaoGuia>();
        // Before InicializarValores the panel shows its default; the saved EnglishUnitedStates
        // only appears after loading, as "Ingles".
        Assert.Equal("Portuguese (Brazil)", idioma.IdiomaSelecionado);

        await idioma.InicializarValores();
        Assert.Equal("Ingles", idioma.IdiomaSelecionado);

        // Picks a different language from the list so that saving has something to change.
        idioma.IdiomaSelecionado = idioma.ListaIdiomas[1];
        await ambiente.Executar(idioma.ComandoSalvar);

        Assert.Contains("Reinicie o aplicativo", ambiente.Saida.ToString());
        // Answering no to the restart keeps the shown language and the stored setting as they
        // were, and the panel stays on top.
        Assert.Equal("Ingles", idioma.IdiomaSelecionado);
        Assert.Equal("EnglishUnitedStates", ambiente.Dados.Aplicativo.Idioma);
        Assert.Same(idioma, ambiente.Navegacao.Topo);
    }

    [Fact]
    public async Task Paineis_LeemOControladorIniciado()
    {
        var ambiente = new Ambiente();
        var controlador = await Navegar(ambiente);

        var sistema = await ambiente.Abrir<ModeloApresentacaoConfiguracaoInformacaoSistema>();
        // The serial number arrives from the device query asynchronously, so the test waits for
        // it.
        await Ambiente.Esperar(() => sistema.NumeroSerieDispositivo == "SRX-1");
        await ambiente.Navegacao.PopAsync();

        Assert.Same(controlador, (await ambiente.Abrir<ModeloApresentacaoConfiguracaoInformacaoAplicacao>()).ModeloAplicacaoControladorVeiculoGuia);
        await ambiente.Navegacao.PopAsync();
        var indicadores = await ambiente.Abrir<ModeloApresentacaoConfiguracaoIndicadores>();
        // The three indicator times are the ones the controller read from the test data.
        Assert.Equal((300f, 60f, 30f), (indicadores.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTrabalhando.Value,
            indicadores.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoParado.Value, indicadores.ModeloAplicacaoControladorVeiculoGuia.Indicadores.TempoTranslado.Value));
        await ambiente.Navegacao.PopAsync();
        var mapa = await ambiente.Abrir<ModeloApresentacaoConfiguracaoDadosMapaTrabalho>();
        Assert.Equal("Soja", mapa.ModeloAplicacaoControladorVeiculoGuia.TrabalhoSelecionado.Nome);
        Assert.NotEmpty(mapa.MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao);
        await ambiente.Navegacao.PopAsync();
        Assert.NotNull((await ambiente.Abrir<ModeloApresentacaoConfiguracaoInformacoesGpsVeiculo>()).ModeloAplicacaoControladorVeiculoGuia.Controlador);
        await ambiente.Navegacao.PopAsync();

        var relatorio = await ambiente.Abrir<ModeloApresentacaoConfiguracaoRelatorio>();
        // The report panel recalculates on an indicator change only once the second of the day has
        // moved past its last update, so the test lets over a second pass first.
        await Task.Delay(1100);
        controlador.Indicadores.TempoParado = 70;
        // With working 300, in transit 30 and stopped 70, the total is 400, giving 300/400 =
        // 75.00%, 30/400 = 7.50% and 70/400 = 17.50%.
        Assert.Equal(("75.00%", "7.50%", "17.50%"), (relatorio.TrabalhadoPorcentagem, relatorio.EnTransladoPorcentagem, relatorio.ParadoPorcentagem));
        (controlador.Indicadores.TempoTrabalhando, controlador.Indicadores.TempoTranslado) = (0, 0);
        await Task.Delay(1100);
        controlador.Indicadores.TempoParado = 0; // no time at all
        // All three times are zero here; the panel shows 0.00% for each rather than dividing by a
        // zero total.
        Assert.Equal(("0.00%", "0.00%", "0.00%"), (relatorio.TrabalhadoPorcentagem, relatorio.EnTransladoPorcentagem, relatorio.ParadoPorcentagem));
        // Past midnight the second of the day is below the last update's: the panel goes on updating.
        typeof(ModeloApresentacaoConfiguracaoRelatorio).GetField("timeIndicador", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(relatorio, (int)DateTime.Now.TimeOfDay.TotalSeconds + 1);
        controlador.Indicadores.TempoParado = 10;
        // Only stopped time is nonzero, 10 of 10, so stopped is 100.00%.
        Assert.Equal("100.00%", relatorio.ParadoPorcentagem);
        await ambiente.Navegacao.PopAsync();

        // With the default controller data the right bar allows ending the curve.
        Assert.True((await ambiente.Abrir<ModeloApresentacaoBarraDireitaGuia2D>()).CheckTerminarCurva());
        await ambiente.Navegacao.PopAsync();
        Assert.IsType<ModeloApresentacaoDadosNavegacaoGuia>(await ambiente.Abrir<ModeloApresentacaoDadosNavegacaoGuia>());
        await ambiente.Navegacao.PopAsync();

        // The back buttons of these panels return to the navigation screen, which is awaited
        // before the next panel opens.
        await ambiente.Executar((await ambiente.Abrir<ModeloApresentacaoConfiguracaoGuia>()).BtnVoltar);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoNavegacaoGuia2D);
        await ambiente.Executar((await ambiente.Abrir<ModeloApresentacaoVeiculoTest>()).ComandoVoltar);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoNavegacaoGuia2D);
    }

    /// <summary>System information: a failing serial number query is not hidden behind an empty number.</summary>
    [Fact]
    public async Task InformacaoSistema_FalhaDoNumeroDeSerieNaoFicaEscondida()
    {
        var ambiente = new Ambiente();
        // The serial number query now throws instead of answering.
        ambiente.Bus.RegisterHandler<ObterNumeroSerieDoDispositivo, Result<NumeroSerieDoDispositivo, AvisosDispositivo>>((_, _) => throw new IOException("sem resposta"));
        Task abertura = null;

        // Abrir hands the panel's opening task to the callback, so the test can inspect how that
        // task ended.
        await ambiente.Abrir<ModeloApresentacaoConfiguracaoInformacaoSistema, Void, Void>(Void.Value, t => abertura = t);

        // The opening task faults with the IOException as its base exception instead of completing
        // with an empty serial number.
        Assert.True(abertura.IsFaulted);
        Assert.IsType<IOException>(abertura.Exception.GetBaseException());
    }

    [Theory]
    [InlineData(0.00005, false)]
    [InlineData(0.00012, true)]
    [InlineData(null, false)]
    public async Task BarraDireita2D_TerminarCurvaPassadosDezMetrosDoPontoA(double? distanciaGraus, bool esperado)
    {
        // Point A is at -23.5, -47.5 and the position lies the given degrees of latitude south of
        // it. A degree of latitude is about 111 km, so 0.00005 is about 5.6 m (false) and 0.00012
        // about 13.3 m (true). A null controller gives false.
        var ambiente = new Ambiente(d => d.Controlador = distanciaGraus is { } graus
            ? new ControladorJson { PontoA = [-23.5, -47.5], Posicao = [-23.5 - graus, -47.5] }
            : null);
        await Navegar(ambiente);

        var barra = await ambiente.Abrir<ModeloApresentacaoBarraDireitaGuia2D>();

        Assert.Equal(esperado, barra.CheckTerminarCurva());
    }
}
