/*
 * Tests the job's work map, opened from the reports menu, and the 3D map panel over the navigation
 * screen. Work-map tests attach a `Mapa3DLight` as the screen's map interface, wait until the
 * layer, view and averages are filled, then check polygon colours, framing, zoom and legend
 * changes. Panel tests write shapefiles into a temp directory with NetTopologySuite. Their paths
 * are fed in order as prompt answers, and the tests check the commands that reach
 * `Dados.ComandosControlador`. Both helpers start from the harness and navigate screens in a fixed
 * order before any check.
 */
using System.Diagnostics;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Plataforma;
using Shapefile = NetTopologySuite.IO.Esri.Shapefile;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

/// <summary>The job's work map (reports menu) and the navigation's 3D map panel.</summary>
public class MapaTestes
{
    private static readonly Color Verde = new(0, 255, 0), Amarelo = new(255, 255, 0), Vermelho = new(255, 0, 0);

    /// <summary>
    /// Opens the map from the reports menu and attaches a `Mapa3DLight` to the screen.
    /// </summary>
    private static async Task<(ModeloApresentacaoMapa Tela, Mapa3DLight Mapa)> MapaTrabalho(Ambiente ambiente)
    {
        await ambiente.Executar((await RelatoriosTestes.MenuRelatorios(ambiente)).BtnMapa);
        var tela = ambiente.Topo<ModeloApresentacaoMapa>();
        var mapa = new Mapa3DLight();
        tela.Mapa3DInterface = mapa; // what the view binds
        // Loading happens after the screen opens. The wait holds until the aerial view is set, the
        // speed average is positive and the single layer has two coloured polygons.
        await Ambiente.Esperar(() => mapa.VistaAerea is not null && tela.MediaVelocidade > 0 && mapa.Layers is [{ Poligonos: [{ Cor: not null }, { Cor: not null }] }]);
        return (tela, mapa);
    }

    /// <summary>
    /// Polygon colours of the first layer, in drawing order.
    /// </summary>
    private static Color?[] Cores(Mapa3DLight mapa) => [.. mapa.Layers[0].Poligonos.Select(p => p.Cor)];

    [Fact]
    public async Task MapaTrabalho_TelemetriasColoridasMediasVistaEnquadradaZoomEVoltar()
    {
        var ambiente = new Ambiente();
        var (tela, mapa) = await MapaTrabalho(ambiente);

        Assert.NotNull(mapa.Identidade);
        // The average of the two line distances, 0.05 and 0.15 m, is 0.1, compared to 4 decimals.
        Assert.Equal(0.1, tela.MediaDistancia, 4);
        Assert.Equal(9f, tela.MediaVelocidade);
        Assert.Equal([Verde, Vermelho], Cores(mapa)); // line distances 0.05 and 0.15 m; legend 5 / 10 cm
        // The view frames the contour (≈ 204 × 144 m) and the telemetry, with a margin.
        var vista = mapa.VistaAerea;
        // The ranges accept a total margin of 15 to 25 % over the contour's size on each axis.
        Assert.InRange(vista.MaxX - vista.MinX, 204 * 1.15, 204 * 1.25);
        Assert.InRange(vista.MaxY - vista.MinY, 144 * 1.15, 144 * 1.25);
        // Every polygon point must lie strictly inside the view.
        Assert.All(mapa.Layers[0].Poligonos.SelectMany(p => p.Poligono.PolyLine2D.Points),
            p => Assert.True(p.X > vista.MinX && p.X < vista.MaxX && p.Y > vista.MinY && p.Y < vista.MaxY));

        // With the legend at 10–20 cm, the 5 cm line stays green and the 15 cm line, now between
        // the bounds, turns yellow.
        tela.ErroEntreLinhasDe = 10;
        tela.ErroEntreLinhasAte = 20;
        Assert.True(tela.IsAlterarLegendaEnabled);
        await ambiente.Executar(tela.ComandoAlterarLegenda);
        Assert.Equal([Verde, Amarelo], Cores(mapa));

        // Each zoom command moves the level by one (two in, one out gives 1). Framing the view
        // resets it to 0.
        await ambiente.Executar(tela.ComandoZoomIn);
        await ambiente.Executar(tela.ComandoZoomIn);
        await ambiente.Executar(tela.ComandoZoomOut);
        Assert.Equal(1, mapa.Zoom);
        await ambiente.Executar(tela.ComandoEnquadrarView);
        Assert.Equal(0, mapa.Zoom);

        // Going back clears the map identity and returns to the report selection.
        await ambiente.Executar(tela.ComandoVoltar);
        Assert.Null(mapa.Identidade);
        ambiente.Topo<ModeloApresentacaoSelecaoRelatorios>();
    }

    [Fact]
    public async Task MapaTrabalho_SemContorno_EnquadraAsTelemetrias()
    {
        // The first telemetry point, the origin, is the westernmost and northernmost: two bounds are 0.
        var (_, mapa) = await MapaTrabalho(new Ambiente(d => d.Trabalhos[0].Contorno = null));

        // Even with no contour, the view still encloses all telemetry points.
        var vista = mapa.VistaAerea;
        Assert.All(mapa.Layers[0].Poligonos.SelectMany(p => p.Poligono.PolyLine2D.Points),
            p => Assert.True(p.X > vista.MinX && p.X < vista.MaxX && p.Y > vista.MinY && p.Y < vista.MaxY));
    }

    [Fact]
    public async Task MapaTrabalho_ContornoLonge_EnquadradoNoReferencialDasTelemetrias()
    {
        // The contour 0.01° (≈ 1.1 km) north of the telemetry: the view reaches up to it.
        var (_, mapa) = await MapaTrabalho(new Ambiente(d => d.Trabalhos[0].Contorno = [.. d.Trabalhos[0].Contorno.Select(p => new[] { p[0] + 0.01, p[1] })]));

        // About 1.1 km of offset plus the margin gives a top bound between 1100 and 1300 in the
        // telemetry's frame.
        Assert.InRange(mapa.VistaAerea.MaxY, 1100, 1300);
    }

    [Fact]
    public async Task MapaTrabalho_LegendaComDeMaiorQueAte_DaErroEMantemCores()
    {
        var ambiente = new Ambiente();
        var (tela, mapa) = await MapaTrabalho(ambiente);
        // The redraw count before the change lets the test prove that a rejected legend draws
        // nothing.
        var redesenhos = mapa.Redesenhos;

        // A lower bound of 20 above the upper bound of 10 is refused with a message. Colours and
        // redraw count stay as they were.
        tela.ErroEntreLinhasDe = 20;
        await ambiente.Executar(tela.ComandoAlterarLegenda);

        Assert.Contains("Distância esquerda deve ser menor", ambiente.Saida.ToString());
        Assert.Equal([Verde, Vermelho], Cores(mapa));
        Assert.Equal(redesenhos, mapa.Redesenhos);

        tela.ErroEntreLinhasDe = 3; // "de" = "até" is accepted
        tela.ErroEntreLinhasAte = 3;
        await ambiente.Executar(tela.ComandoAlterarLegenda);
        // With both bounds at 3, both lines come out yellow.
        Assert.Equal([Amarelo, Amarelo], Cores(mapa));
    }

    /// <summary>Home → navigation (type 1 opens Guia 2D, which starts the controller) → the 3D map panel over it.</summary>
    private static async Task<ModeloApresentacaoNavegacaoGuiaMapa3D> Mapa3D(Ambiente ambiente)
    {
        // Startup is not awaited. Each following wait checks one step of its progress.
        _ = ambiente.Resolver<AplicativoVeiculoStartup>().Iniciar(CancellationToken.None);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoTelaInicialVeiculo { NomeDoTrabalho: not null });
        await ambiente.Executar(ambiente.Topo<ModeloApresentacaoTelaInicialVeiculo>().BtnNavegacao);
        await Ambiente.Esperar(() => ambiente.Navegacao.Topo is ModeloApresentacaoNavegacaoGuia2D);
        var tela = await ambiente.Abrir<ModeloApresentacaoNavegacaoGuiaMapa3D>();
        await Ambiente.Esperar(() => tela.ModeloAplicacaoControladorVeiculoGuia.Controlador is not null);
        return tela;
    }

    /// <summary>Writes borda.shp/.dbf (one polygon) and linhas.shp/.dbf (two lines) into a new temp dir; x = longitude.</summary>
    private static string Shapefiles()
    {
        // A new temp subdirectory keeps runs apart; each test deletes it at the end.
        var pasta = Directory.CreateTempSubdirectory("w3shp").FullName;
        var fabrica = new GeometryFactory();
        // Each feature carries one attribute, so the .dbf has a column to read.
        Feature Registro(Geometry g) => new(g, new AttributesTable { { "nome", "x" } });
        // The border ring is closed, with its first point repeated last, giving the 5 points
        // checked in the test.
        Shapefile.WriteAllFeatures(
            [Registro(fabrica.CreatePolygon([new(-47.5, -23.5), new(-47.498, -23.5), new(-47.498, -23.5013), new(-47.5, -23.5013), new(-47.5, -23.5)]))],
            Path.Combine(pasta, "borda.shp"));
        Shapefile.WriteAllFeatures(
            [Registro(fabrica.CreateLineString([new(-47.5, -23.5), new(-47.5, -23.501)])), Registro(fabrica.CreateLineString([new(-47.4995, -23.5), new(-47.4995, -23.501)]))],
            Path.Combine(pasta, "linhas.shp"));
        return pasta;
    }

    /// <summary>
    /// Each load command takes the next prompt answer. The wait holds until the screen shows the
    /// bare file name.
    /// </summary>
    private static async Task Carregar(Ambiente ambiente, ModeloApresentacaoNavegacaoGuiaMapa3D tela, string shp, string dbf)
    {
        await ambiente.Executar(tela.ComandoCarregarShp);
        await Ambiente.Esperar(() => tela.NomeShpFile == shp);
        await ambiente.Executar(tela.ComandoCarregarDbf);
        await Ambiente.Esperar(() => tela.NomeDbfFile == dbf);
    }

    [Fact]
    public async Task Mapa3D_RealinharManobrarEImportarBordaduraELinhasChegamAoControlador()
    {
        var pasta = Shapefiles();
        // The four paths are answered in this order by the four load commands.
        var ambiente = new Ambiente(respostas: string.Join('\n', new[] { "borda.shp", "borda.dbf", "linhas.shp", "linhas.dbf" }.Select(f => Path.Combine(pasta, f))));
        var tela = await Mapa3D(ambiente);

        // Each command is recorded with its direction, in the order sent.
        await ambiente.Executar(tela.ComandoRealinharEsquerda);
        await ambiente.Executar(tela.ComandoRealinharBordaduraFrente);
        await ambiente.Executar(tela.ComandoManobraDireita);
        await ambiente.Executar(tela.ComandoRealinharBordaduraRealinhar);

        await Carregar(ambiente, tela, "borda.shp", "borda.dbf");
        // The flag turns true once the .shp and .dbf names form a pair.
        Assert.True(tela.CarregarShapeImportadoBoolean);
        await ambiente.Executar(tela.ComandoCarregarBordaduraImportada);
        await Carregar(ambiente, tela, "linhas.shp", "linhas.dbf");
        await ambiente.Executar(tela.ComandoCarregarLinhasImportadas);

        var comandos = ambiente.Dados.ComandosControlador;
        Assert.Equal(
            [("RealinharLinhas", "Esquerda"), ("RealinharBordadura", "Frente"), ("Manobrar", "Direita"), ("RealinharBordadura", "Realinhar"), ("ImportarBordadura", null), ("ImportarLinhas", null)],
            comandos.Select(c => (c.Comando, c.Direcao)));
        Assert.All(comandos, c => Assert.Equal(1, c.Trabalho));
        // The border geometry arrives with each point as [latitude, longitude], swapped from the
        // shapefile's x = longitude.
        var borda = Assert.Single(comandos[4].Geometria);
        Assert.Equal([-23.5, -47.5], borda[0]); // [latitude, longitude]
        Assert.Equal(5, borda.Length);
        Assert.Equal(2, comandos[5].Geometria.Length);
        // A completed import clears both names and the flag.
        Assert.Equal(("", "", false), (tela.NomeShpFile, tela.NomeDbfFile, tela.CarregarShapeImportadoBoolean));
        Directory.Delete(pasta, true);
    }

    [Fact]
    public async Task Mapa3D_ArquivoErradoDaMensagem_ParDeNomesDiferentesNaoImporta_NomeComPontosImporta()
    {
        var pasta = Shapefiles();
        // Eight answers serve the four load calls, two each, in order.
        var ambiente = new Ambiente(respostas: string.Join('\n', new[] { "linhas.shp", "linhas.dbf", "borda.shp", "borda.dbf", "borda.shp", "linhas.dbf", "talhao.v2.SHP", "talhao.v2.DBF" }.Select(f => Path.Combine(pasta, f))));
        var tela = await Mapa3D(ambiente);

        // Importing a line file as a border is refused with a message. The message appears
        // asynchronously, hence the wait.
        await Carregar(ambiente, tela, "linhas.shp", "linhas.dbf");
        await ambiente.Executar(tela.ComandoCarregarBordaduraImportada);
        await Ambiente.Esperar(() => ambiente.Saida.ToString().Contains("O Arquivo selecionado não é um poligono"));

        await Carregar(ambiente, tela, "borda.shp", "borda.dbf");
        await ambiente.Executar(tela.ComandoCarregarLinhasImportadas);
        await Ambiente.Esperar(() => ambiente.Saida.ToString().Contains("O Arquivo selecionado não são linhas"));

        // A .shp and .dbf with different base names leave the flag false, and importing then sends
        // nothing.
        await Carregar(ambiente, tela, "borda.shp", "linhas.dbf");
        Assert.False(tela.CarregarShapeImportadoBoolean);
        await ambiente.Executar(tela.ComandoCarregarBordaduraImportada);

        // None of the refused attempts above reached the controller.
        Assert.Empty(ambiente.Dados.ComandosControlador);

        // A pair named with more dots and upper-case extensions is a pair too.
        File.Copy(Path.Combine(pasta, "borda.shp"), Path.Combine(pasta, "talhao.v2.SHP"));
        File.Copy(Path.Combine(pasta, "borda.dbf"), Path.Combine(pasta, "talhao.v2.DBF"));
        // The copies carry the names already queued as the last two answers.
        await Carregar(ambiente, tela, "talhao.v2.SHP", "talhao.v2.DBF");
        Assert.True(tela.CarregarShapeImportadoBoolean);
        await ambiente.Executar(tela.ComandoCarregarBordaduraImportada);
        Assert.Equal("ImportarBordadura", Assert.Single(ambiente.Dados.ComandosControlador).Comando);
        Directory.Delete(pasta, true);
    }

    [Fact]
    public async Task Mapa3D_MenuAbertoFechaDepoisDe5Segundos()
    {
        var ambiente = new Ambiente();
        var tela = await Mapa3D(ambiente);
        // The stopwatch measures how long the manoeuvre menu stays open on its own.
        var relogio = Stopwatch.StartNew();

        tela.ExibirManobra = true;

        Assert.True(tela.ExibirManobra);
        // The wait allows up to 10 s. The range check then requires the menu to have closed
        // between 5 and 8 s after opening.
        await Ambiente.Esperar(() => !tela.ExibirManobra, 10000);
        Assert.InRange(relogio.Elapsed.TotalSeconds, 5, 8);
    }
}
