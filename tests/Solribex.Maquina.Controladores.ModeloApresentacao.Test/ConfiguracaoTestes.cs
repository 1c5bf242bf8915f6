/*
 * Drives the vehicle app's configuration screens end to end through Ambiente. Each test starts the
 * app and waits for home to show a job name. It then opens a screen through the menu and polls
 * until a value from Loja has loaded. Tests change model properties, check when saving becomes
 * enabled, run the save and then read Dados to see what was written. RecusarGravacao makes later
 * device changes answer "not found", and the failure paths then check that saving stays enabled
 * and the stored values are unchanged.
 */
using System.Windows.Input;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
using Solribex.Maquina.Mensagens.ModuloControlador.DispositivosControlando;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

/// <summary>Home's configuration menu: vehicle speeds, sections, light bar, GPS antenna offset, and the installation menu.</summary>
public class ConfiguracaoTestes
{
    /// <summary>Home, then its configuration button: the configuration menu.</summary>
    private static async Task<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo> Menu(Ambiente ambiente)
    {
        // Start-up is not awaited; the next line watches the navigation stack instead.
        _ = ambiente.Resolver<AplicativoVeiculoStartup>().Iniciar(CancellationToken.None);
        // A non-null job name shows that home has loaded the session's job before its button is
        // used.
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoTelaInicialVeiculo { NomeDoTrabalho: not null });
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoTelaInicialVeiculo>().BtnConfigurar);
        return ambiente.Topo<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo>();
    }

    /// <summary>Runs a menu button; the screen it opened, once loaded.</summary>
    private static async Task<T> Abrir<T>(Ambiente ambiente, ICommand botao, Func<T, bool> carregada)
    {
        // Executar returns once the screen is on top, but its data may still be loading, hence the
        // poll on carregada.
        await ambiente.Executar(botao);
        var tela = ambiente.Topo<T>();
        await Ambiente.Esperar(() => carregada(tela));
        return tela;
    }

    /// <summary>
    /// Every AlterarDispositivoControlando answered this way reports the device as not found, so
    /// the save fails.
    /// </summary>
    private static void RecusarGravacao(Ambiente ambiente) =>
        ambiente.Bus.RegisterHandler<AlterarDispositivoControlando, AvisosDispositivoControlando>(
            (_, _) => Task.FromResult(AvisosDispositivoControlando.DispositivoControlandoNaoEncontrado));

    [Fact]
    public async Task Velocidades_CarregaHabilitaESalva()
    {
        var ambiente = new Ambiente();
        // 18 is the maximum in Loja's type 1 record, so the screen has loaded once it reads 18.
        var velocidades = await Abrir<ModeloApresentacaoConfiguracaoVeiculoVeiculo>(ambiente, (await Menu(ambiente)).BtnConfigVeiculo, t => t.VelocidadeMaxima == 18);
        // Right after loading nothing has changed, so saving is disabled.
        Assert.Equal((2f, false), (velocidades.VelocidadeMinima, velocidades.IsSaveEnabled));

        velocidades.VelocidadeMaxima = 20;
        velocidades.VelocidadeMinima = 3;
        Assert.True(velocidades.IsSaveEnabled);
        // The model's save method answers true once the change went through.
        Assert.True(await velocidades.SalvarParametros());

        // Read back from the store itself, not from the screen.
        var registro = ambiente.Dados.DispositivosControlando.Single(d => d.Tipo == 1);
        Assert.Equal((3f, 20f), (registro.VelocidadeMinima, registro.VelocidadeMaxima));
    }

    /// <summary>Minimum below maximum and not negative, whichever is set last; the maximum set last must also be positive.</summary>
    [Theory]
    [InlineData(-1f, null, false)]
    [InlineData(18f, null, false)]
    [InlineData(null, 2.5f, true)]
    [InlineData(-5f, 0f, false)]
    [InlineData(-5f, 1f, false)]
    public async Task Velocidades_RegrasDeSalvar(float? minima, float? maxima, bool habilitado)
    {
        var ambiente = new Ambiente();
        var velocidades = await Abrir<ModeloApresentacaoConfiguracaoVeiculoVeiculo>(ambiente, (await Menu(ambiente)).BtnConfigVeiculo, t => t.VelocidadeMaxima == 18);

        // Both setters always run, minimum first, and a null re-assigns the loaded value (minimum
        // 2, maximum 18). For example, with (18, null) 18 is not below 18, so saving is disabled.
        // With (null, 2.5), 2 is below 2.5, so it is enabled. With (-5, 0) the maximum is not
        // positive.
        velocidades.VelocidadeMinima = minima ?? velocidades.VelocidadeMinima;
        velocidades.VelocidadeMaxima = maxima ?? velocidades.VelocidadeMaxima;
        Assert.Equal(habilitado, velocidades.IsSaveEnabled);
    }

    [Fact]
    public async Task Secoes_CarregaEditaDeslocamentosESalva()
    {
        var ambiente = new Ambiente();
        // A width of 3 comes from Loja's Secoes, so the screen has loaded.
        var secao = await Abrir<ModeloApresentacaoConfiguracaoSecaoVeiculo>(ambiente, (await Menu(ambiente)).BtnConfigSecoes, t => t.LarguraSecao == 3);
        var popups = 0;
        // Replaced so that the confirmation popup is only counted.
        secao.ShowPopUpSalvar = new SynchronizedCommand(() => popups++);
        // The offsets come from Loja's [0, -2.5], and saving starts disabled.
        Assert.Equal((0d, -2.5d, false), (secao.Deslocamento.X.Value, secao.Deslocamento.Y.Value, secao.IsSalvarEnabled));

        // Each offset screen gets the current value and hands back the one typed.
        async Task<double> Deslocar<T>(ICommand comando, double valor) where T : ModeloApresentacaoConfiguracaoDeslocamentoImplemento
        {
            // Opens the offset screen, records the value it was given, types the new one and
            // saves. The returned value is the one shown before the edit.
            await ambiente.Executar(comando);
            var tela = ambiente.Topo<T>();
            var atual = tela.Deslocamento;
            tela.Deslocamento = valor;
            await ambiente.Executar(tela.ComandoSalvar);
            return atual;
        }
        Assert.Equal(0d, await Deslocar<ModeloApresentacaoConfiguracaoDeslocamentoHorizontalImplemento>(secao.ComandoDeslocamentoHorizontal, 1.25));
        // The section screen takes the typed value back asynchronously, hence the poll.
        await Ambiente.Esperar(() => secao.Deslocamento.X.Value == 1.25);
        Assert.Equal(-2.5d, await Deslocar<ModeloApresentacaoConfiguracaoDeslocamentoVerticalImplemento>(secao.ComandoDeslocamentoVertical, -1));
        await Ambiente.Esperar(() => secao.Deslocamento.Y.Value == -1);
        Assert.True(secao.IsSalvarEnabled);

        // The width edited here lands in the first section only; the stored list below keeps 3 for
        // the other three.
        secao.LarguraSecao = 3.5;
        await ambiente.Executar(secao.ComandoSalvar);

        var registro = ambiente.Dados.DispositivosControlando.Single(d => d.Tipo == 1);
        Assert.Equal([1.25, -1], registro.Deslocamento);
        Assert.Equal([3.5, 3, 3, 3], registro.Secoes);
        // A successful save disables saving again and shows the popup exactly once.
        Assert.Equal((false, 1), (secao.IsSalvarEnabled, popups));
    }

    [Fact]
    public async Task Secoes_LarguraZero_FalhaAoGravar_SemTipoVeiculo()
    {
        var ambiente = new Ambiente();
        var secao = await Abrir<ModeloApresentacaoConfiguracaoSecaoVeiculo>(ambiente, (await Menu(ambiente)).BtnConfigSecoes, t => t.LarguraSecao == 3);
        // A width of zero disables saving, and a positive width enables it again.
        secao.LarguraSecao = 0;
        Assert.False(secao.IsSalvarEnabled);
        secao.LarguraSecao = 2;
        Assert.True(secao.IsSalvarEnabled);

        RecusarGravacao(ambiente);
        await ambiente.Executar(secao.ComandoSalvar);
        // The refusal's name is written to Saida, through the message dialog.
        Assert.Contains(nameof(AvisosDispositivoControlando.DispositivoControlandoNaoEncontrado), ambiente.Saida.ToString());
        // After a failed save, saving stays enabled and the stored widths are unchanged.
        Assert.True(secao.IsSalvarEnabled);
        Assert.Equal([3d, 3d, 3d, 3d], ambiente.Dados.DispositivosControlando.Single(d => d.Tipo == 1).Secoes);

        Task<Void> execucao = null;
        // Opened directly with an empty type list. execucao is assigned before Abrir waits, so it
        // is not null below.
        await ambiente.Abrir<ModeloApresentacaoConfiguracaoSecaoVeiculo, IdentidadeTipoControlador[], Void>([], t => execucao = t);
        await Ambiente.Esperar(() => execucao.IsCompleted);
        // Without a type the screen's push completes and writes this message.
        Assert.Contains("O tipo de controlador veículo não informado", ambiente.Saida.ToString());
    }

    [Fact]
    public async Task BarraDeLuz_CarregaRegrasSalva_FalhaMostraErro()
    {
        var ambiente = new Ambiente();
        // 2 is Loja's realignment distance for the type 2 record.
        var barra = await Abrir<ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo>(ambiente, (await Menu(ambiente)).BtnConfigBarraDeLuz, t => t.DistanciaDeRealinhamento == 2);
        var popups = new List<string>();
        barra.ShowPopUpSalvar = new SynchronizedCommand(() => popups.Add("salvar"));
        barra.ShowPopUpErro = new SynchronizedCommand(() => popups.Add("erro"));
        Assert.Equal((0.5f, false), (barra.DistanciaEntrePontosBarraDeLuz, barra.IsSalvarEnabled));

        // Either distance at zero disables saving.
        barra.DistanciaEntrePontosBarraDeLuz = 0;
        Assert.False(barra.IsSalvarEnabled);
        barra.DistanciaEntrePontosBarraDeLuz = 0.75f;
        Assert.True(barra.IsSalvarEnabled);
        barra.DistanciaDeRealinhamento = 0;
        Assert.False(barra.IsSalvarEnabled);
        barra.DistanciaEntrePontosBarraDeLuz = 1; // the other is still zero
        Assert.False(barra.IsSalvarEnabled);
        barra.DistanciaDeRealinhamento = 3;
        Assert.True(barra.IsSalvarEnabled);

        // The values saved are the last ones set, 1 and 3.
        await ambiente.Executar(barra.ComandoSalvar);
        var registro = ambiente.Dados.DispositivosControlando.Single(d => d.Tipo == 2);
        Assert.Equal((1f, 3f), (registro.DistanciaEntrePontosBarraDeLuz, registro.DistanciaDeRealinhamento));
        Assert.False(barra.IsSalvarEnabled);

        // A change after a successful save enables saving again.
        barra.DistanciaDeRealinhamento = 4;
        RecusarGravacao(ambiente);
        await ambiente.Executar(barra.ComandoSalvar);
        Assert.True(barra.IsSalvarEnabled);
        // The order is the success popup first, then the error popup from the refused save.
        Assert.Equal(["salvar", "erro"], popups);
        // registro is the same object as in the store, so a write by the refused save would show
        // here.
        Assert.Equal(3f, registro.DistanciaDeRealinhamento);
    }

    /// <summary>GPS menu → antenna offset, for a precise sensor and a plain one; then the GPS information.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task AntenaGps_LeDeslocamentoSalvaEConfirma(bool preciso)
    {
        // The same steps and results are expected for a precise sensor and for a plain one.
        var ambiente = new Ambiente(d => d.SensoresPosicao[0].Preciso = preciso);
        var gps = await Abrir<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculoGps>(ambiente, (await Menu(ambiente)).BtnConfigGps, _ => true);
        var antena = await Abrir<ModeloApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps>(ambiente, gps.BtnDeslocamentoHorizontal, t => t.ComponenteSelecionado is not null);
        // Loja's sensor is component 5. Its 0.5 m offset reads as 50 cm, and the direction buttons
        // read 1.
        Assert.Equal((5, 50d, 1, false), (antena.ComponenteSelecionado.Identidade.Valor, antena.DeslocamentoXcmValue, antena.DeslocamentoXbuttons, antena.IsSalvarEnabled));

        antena.DeslocamentoXbuttons = -1; // the direction alone enables saving
        Assert.True(antena.IsSalvarEnabled);
        // 75 cm with direction -1 is stored as -0.75 m. The second offset value and the height
        // keep their loaded values.
        antena.DeslocamentoXcmValue = 75;
        await ambiente.Executar(antena.ComandoSalvar);

        Assert.Equal([-0.75, 0], ambiente.Dados.SensoresPosicao[0].Deslocamento);
        Assert.Equal(3.2, ambiente.Dados.SensoresPosicao[0].Altura);
        Assert.Contains("As configurações da aplicação foram salvas", ambiente.Saida.ToString());
        Assert.False(antena.IsSalvarEnabled);

        // Pops the antenna screen so that the GPS menu is on top again.
        await ambiente.Navegacao.PopAsync();
        await ambiente.Executar(gps.BtnInformacoesGps);
        ambiente.Topo<ModeloApresentacaoInformacoesGps>();
    }

    [Fact]
    public async Task AntenaGps_SemSensor_PedeParaSelecionar()
    {
        // With no position sensor there is no component to select.
        var ambiente = new Ambiente(d => d.SensoresPosicao.Clear());
        var gps = await Abrir<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculoGps>(ambiente, (await Menu(ambiente)).BtnConfigGps, _ => true);
        // The serial port comes from Loja's Aplicativo.Porta, so the screen has loaded.
        var antena = await Abrir<ModeloApresentacaoConfiguracaoVeiculoDeslocamentoAntenaGps>(ambiente, gps.BtnDeslocamentoHorizontal, t => t.PortaSerialSelecionada == "/dev/ttyUSB0");
        Assert.Null(antena.ComponenteSelecionado);

        antena.DeslocamentoXcmValue = 20;
        await ambiente.Executar(antena.ComandoSalvar);

        // The save is refused with a request to pick a sensor, and no success message follows.
        Assert.Contains("Erro: Selecione um Sensor de Posição", ambiente.Saida.ToString());
        Assert.DoesNotContain("foram salvas", ambiente.Saida.ToString());
    }

    [Fact]
    public async Task Instalacao_AbreOMenuEORelatorioDoTrabalhoEscolhido()
    {
        var ambiente = new Ambiente();
        // Opens the installation menu directly, with one vehicle controller type.
        var instalacao = await ambiente.Abrir<ModeloApresentacaoTelaSelecaoInstalacaoVeiculo, IdentidadeTipoControlador[], Void>(
            [new IdentidadeTipoControlador(FabricaIdentidadeTipoAplicacao.Veiculo, 1)]);

        await ambiente.Executar(instalacao.BtnConfigVeiculo);
        // Going back from the configuration menu returns to this same menu instance.
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoTelaSelecaoConfiguracaoVeiculo>().ComandoVoltar);
        Assert.Same(instalacao, ambiente.Navegacao.Topo);

        await ambiente.Executar(instalacao.BtnRelatorio);
        // The parameter "2" is the job id and picks Milho from Loja; the report then shows that
        // job's name.
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoGerenciamentoTrabalho>().ComandoSelecionar, "2");
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoRelatorioVeiculo { NomeDoTrabalho: "Milho" });
    }
}
