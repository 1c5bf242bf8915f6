/*
 * Tests for the reports reached from home's job data button: the alarm list and the indicators
 * report. MenuRelatorios starts the app, opens the reports menu and waits for the job name.
 * Alarmes goes on to the alarm list and waits for a full first page of five. The alarm tests check
 * newest-first order, paging limits, filtering by type, sorting by a column, and an alarm
 * published on the bus landing at the top. The indicator tests check totals over the job's work
 * sessions and the percentages derived from them.
 */
using Microsoft.Extensions.DependencyInjection;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Cadastro.DominioOperacao.Mensagens.ApontamentosAlarme;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Plataforma;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

/// <summary>Home → job data (reports menu) → alarms and indicators report.</summary>
public class RelatoriosTestes
{
    /// <summary>Starts the app and opens the reports menu from home, as the host does.</summary>
    internal static async Task<ModeloApresentacaoSelecaoRelatorios> MenuRelatorios(Ambiente ambiente)
    {
        // The startup task is discarded rather than awaited; the test polls the navigation stack
        // for home instead.
        _ = ambiente.Resolver<AplicativoVeiculoStartup>().Iniciar(CancellationToken.None);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoTelaInicialVeiculo { NomeDoTrabalho: not null });
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoTelaInicialVeiculo>().BtnDadosTrabalho);
        var menu = ambiente.Topo<ModeloApresentacaoSelecaoRelatorios>();
        // The menu loads the job's name asynchronously, so the test waits until it reads "Soja".
        await Ambiente.Esperar(() => menu.NomeDoTrabalho == "Soja");
        return menu;
    }

    private static async Task<ModeloApresentacaoListaDeAlarmesVeiculoGuia> Alarmes(Ambiente ambiente)
    {
        await ambiente.Executar((await MenuRelatorios(ambiente)).BtnAlarmes);
        var alarmes = ambiente.Topo<ModeloApresentacaoListaDeAlarmesVeiculoGuia>();
        // Five items is one full page, the page size these tests assume.
        await Ambiente.Esperar(() => alarmes.PaginacaoAlarmes.Count == 5);
        return alarmes;
    }

    /// <summary>
    /// Collects the page's times into an array so whole sequences can be compared in order.
    /// </summary>
    private static string[] Horas(ModeloApresentacaoListaDeAlarmesVeiculoGuia alarmes) => [.. alarmes.PaginacaoAlarmes.Select(a => a.Time)];

    [Fact]
    public async Task Alarmes_DoTrabalhoMaisNovosPrimeiro_EventoAoVivoNoTopo()
    {
        var ambiente = new Ambiente();

        var alarmes = await Alarmes(ambiente);

        // Job 1's 8 alarms (the summarised one included, job 2's left out), newest first, 5 a page.
        Assert.Equal((1, 2), (alarmes.CurrentPage, alarmes.TotalPages));
        Assert.Equal(["09:00:00", "08:06:00", "08:05:00", "08:04:00", "08:03:00"], Horas(alarmes));
        // "---" leads the type list and stands for no filter, as the filter test shows.
        Assert.Equal(["---", "Alarme 1", "Alarme 2", "Alarme 3", "Resumido"], alarmes.TiposDeAlarme);

        // An alarm of type "Ao vivo" at 10:30, later than any stored alarm, is published as a
        // change event on the bus.
        var alarme = new IdentidadeAlarme(IdentidadeTipoAplicacao.Veiculo, 9, "Ao vivo");
        await ambiente.Bus.Publish(new ApontamentoAlarmeAlterada<SensoresVeiculo>(
            new ApontamentoAlarme(new IdentidadeApontamentoAlarme(alarme, new DataHora(new DateTime(2024, 3, 11, 10, 30, 0))))));

        // The live alarm is newest, so it is awaited at the top of page 1, and its type joins the
        // filter list.
        await Ambiente.Esperar(() => alarmes.PaginacaoAlarmes.Count > 0 && alarmes.PaginacaoAlarmes[0].Name == "Ao vivo");
        Assert.Equal("10:30:00", alarmes.PaginacaoAlarmes[0].Time);
        Assert.Contains("Ao vivo", alarmes.TiposDeAlarme);
    }

    [Fact]
    public async Task Alarmes_PaginacaoFiltroEOrdenacao()
    {
        var ambiente = new Ambiente();
        var alarmes = await Alarmes(ambiente);

        // Paging stops at both ends.
        await ambiente.Executar(alarmes.ComandoPreviousPage);
        // Previous on the first page leaves it at page 1.
        Assert.Equal(1, alarmes.CurrentPage);
        await ambiente.Executar(alarmes.ComandoNextPage);
        await ambiente.Executar(alarmes.ComandoNextPage);
        // The second next is a no-op on the last page; page 2 holds the remaining 3 of 8.
        Assert.Equal((2, 3), (alarmes.CurrentPage, alarmes.PaginacaoAlarmes.Count));
        await ambiente.Executar(alarmes.ComandoFirstPage);
        Assert.Equal(5, alarmes.PaginacaoAlarmes.Count);
        await ambiente.Executar(alarmes.ComandoLastPage);
        // The last page holds the three oldest alarms, still newest first.
        Assert.Equal(["08:02:00", "08:01:00", "08:00:00"], Horas(alarmes));
        await ambiente.Executar(alarmes.ComandoFirstPage);

        // Filter by type (the view reloads the page on a choice); "---" shows all again.
        alarmes.TipoDeAlarmeSelecionado = "Alarme 2";
        alarmes.LoadPagedItems();
        // Only two alarms are of type "Alarme 2", which fits on a single page.
        Assert.Equal((1, 2), (alarmes.TotalPages, alarmes.PaginacaoAlarmes.Count));
        Assert.All(alarmes.PaginacaoAlarmes, a => Assert.Equal("Alarme 2", a.Name));
        alarmes.TipoDeAlarmeSelecionado = "---";
        alarmes.LoadPagedItems();
        // Clearing the filter brings back all 8 alarms, in 2 pages.
        Assert.Equal((2, 5), (alarmes.TotalPages, alarmes.PaginacaoAlarmes.Count));

        // Sort by a column; the same column again reverses it.
        alarmes.SortColumnName = "Time";
        // The first choice of Time sorts ascending, so page 1 shows the five oldest.
        Assert.Equal(["08:00:00", "08:01:00", "08:02:00", "08:03:00", "08:04:00"], Horas(alarmes));
        alarmes.SortColumnName = "Time";
        // Choosing Time again sorts descending, which matches the default newest-first order.
        Assert.Equal(["09:00:00", "08:06:00", "08:05:00", "08:04:00", "08:03:00"], Horas(alarmes));
    }

    [Fact]
    public async Task Indicadores_TotaisMaximoMediaEPorcentagens()
    {
        var ambiente = new Ambiente();
        await ambiente.Executar((await MenuRelatorios(ambiente)).BtnIndicadores);

        var relatorio = ambiente.Topo<ModeloApresentacaoRelatorioVeiculo>();
        // The wait assumes ParadoPorcentagem stays empty until the report has loaded.
        await Ambiente.Esperar(() => relatorio.ParadoPorcentagem != string.Empty);

        var i = relatorio.Indicadores;
        Assert.Equal("Soja", relatorio.NomeDoTrabalho);
        Assert.Equal((1000f, 400f, 200f, 1500f), (i.TempoTrabalhando, i.TempoParado, i.TempoTranslado, i.AreaTrabalhada));
        Assert.Equal((14f, 7f), (i.VelocidadeMaxima, i.VelocidadeMedia));
        // The total time is 1000 + 400 + 200 = 1600, giving working 1000/1600 = 62.50%, in transit
        // 200/1600 = 12.50% and stopped 400/1600 = 25.00%.
        Assert.Equal(("62.50%", "12.50%", "25.00%"), (relatorio.TrabalhadoPorcentagem, relatorio.EmTransladoPorcentagem, relatorio.ParadoPorcentagem));
    }

    [Fact]
    public async Task Indicadores_MediaSoDasSessoesQueATem_ContornoNaoSeSoma_OutroTrabalhoFora()
    {
        // Both existing sessions get a contour area of 3000. A job 1 session with only working
        // time is added, and a job 2 session with large times and speeds is added.
        var ambiente = new Ambiente(dados =>
        {
            dados.SessoesDeTrabalho[0].Indicadores["areaContorno"] = 3000;
            dados.SessoesDeTrabalho[1].Indicadores["areaContorno"] = 3000;
            dados.SessoesDeTrabalho.Add(new() { Trabalho = 1, Indicadores = new() { ["tempoTrabalhando"] = 400 } });
            dados.SessoesDeTrabalho.Add(new() { Trabalho = 2, Indicadores = new() { ["tempoParado"] = 9000, ["velocidadeMaxima"] = 40, ["velocidadeMedia"] = 30 } });
        });
        await ambiente.Executar((await MenuRelatorios(ambiente)).BtnIndicadores);

        var relatorio = ambiente.Topo<ModeloApresentacaoRelatorioVeiculo>();
        await Ambiente.Esperar(() => relatorio.ParadoPorcentagem != string.Empty);

        var i = relatorio.Indicadores;
        // Working is 1000 + 400 = 1400. Stopped stays 400 because job 2's 9000 is left out. The
        // two contour areas of 3000 give 3000, not 6000.
        Assert.Equal((1400f, 400f, 3000f), (i.TempoTrabalhando, i.TempoParado, i.AreaContorno));
        // The speeds are unchanged. The added job 1 session has no speed values, so it does not
        // pull the average down, and job 2's 40 and 30 are excluded.
        Assert.Equal((14f, 7f), (i.VelocidadeMaxima, i.VelocidadeMedia));
        // The total is 1400 + 200 + 400 = 2000, giving 70.00% working, 10.00% in transit and
        // 20.00% stopped.
        Assert.Equal(("70.00%", "10.00%", "20.00%"), (relatorio.TrabalhadoPorcentagem, relatorio.EmTransladoPorcentagem, relatorio.ParadoPorcentagem));
    }

    [Fact]
    public async Task Indicadores_SemSessoesDeTrabalho_ZeroPorcento()
    {
        var ambiente = new Ambiente(dados => dados.SessoesDeTrabalho.Clear());
        await ambiente.Executar((await MenuRelatorios(ambiente)).BtnIndicadores);

        var relatorio = ambiente.Topo<ModeloApresentacaoRelatorioVeiculo>();
        await Ambiente.Esperar(() => relatorio.ParadoPorcentagem != string.Empty);

        // With no sessions the total is zero, and every percentage shows 0.00%.
        Assert.Equal(("0.00%", "0.00%", "0.00%"), (relatorio.TrabalhadoPorcentagem, relatorio.EmTransladoPorcentagem, relatorio.ParadoPorcentagem));
    }

    /// <summary>The view learns the job's name when it arrives; a job that is not found is said, and the name stays empty.</summary>
    [Fact]
    public async Task MenuRelatorios_NomeDoTrabalhoAvisado_TrabalhoNaoEncontradoDito()
    {
        var ambiente = new Ambiente();
        // ActivatorUtilities builds the subclass, resolving its constructor parameters from the
        // environment's service provider.
        var menu = ActivatorUtilities.CreateInstance<MenuAvisando>(ambiente.Provider);

        // The menu is wrapped in a presenter and pushed with job 1 as its input; the push is not
        // awaited, and the name is polled instead.
        _ = ambiente.Navegacao.PushAsync(new PresenterBase<ModeloApresentacaoSelecaoRelatorios, IdentidadeTrabalho, Void>(menu), new IdentidadeTrabalho(1));
        await Ambiente.Esperar(() => menu.NomeDoTrabalho == "Soja");
        Assert.Contains(nameof(menu.NomeDoTrabalho), menu.Avisados);

        // Job 9 is not in the test data; the menu leaves its name empty and the not-found message
        // reaches the output.
        var outro = await ambiente.Abrir<ModeloApresentacaoSelecaoRelatorios, IdentidadeTrabalho, Void>(new IdentidadeTrabalho(9));
        Assert.Equal("", outro.NomeDoTrabalho);
        Assert.Contains("Trabalho não encontrado TrabalhoNaoEncontrado", ambiente.Saida.ToString());
    }

    /// <summary>The reports menu with the notifications a bound view would get.</summary>
    private sealed class MenuAvisando(NavigationController navegacao, Bus bus, MessageDialog dialogo,
        Factory<PresenterBase<ModeloApresentacaoListaDeAlarmesVeiculoGuia, IdentidadeTrabalho, Void>> alarmes,
        Factory<PresenterBase<ModeloApresentacaoRelatorioVeiculo, IdentidadeTrabalho, Void>> relatorio,
        Factory<PresenterBase<ModeloApresentacaoMapa, IdentidadeTrabalho, Void>> mapa)
        : ModeloApresentacaoSelecaoRelatorios(navegacao, bus, dialogo, alarmes, relatorio, mapa)
    {
        /// <summary>
        /// Holds property names in the order they were notified.
        /// </summary>
        public List<string> Avisados { get; } = [];

        public override void OnPropertyChanged(string propertyName = null)
        {
            // The name is recorded before the base class raises the event, so a notification is
            // recorded even if a handler throws.
            Avisados.Add(propertyName);
            base.OnPropertyChanged(propertyName);
        }
    }
}
