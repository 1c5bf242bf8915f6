/*
 * Tests the vehicle app's home screen, the controller type choice, the loading screen and leaving
 * the app, using an Ambiente that resolves services and exposes a navigation stack, a message bus,
 * stored data and an output log. Two helpers start the app, one for the normal path and one for
 * when no controller type is stored. Tests then run screen commands through the environment and
 * check the stack, the stored data and the logged text. Some tests replace a bus handler so that a
 * request fails.
 */
using System.Globalization;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Assets;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.TelaMenus;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Operadores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

/// <summary>The home screen, the controller type choice, the loading screen and leaving the app.</summary>
public class TelaInicialTestes
{
    /// <summary>Starts the app as the host does and returns home once it has loaded.</summary>
    internal static async Task<ModeloApresentacaoTelaInicialVeiculo> Iniciar(Ambiente ambiente, Action<Task> aplicativo = null)
    {
        // The startup task is not awaited because it runs until the app ends. Callers who need it
        // receive it through the optional action, so they can later check that it completed.
        var tarefa = ambiente.Resolver<AplicativoVeiculoStartup>().Iniciar(CancellationToken.None);
        aplicativo?.Invoke(tarefa);
        // Home being on top is not enough. A non-null job name marks the end of its loading, and
        // even the no-job case sets a placeholder name rather than null.
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoTelaInicialVeiculo { NomeDoTrabalho: not null });
        return ambiente.Topo<ModeloApresentacaoTelaInicialVeiculo>();
    }

    /// <summary>Starts the app when home knows no controller type; returns the type choice once home's push and then the
    /// choice's have each been reported (a push is reported after the screen's start has run).</summary>
    internal static async Task<ModeloApresentacaoConfiguracaoAplicativoVeiculo> IniciarSemTipo(Ambiente ambiente)
    {
        var navegacoes = 0;
        // The counter is changed with Interlocked and read with Volatile because the event handler
        // and the wait may run on different threads.
        ambiente.Navegacao.Navegou += (_, _) => Interlocked.Increment(ref navegacoes);
        _ = ambiente.Resolver<AplicativoVeiculoStartup>().Iniciar(CancellationToken.None);
        // Two pushes are expected: home first, then the type choice that home opens. Waiting only
        // for the choice's type to reach the top could return before its start has run.
        await Ambiente.Esperar(() => Volatile.Read(ref navegacoes) >= 2);
        return ambiente.Topo<ModeloApresentacaoConfiguracaoAplicativoVeiculo>();
    }

    [Fact]
    public async Task Inicio_MostraOperadorVeiculoTrabalhoETipo()
    {
        var inicio = await Iniciar(new Ambiente());
        Assert.Equal(("Carlos", "Trator", "Soja", "Guia 2D", "SRX-1"), (inicio.NomeOperador, inicio.NomeVeiculo, inicio.NomeDoTrabalho, inicio.NomeDoAplicativo, inicio.NumeroSerieDispositivo));
    }

    [Fact]
    public async Task SemTipoDeControlador_EscolheGuia3D_ReinicioMostraGuia3D()
    {
        // Type 0 is neither 1 nor 2, so home falls to its default branch and opens the type
        // choice.
        var ambiente = new Ambiente(d => d.Aplicativo.ConfiguracaoPadrao = 0);
        var configuracao = await IniciarSemTipo(ambiente);
        configuracao.TipoSelecionado = "Guia 3D";
        await ambiente.Executar(configuracao.ComandoSalvar);

        // Choosing "Guia 3D" stores the value 2.
        Assert.Equal(2, ambiente.Dados.Aplicativo.ConfiguracaoPadrao);
        // The result is discarded; the call only checks that home is on top again after saving.
        ambiente.Topo<ModeloApresentacaoTelaInicialVeiculo>();
        // A fresh environment sharing the saved app data stands for a restart, so the shown name
        // must come from the stored 2.
        var reinicio = new Ambiente(d => d.Aplicativo = ambiente.Dados.Aplicativo);
        Assert.Equal("Guia 3D", (await Iniciar(reinicio)).NomeDoAplicativo);
    }

    [Fact]
    public async Task SelecionarTrabalho_OutroTrabalho_MudaONome()
    {
        var ambiente = new Ambiente();
        var inicio = await Iniciar(ambiente);

        await ambiente.Executar(inicio.ComandoSelecionarTrabalho);
        // The parameter "2" picks a different job. The expected name Milho comes from the
        // environment's data.
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoGerenciamentoTrabalho>().ComandoSelecionar, "2");

        // The name arrives after the job manager closes, so it is awaited. The same-instance check
        // shows that home was returned to rather than rebuilt.
        await Ambiente.Esperar(() => inicio.NomeDoTrabalho == "Milho");
        Assert.Same(inicio, ambiente.Navegacao.Topo);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task GerenciarOuVoltar_EncerraOAplicativo(bool gerenciar)
    {
        var ambiente = new Ambiente();
        Task aplicativo = null;
        var inicio = await Iniciar(ambiente, t => aplicativo = t);

        // Both buttons must end the app: the startup task completes and the stack is left empty.
        await ambiente.Executar(gerenciar ? inicio.BtnGerenciar : inicio.BtnVoltar);

        await Ambiente.Esperar(() => aplicativo.IsCompleted);
        Assert.Empty(ambiente.Navegacao.Pilha);
    }

    /// <summary>Device language → culture → home over the loading screen, which pops when home ends; no session: no culture.</summary>
    [Theory]
    [InlineData("PortuguesBrasil", "pt-BR")]
    [InlineData("EspanholArgentina", "es-AR")]
    [InlineData("InglesEstadosUnidos", "en-US")]
    [InlineData("ItalianoItalia", "it-IT")]
    [InlineData("MalaioMalasia", "ms")]
    [InlineData("IndonesioIndonesia", "id-ID")]
    [InlineData(null, null)]
    public async Task TelaDeCarregamento_CulturaDoIdiomaDoDispositivo_AbreInicioESaiComEle(string linguagem, string cultura)
    {
        var ambiente = new Ambiente(d =>
        {
            d.Dispositivo.Linguagem = linguagem;
            // A null language also removes the session, so that case expects no culture to be
            // applied at all.
            d.Sessao = linguagem is null ? null : d.Sessao;
        });
        var carregamento = ambiente.Resolver<Factory<PresenterBase<ModeloApresentacaoVeiculoLoadingScreen, Void, Void>>>().Create();
        CultureInfo aplicada = null;
        // Captures the culture the loading screen chooses, so its Name can be compared. For
        // example, "MalaioMalasia" yields "ms", with no region part.
        carregamento.Model.SetCultureInfo = c => aplicada = c;

        var tarefa = ambiente.Navegacao.PushAsync(carregamento);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoTelaInicialVeiculo { NomeDoTrabalho: not null });

        Assert.Equal(cultura, aplicada?.Name);
        // Index 0 is the bottom of the stack, so the loading screen stays under home.
        Assert.Same(carregamento.Model, ambiente.Navegacao.Pilha[0]);
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoTelaInicialVeiculo>().BtnVoltar);
        // Leaving home also ends the loading screen's push task and pops it.
        await Ambiente.Esperar(() => tarefa.IsCompleted);
        Assert.Empty(ambiente.Navegacao.Pilha);
    }

    /// <summary>When home cannot start, the loading screen ends with that failure rather than staying on top.</summary>
    [Fact]
    public async Task TelaDeCarregamento_InicioFalha_TerminaComAFalha()
    {
        var ambiente = new Ambiente();
        // The operator query throws, so home cannot start.
        ambiente.Bus.RegisterHandler<ObterOperador, Result<Operador, AvisosOperador>>((_, _) => throw new IOException("sem resposta"));

        var tarefa = ambiente.Navegacao.PushAsync(ambiente.Resolver<Factory<PresenterBase<ModeloApresentacaoVeiculoLoadingScreen, Void, Void>>>().Create());
        await Ambiente.Esperar(() => tarefa.IsCompleted);

        // GetBaseException unwraps the AggregateException that Task.Exception holds.
        Assert.IsType<IOException>(tarefa.Exception?.GetBaseException());
        Assert.Empty(ambiente.Navegacao.Pilha);
    }

    /// <summary>Navigation saves the job into the session; when the session refuses it, that is said and nothing opens.</summary>
    [Fact]
    public async Task Navegacao_SessaoRecusaOTrabalho_DizENaoAbre()
    {
        var ambiente = new Ambiente();
        var inicio = await Iniciar(ambiente);
        // The handler is replaced after start, so only the session change made by navigation
        // fails.
        ambiente.Bus.RegisterHandler<AlterarComandoSessaoDoDispositivo, AvisosSessaoDoDispositivo>((_, _) => Task.FromResult(AvisosSessaoDoDispositivo.FalhaNaConexao));

        await ambiente.Executar(inicio.BtnNavegacao);

        Assert.Same(inicio, ambiente.Navegacao.Topo);
        // The logged message ends with the warning's enum name.
        Assert.Contains("Erro alterando sessão de dispositivo FalhaNaConexao", ambiente.Saida.ToString());
    }

    /// <summary>Types 1 and 2 name the app and enable it; any other type (the default branch) asks for one and leaves
    /// home with no controller types, so configuring does nothing.</summary>
    [Theory]
    [InlineData(0, "Selecione Tipo de Controlador", false)]
    [InlineData(1, "Guia 2D", true)]
    [InlineData(2, "Guia 3D", true)]
    [InlineData(3, "Selecione Tipo de Controlador", false)]
    public async Task Inicio_NomeEHabilitadoPorTipoDeControlador(ushort tipo, string nome, bool habilitado)
    {
        var ambiente = new Ambiente(d => d.Aplicativo.ConfiguracaoPadrao = tipo);
        // Types 1 and 2 settle on home. Others leave the type choice on top, so the helper that
        // counts two pushes is used.
        var topo = habilitado ? (object)await Iniciar(ambiente) : await IniciarSemTipo(ambiente);

        // Home stays at index 0, under the choice when there is one.
        var inicio = Assert.IsType<ModeloApresentacaoTelaInicialVeiculo>(ambiente.Navegacao.Pilha[0]);
        Assert.Equal((nome, habilitado), (inicio.NomeDoAplicativo, inicio.IsAplicativoEnabled));
        if (topo is ModeloApresentacaoConfiguracaoAplicativoVeiculo configuracao)
        {
            // After leaving the choice, configuring from home opens nothing and keeps the stored
            // type. For example, 3 stays 3.
            await ambiente.Executar(configuracao.ComandoVoltar);
            await ambiente.Executar(inicio.BtnConfigurar);
            Assert.Same(inicio, ambiente.Navegacao.Topo);
            Assert.Equal(tipo, ambiente.Dados.Aplicativo.ConfiguracaoPadrao);
        }
    }

    [Fact]
    public async Task ConfiguracaoAplicativo_MostraOSalvo_SemEscolhaOuComErroNaoGrava()
    {
        var ambiente = new Ambiente(d => d.Aplicativo.ConfiguracaoPadrao = 2);
        // The screen opened directly shows the stored 2 as "Guia 3D".
        var configuracao = await ambiente.Abrir<ModeloApresentacaoConfiguracaoAplicativoVeiculo>();
        Assert.Equal("Guia 3D", configuracao.TipoSelecionado);

        // With no choice, saving neither writes nor closes the screen.
        configuracao.TipoSelecionado = null;
        await ambiente.Executar(configuracao.ComandoSalvar);
        Assert.Same(configuracao, ambiente.Navegacao.Topo);

        configuracao.TipoSelecionado = "Guia 2D";
        // With device id 9, writing fails in this environment, so the error text is logged and the
        // screen stays.
        ambiente.Dados.Dispositivo.Id = 9;
        await ambiente.Executar(configuracao.ComandoSalvar);
        Assert.Contains(LanguageResourcesVeiculo4.ErroGravarInformacoes, ambiente.Saida.ToString());
        Assert.Same(configuracao, ambiente.Navegacao.Topo);

        // Going back pops the only screen and leaves the stored type at 2.
        await ambiente.Executar(configuracao.ComandoVoltar);
        Assert.Empty(ambiente.Navegacao.Pilha);
        Assert.Equal(2, ambiente.Dados.Aplicativo.ConfiguracaoPadrao);
    }

    /// <summary>No session: nothing to show or navigate. No job: leaving the job manager picks none and opens nothing.</summary>
    [Fact]
    public async Task Inicio_SemSessaoOuSemTrabalho()
    {
        // With no session, the operator and app names are null and the job shows the placeholder.
        // Navigation then opens nothing.
        var semSessao = new Ambiente(d => d.Sessao = null);
        var inicio = await Iniciar(semSessao);
        Assert.Equal((null, null, StringsVeiculo.SemTrabalho), (inicio.NomeOperador, inicio.NomeDoAplicativo, inicio.NomeDoTrabalho));
        await semSessao.Executar(inicio.BtnNavegacao);
        Assert.Same(inicio, semSessao.Navegacao.Topo);

        var semTrabalho = new Ambiente(d => d.Sessao.Trabalho = null);
        inicio = await Iniciar(semTrabalho);
        Assert.Equal(StringsVeiculo.SemTrabalho, inicio.NomeDoTrabalho);
        // Both commands open the job manager when no job is set. Popping it without choosing
        // returns home with the job still unset.
        foreach (var comando in new[] { inicio.BtnNavegacao, inicio.ComandoSelecionarTrabalho })
        {
            await semTrabalho.Executar(comando);
            semTrabalho.Topo<ModeloApresentacaoGerenciamentoTrabalho>();
            await semTrabalho.Navegacao.PopAsync();
            // The return to home is awaited because it can be seen after the pop has completed.
            await Ambiente.Esperar(() => semTrabalho.Navegacao.Topo == inicio);
        }
        Assert.Equal(StringsVeiculo.SemTrabalho, inicio.NomeDoTrabalho);
        Assert.Null(semTrabalho.Dados.Sessao.Trabalho);
    }
}
