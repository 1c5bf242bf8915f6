/*
 * Tests that the home screen's navigation button opens the screens for the configured controller
 * type. Each test runs against a fresh Ambiente built from test data. It starts the app through
 * TelaInicialTestes and presses buttons with ambiente.Executar. It then polls with
 * Ambiente.Esperar, because screens and the controller load asynchronously and reading them
 * earlier would race. The guide tests check that the vehicle screen sits just under the navigation
 * screen. They also check that leaving finishes the controller, logs a finish command for the job
 * and returns to the controller options screen.
 */
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloNenhum;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloPilotoGuia;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

/// <summary>Home's navigation button: the configured controller type's screens.</summary>
public class NavegacaoTestes
{
    [Fact]
    public async Task Guia2D_IniciaControlador_Alarmes_SairFinaliza()
    {
        var ambiente = new Ambiente();
        var inicio = await TelaInicialTestes.Iniciar(ambiente);
        var controlador = ambiente.Resolver<ModeloAplicacaoControladorVeiculoGuia>();

        await ambiente.Executar(inicio.BtnNavegacao);
        // The navigation screen can reach the top before the controller is started, so the wait
        // also needs controlador.Controlador to be set before the job and devices are read.
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoNavegacaoGuia2D && controlador.Controlador is not null);

        var navegacao = ambiente.Topo<ModeloApresentacaoNavegacaoGuia2D>();
        Assert.Equal("Soja", controlador.TrabalhoSelecionado.Nome);
        // Pilha[^2] is the entry just below the top, so the vehicle screen was pushed first and
        // the navigation screen over it.
        var veiculo = Assert.IsType<ModeloApresentacaoVeiculoGuia2D>(ambiente.Navegacao.Pilha[^2]);
        // Exactly one device is working for the application while the controller runs; the same
        // collection is expected to be empty once the exit command has finished the controller.
        var dispositivo = Assert.Single(veiculo.MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao);
        Assert.NotNull(dispositivo.ColecaoTelemetriaContinua.Legenda);
        Assert.False(dispositivo.ColecaoApontamentoAlarme.Visivel);

        await ambiente.Executar(navegacao.ComandoTelaAlarmes);
        var alarmes = ambiente.Topo<ModeloApresentacaoListaDeAlarmesVeiculoGuia>();
        // The alarm list fills asynchronously, so the dates are checked only once at least one
        // item is on the page.
        await Ambiente.Esperar(() => alarmes.PaginacaoAlarmes.Count > 0);
        Assert.All(alarmes.PaginacaoAlarmes, alarme => Assert.Equal("11/03/2024", alarme.Date));
        // Popping the alarm list brings the navigation screen back on top, so its exit command can
        // be run next.
        await ambiente.Navegacao.PopAsync();

        await ambiente.Executar(navegacao.ComandoSair);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoOpcoesControladorVeiculo);
        Assert.Null(controlador.Controlador);
        // The finish is recorded in the data's command log against job 1, the job the session had
        // selected.
        Assert.Contains(ambiente.Dados.ComandosControlador, c => c.Comando == "FinalizarControlador" && c.Trabalho == 1);
        Assert.Empty(veiculo.MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao);
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoOpcoesControladorVeiculo>().BtnVoltar);
        // Back from the options screen returns the very same home instance, so home stayed beneath
        // the other screens in the stack.
        Assert.Same(inicio, ambiente.Navegacao.Topo);
    }

    [Fact]
    public async Task SemTrabalho_OEscolhidoVaiParaASessaoEONavegador()
    {
        // With no job in the session, the navigation button first opens job management; the
        // selection command takes the job id "2" as its parameter.
        var ambiente = new Ambiente(d => d.Sessao.Trabalho = null);
        var inicio = await TelaInicialTestes.Iniciar(ambiente);
        var controlador = ambiente.Resolver<ModeloAplicacaoControladorVeiculoGuia>();

        await ambiente.Executar(inicio.BtnNavegacao);
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoGerenciamentoTrabalho>().ComandoSelecionar, "2");
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoNavegacaoGuia2D && controlador.TrabalhoSelecionado is not null);

        // The chosen job is written back to the session, and home's job name follows the
        // controller's selected job.
        Assert.Equal(2, ambiente.Dados.Sessao.Trabalho);
        Assert.Equal(("Milho", "Milho"), (controlador.TrabalhoSelecionado.Nome, inicio.NomeDoTrabalho));
    }

    [Fact]
    public async Task Guia3D_TrabalhoTotalEhTrabalhandoMaisParado()
    {
        // ConfiguracaoPadrao 2 selects the Guia 3D screens instead of the 2D ones.
        var ambiente = new Ambiente(d => d.Aplicativo.ConfiguracaoPadrao = 2);
        var inicio = await TelaInicialTestes.Iniciar(ambiente);

        await ambiente.Executar(inicio.BtnNavegacao);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoNavegacaoGuia3D);

        var navegacao = ambiente.Topo<ModeloApresentacaoNavegacaoGuia3D>();
        // The expected total of 360 comes from the default test data.
        Assert.Equal(360f, navegacao.TrabalhoTotal);
        Assert.IsType<ModeloApresentacaoVeiculoGuia3D>(ambiente.Navegacao.Pilha[^2]);
        await ambiente.Executar(navegacao.ComandoSair);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoOpcoesControladorVeiculo);
    }

    /// <summary>Types 0 and 3 (home asks for a type; back, then navigation): their screen starts its controller and monitor.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task NenhumEPiloto_AbremSuaTela_IniciamEFinalizamOControlador(bool piloto)
    {
        // piloto chooses type 3, otherwise type 0.
        var ambiente = new Ambiente(d => d.Aplicativo.ConfiguracaoPadrao = (ushort)(piloto ? 3 : 0));
        // For these types home first asks for a type; that screen's back command leads to the
        // usual home, which is awaited until its job name arrives.
        await ambiente.Executar((await TelaInicialTestes.IniciarSemTipo(ambiente)).ComandoVoltar);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoTelaInicialVeiculo { NomeDoTrabalho: not null });

        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoTelaInicialVeiculo>().BtnNavegacao);
        // Each type puts a different screen on top, each exposing its own application model;
        // typing both as ModeloAplicacaoControladorVeiculo lets the rest of the test run the same
        // for either.
        ModeloAplicacaoControladorVeiculo controlador = piloto
            ? ambiente.Topo<ModeloApresentacaoVeiculoPiloto>().ModeloAplicacaoVeiculoPiloto
            : ambiente.Topo<ModeloApresentacaoVeiculoNenhum>().ModeloAplicacaoVeiculoNenhum;
        // The cast requires both screens to be a ModeloApresentacaoConfiguracaoVeiculo.
        var tela = (ModeloApresentacaoConfiguracaoVeiculo)ambiente.Navegacao.Topo;

        // Here the controller and the device monitor start from the screen's initialize command,
        // and the assertions follow it without a wait.
        await ambiente.Executar(tela.ComandoInicializar);
        Assert.Equal("Soja", controlador.TrabalhoSelecionado?.Nome);
        // These types show point telemetry, where the guide test checks continuous telemetry.
        Assert.NotNull(Assert.Single(tela.MonitorDispositivos.MonitorDispositivosTrabalhandoPorAplicacao.DispositivosTrabalhandoPorAplicacao).ColecaoTelemetriaPontual.Legenda);

        // FuncaoVoltar is called directly rather than through a command; it finishes the
        // controller and leaves the options screen on top.
        await tela.FuncaoVoltar();
        Assert.IsType<ModeloApresentacaoOpcoesControladorVeiculo>(ambiente.Navegacao.Topo);
        Assert.Null(controlador.Controlador);
    }
}
