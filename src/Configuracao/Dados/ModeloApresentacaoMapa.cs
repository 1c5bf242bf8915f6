/*
 * Backs a map screen for one work item: it registers a 3D map with the message bus, draws the
 * vehicle's continuous telemetry sections on it as coloured polygons, stores the work's fence
 * contour, and frames the camera around both. OnRunStarting runs first and stores the work
 * identity and device session. Assigning Mapa3DInterface then starts a background sequence
 * (register map, camera, contour, telemetry, framing) whose steps fill the shared fields that
 * later steps and the commands read. The identity fields stay null when a step fails, and every
 * later step checks them and skips its work. The threshold properties feed a colour legend that is
 * applied on demand.
 */
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloVeiculo.Sensores;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Legendas;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Mapa.Mensagens;
using Solribex.Mapa.Mensagens.LayersImutaveis;
using Solribex.Mapa.Mensagens.LayersImutaveis.Dados;
using Solribex.Mapa.Mensagens.LayersMutaveis.Dados;
using Solribex.Mapa.Mensagens.Mapas;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Mapa.Mensagens.Veiculos;
using Solribex.Mapa.Mensagens.Veiculos.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;
using Solribex.Threading;
using System.Linq;
using System.Windows.Input;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;

public class ModeloApresentacaoMapa : PresentationModelBase<IdentidadeTrabalho, Void>
{
    /// <summary>
    /// Built with the standard ARGB overload, so this is black with alpha 102 of 255.
    /// </summary>
    public System.Drawing.Color BorderColor { get; } = System.Drawing.Color.FromArgb(102, 0, 0, 0);
    private readonly Bus bus;
    private readonly NavigationController navigationController;
    private readonly SynchronizationContext synchronizationContext;
    private readonly MessageDialog messageDialog;
    private IdentidadeTrabalho identidadeTrabalho;
    /// <summary>
    /// Null until CadastrarMapa succeeds; every map command checks it and does nothing while it is
    /// null.
    /// </summary>
    private IdentidadeMapa identidadeMapa;
    private IMapa3DLight mapa3DInterface;
    /// <summary>
    /// Layer that holds the telemetry polygons, created only when at least one section has
    /// geometry; legend and view-distance changes are skipped while it is null.
    /// </summary>
    private IdentidadeMapaLayerImutavel identidadeMapaLayerImutavel;
    /// <summary>
    /// Stays null if the session query in OnRunStarting fails, which makes
    /// PreencherTelemetriasContinuas return early.
    /// </summary>
    private SessaoDoDispositivo sessaoDoDispositivo;

    /// <summary>
    /// Bounding box, in metres relative to origemTelemetria, of every telemetry polygon drawn. All
    /// four start at 0 and only grow, so TaskEnquadrarView treats four zeros as "no telemetry".
    /// </summary>
    private double telemetriaMaxY;
    private double telemetriaMinY;
    private double telemetriaMinX;
    private double telemetriaMaxX;
    /// <summary>
    /// Set only by DesenharContorno when the work has a fence geometry; read by TaskEnquadrarView.
    /// </summary>
    private GeoPolygon2D? contornoTrabalho;
    /// <summary>
    /// First vertex of the first non-empty section; the contour is converted against the same
    /// origin so both share one metre frame.
    /// </summary>
    private UtmZoneRelative? origemTelemetria;

    private ICommand comandoVoltar;
    private ICommand comandoAlterarLegenda;
    private ICommand comandoEnquadrarView;
    private ICommand comandoZoomIn;
    private ICommand comandoZoomOut;
    /// <summary>
    /// Averages over all sections, written on the synchronization context once drawing ends.
    /// </summary>
    private float mediaVelocidade;
    private float mediaDistancia;


    public ModeloApresentacaoMapa(Bus bus, NavigationController navigationController, SynchronizationContext synchronizationContext, MessageDialog messageDialog)
    {
        this.bus = bus;
        this.navigationController = navigationController;
        this.synchronizationContext = synchronizationContext;
        this.messageDialog = messageDialog;

        // Each button runs its task through SynchronizedCommand with the Asynchronously behaviour,
        // which is kept while the task executes.
        ComandoVoltar = new SynchronizedCommand(TaskBtnVoltar, SynchronizationBehavior.Asynchronously, respectSynchronizationBehaviourWhileExecuting:true);
        ComandoAlterarLegenda = new SynchronizedCommand(TaskAlterarLegenda, SynchronizationBehavior.Asynchronously, respectSynchronizationBehaviourWhileExecuting:true);
        ComandoEnquadrarView = new SynchronizedCommand(TaskEnquadrarView, SynchronizationBehavior.Asynchronously, respectSynchronizationBehaviourWhileExecuting:true);
        ComandoZoomIn = new SynchronizedCommand(TaskZoomIn, SynchronizationBehavior.Asynchronously, respectSynchronizationBehaviourWhileExecuting:true);
        ComandoZoomOut = new SynchronizedCommand(TaskZoomOut, SynchronizationBehavior.Asynchronously, respectSynchronizationBehaviourWhileExecuting:true);
    }


    /// <summary>
    /// Like the other command and value properties, the setter raises PropertyChanged only when the
    /// value really changes.
    /// </summary>
    public ICommand ComandoVoltar
    {
        get => comandoVoltar;
        set
        {
            if (Equals(comandoVoltar, value)) return;
            comandoVoltar = value;
            OnPropertyChanged(nameof(ComandoVoltar));
        }
    }

    public ICommand ComandoAlterarLegenda
    {
        get => comandoAlterarLegenda;
        set
        {
            if (Equals(comandoAlterarLegenda, value)) return;
            comandoAlterarLegenda = value;
            OnPropertyChanged(nameof(ComandoAlterarLegenda));
        }
    }

    public ICommand ComandoEnquadrarView
    {
        get => comandoEnquadrarView;
        set
        {
            if (Equals(comandoEnquadrarView, value)) return;
            comandoEnquadrarView = value;
            OnPropertyChanged(nameof(ComandoEnquadrarView));
        }
    }

    public ICommand ComandoZoomIn
    {
        get => comandoZoomIn;
        set
        {
            if (Equals(comandoZoomIn, value)) return;
            comandoZoomIn = value;
            OnPropertyChanged(nameof(ComandoZoomIn));
        }
    }

    public ICommand ComandoZoomOut
    {
        get => comandoZoomOut;
        set
        {
            if (Equals(comandoZoomOut, value)) return;
            comandoZoomOut = value;
            OnPropertyChanged(nameof(ComandoZoomOut));
        }
    }

    public float MediaVelocidade
    {
        get => mediaVelocidade;
        set
        {
            if (mediaVelocidade == value) return;
            mediaVelocidade = value;
            OnPropertyChanged(nameof(MediaVelocidade));
        }
    }

    public float MediaDistancia
    {
        get => mediaDistancia;
        set
        {
            if (mediaDistancia == value) return;
            mediaDistancia = value;
            OnPropertyChanged(nameof(MediaDistancia));
        }
    }



    public IMapa3DLight Mapa3DInterface
    {
        get => mapa3DInterface;
        // The map is set up when the view hands over a non-null interface; nothing here handles a
        // second assignment beyond running the sequence again.
        set
        {
            if (Equals(mapa3DInterface, value)) return;
            mapa3DInterface = value;
            OnPropertyChanged(nameof(Mapa3DInterface));

            if (mapa3DInterface != null)
                Task.Run(async () =>
                {
                    if (await CadastrarMapa().WithSync())
                    {
                        if (identidadeMapa != null) await bus.Send(new AlterarVisibilidadeGrid(identidadeMapa, false, false)).NoSync();
                        await ConfigurarCamara().NoSync();
                        await DesenharContorno().NoSync();
                        await PreencherTelemetriasContinuas().NoSync();
                        await TaskEnquadrarView().NoSync();
                    }
                });
        }
    }

    /// <summary>
    /// Default thresholds for the legend, on the same 0–100 scale that TaskAlterarLegenda divides
    /// by 100.
    /// </summary>
    private float erroEntreLinhasDe = 5;
    private float erroEntreLinhasAte = 10;

    public float ErroEntreLinhasDe
    {
        get => erroEntreLinhasDe;
        set
        {
            if (erroEntreLinhasDe == value) return;
            erroEntreLinhasDe = value;
            // Editing a threshold enables the legend button; the new colours apply only when the
            // command runs.
            OnErroEntreLinhasDeChanged();
            OnPropertyChanged(nameof(ErroEntreLinhasDe));
        }
    }

    public float ErroEntreLinhasAte
    {
        get => erroEntreLinhasAte;
        set
        {
            if (erroEntreLinhasAte == value) return;
            erroEntreLinhasAte = value;
            OnErroEntreLinhasAteChanged();
            OnPropertyChanged(nameof(ErroEntreLinhasAte));
        }
    }

    /// <summary>
    /// False after OnRunStarting; set true by either threshold setter.
    /// </summary>
    private bool isAlterarLegendaEnabled;

    public bool IsAlterarLegendaEnabled
    {
        get => isAlterarLegendaEnabled;
        set
        {
            if (isAlterarLegendaEnabled == value) return;
            isAlterarLegendaEnabled = value;
            OnPropertyChanged(nameof(IsAlterarLegendaEnabled));
        }
    }

    /// <summary>
    /// Runs before the map exists. A failed session query only shows a dialog, so the screen still
    /// opens, but no telemetry will be loaded.
    /// </summary>
    protected override async Task OnRunStarting(IdentidadeTrabalho input)
    {
        identidadeTrabalho = input;

        var consulta = await bus.Send(new ObterSessaoDoDispositivo()).WithSync();

        if (!consulta.TryGetValue(out sessaoDoDispositivo, out _))
            await messageDialog.ShowAsync("Não foi possível obter a sessão do dispositivo.", "Erro").WithSync();

        IsAlterarLegendaEnabled = false;
    }

    /// <summary>
    /// Only stores the contour for framing; nothing is sent to the map here. A failed query shows
    /// its warnings, and a work item with no fence leaves contornoTrabalho unchanged.
    /// </summary>
    private async Task DesenharContorno()
    {
        var consulta = await bus.Send(new ObterTrabalho(identidadeTrabalho)).NoSync();
        if (consulta.TryGetValue(out var tarefa, out var avisos))
        {
            if (tarefa.GeometriaContornoCercaParaTrabalho.HasValue)
            {
                contornoTrabalho = tarefa.GeometriaContornoCercaParaTrabalho.Value;
          }
        }
        else
        {
            await messageDialog.ShowAsync("Não foi possível desenhar a linha de contorno. " + avisos).NoSync();
        }
    }

    /// <summary>
    /// Returns whether identidadeMapa was obtained, which decides whether Mapa3DInterface runs the
    /// rest of its setup.
    /// </summary>
    private async Task<bool> CadastrarMapa()
    {
        identidadeMapa = await bus.Send(new CadastrarMapa(Mapa3DInterface)).NoSync();

        if (identidadeMapa == null)
        {
            // The bus call above did not resume on the UI context, so it switches back before
            // showing the dialog.
            await ContextSwitcher.SwitchTo(synchronizationContext);
            await messageDialog.ShowAsync("Não foi possível cadastrar o mapa.", "Erro").NoSync();
        }
        return identidadeMapa != null;
    }

    /// <summary>
    /// Turns perspective off and selects the vehicle whose map identity uses byte.MaxValue; skipped
    /// without a map.
    /// </summary>
    private async Task ConfigurarCamara()
    {
        if (identidadeMapa == null)
        {
            return;
        }
        await bus.Send(new LigarPerspectiva(identidadeMapa, false)).NoSync();      
        await bus.Send(new SelecionarVeiculo(new IdentidadeMapaVeiculo(identidadeMapa, byte.MaxValue))).NoSync(); 
    }

    /// <summary>
    /// Needs both the map and the device session. It requests all items (offset 0, count
    /// int.MaxValue) and goes on only when the query returns a value and the warning is
    /// OperacaoRealizadaComSucesso.
    /// </summary>
    private async Task PreencherTelemetriasContinuas()
    {
        if (identidadeMapa == null)
            return;
        if (sessaoDoDispositivo == null)
            return;
        var consulta = await bus.Send(new ObterTodasTelemetriasContinuaGeometriaPorTrabalhoPorAplicacao(sessaoDoDispositivo.Identidade.IdentidadeDispositivo,
            new IdentidadeTrabalhoPorAplicacao(identidadeTrabalho, IdentidadeTipoAplicacao.Veiculo), 0, int.MaxValue,false,false)).NoSync();

        TelemetriaContinuaGeometria[] telemetriaContinua;
        if (consulta.TryGetValue(out var resultado, out var avisoTelemetriaContinua) && avisoTelemetriaContinua == AvisosTelemetriaContinua.OperacaoRealizadaComSucesso)
        {
            // Null items are dropped before any section is read.
            telemetriaContinua = resultado.Itens.Where(x => x != null).ToArray();

            var firstSection = telemetriaContinua.SelectMany(t => t.Secoes).FirstOrDefault(s => s.Geometria.Length > 0);
            // With no section that has geometry, neither the layer nor the origin is created and
            // the bounds stay at zero.
            if (firstSection == null)
                return;
            identidadeMapaLayerImutavel = await bus.Send(new CadastrarLayerImutavel(identidadeMapa, LayerType.PointLine3DLight)).NoSync();
            if (identidadeMapaLayerImutavel == null)
                return;
            var geoPolygonFirstPoint = firstSection.Geometria.First();
            var utmFirstPoint = new UtmZoneRelative(geoPolygonFirstPoint);
            origemTelemetria = utmFirstPoint;
            int contSecoes = 0;
            float totalDistancia = 0f;
            float totalVelocidade = 0f;
            // Each section is converted to metres relative to the first point. It widens the
            // shared bounds, becomes one polygon coloured by its line-distance value, and adds to
            // the running totals.
            foreach (var value in telemetriaContinua)
            {
                foreach (var s in value.Secoes)
                {
                    contSecoes ++;

                    var valorSensor = s.ColecaoValorSensor.ListaSensores.FirstOrDefault(x => x.IdentidadeSensor == FabricaIdentidadeSensorVeiculo.DistanciaLinha);
                    // A section without this sensor counts as 0, both in the polygon value and in
                    // the average.
                    var distSensorLinha = valorSensor != null ? valorSensor.Valor : 0f;

                    var valorSensorVelocidade = s.ColecaoValorSensor.ListaSensores.FirstOrDefault(x => x.IdentidadeSensor == FabricaIdentidadeSensorVeiculo.Velocidade);
                    var velocidade = valorSensorVelocidade != null ? valorSensorVelocidade.Valor : 0f;
                    var polygonPoints = s.Geometria.ToUtm(utmFirstPoint).ToMetrePolygon();

                    var minY = polygonPoints.PolyLine2D.Points.Min(p => p.Y);
                    var maxY = polygonPoints.PolyLine2D.Points.Max(p => p.Y);
                    var minX = polygonPoints.PolyLine2D.Points.Min(p => p.X);
                    var maxX = polygonPoints.PolyLine2D.Points.Max(p => p.X);

                    // Because the bounds start at 0, the first point (0,0 in this frame) is always
                    // inside the box.
                    telemetriaMaxY = maxY > telemetriaMaxY ? maxY : telemetriaMaxY;
                    telemetriaMinY = minY < telemetriaMinY ? minY : telemetriaMinY;
                    telemetriaMinX = minX < telemetriaMinX ? minX : telemetriaMinX;
                    telemetriaMaxX = maxX > telemetriaMaxX ? maxX : telemetriaMaxX;

                    await bus.Send(new CadastrarPoligonoImutavel(identidadeMapaLayerImutavel, polygonPoints, distSensorLinha)).NoSync();

                    totalDistancia = totalDistancia + distSensorLinha;
                    totalVelocidade = totalVelocidade + velocidade;
                }
            }
            // The legend is applied only after every polygon is on the layer, using the current
            // thresholds.
            await TaskAlterarLegenda().NoSync();

            if(contSecoes > 0)
            {
                // Posted to the synchronization context because the setters raise PropertyChanged.
                // For example, three sections with distances 2, 4 and 0 give MediaDistancia = 6 /
                // 3 = 2.
                synchronizationContext.Post(_ =>
                {
                    MediaDistancia = totalDistancia / contSecoes;
                    MediaVelocidade = totalVelocidade / contSecoes;
                }, null);
            }
        }
    }

    /// <summary>
    /// Refuses the legend when the left threshold exceeds the right one. Otherwise it builds three
    /// stops: 0, De/100 and Ate/100, so the defaults 5 and 10 give stops at 0.05 and 0.10, with
    /// Colors.Green passed as the first argument.
    /// </summary>
    private async Task TaskAlterarLegenda()
    {
        if (ErroEntreLinhasDe > ErroEntreLinhasAte)
        {
            await messageDialog.ShowAsync("Distância esquerda deve ser menor que a distãncia a direita", "Erro").WithSync();  
            return;
        }

            var legenda = new LegendaCustomColorCustomValuesStrategy(
            Colors.Green,
            new[]
            {
            (0.0f, new Color(255,0,255,0)),
            (ErroEntreLinhasDe/100.0f, new Color(255, 255, 255, 0)),
            (ErroEntreLinhasAte/100.0f, new Color(255, 255, 0, 0)),
            });

        await AlterarLegenda(legenda).WithSync();
    }

    /// <summary>
    /// No-op until the telemetry layer exists; the map is redrawn so the new colours show.
    /// </summary>
    private async Task AlterarLegenda(LegendWithPaint legenda)
    {
        if (identidadeMapaLayerImutavel == null) return;
        await bus.Send(new AlterarLegendaImutavel(identidadeMapaLayerImutavel, legenda)).NoSync();
        await bus.Send(new RedesenharMapa(identidadeMapa)).NoSync();
    }

    /// <summary>
    /// The map must be unregistered before leaving. On failure the page stays open with a dialog,
    /// and with no map at all the command does nothing, including not navigating back.
    /// </summary>
    private async Task TaskBtnVoltar()
    {
        if (identidadeMapa == null) return;
        var avisos = await bus.Send(new DescadastrarMapa(identidadeMapa)).WithSync();
        if (avisos != AvisosMapa.OperacaoRealizadaComSucesso)
        {
            await messageDialog.ShowAsync("Não foi possível descadastrar o mapa. " + avisos, "Erro").WithSync();
            return;
        }
        await navigationController.PopAsync(this).WithSync();
    }

    private async Task TaskEnquadrarView()
    {
        if (identidadeMapa == null) return;

        // Nothing to frame when there is no contour and the telemetry bounds are still all zero.
        if (!contornoTrabalho.HasValue && (telemetriaMinX == 0 && telemetriaMaxX == 0 && telemetriaMinY == 0 && telemetriaMaxY == 0)) return;
        double padding = 0.2;

        double minYPath;
        double maxYPath;
        double minXPath;
        double maxXPath;

        if (contornoTrabalho.HasValue)
        {
            var contorno = contornoTrabalho.Value;
            // Uses the telemetry origin when one exists so both boxes align; otherwise the
            // contour's first vertex becomes the origin.
            var utmContorno = origemTelemetria ?? new UtmZoneRelative(contorno[0]);
            var contornoMetros = contorno.ToUtm(utmContorno).ToMetrePolygon();

            // The final box is the union of the contour box and the telemetry box.
            minXPath = Math.Min(contornoMetros.PolyLine2D.Points.Min(x => x.X), telemetriaMinX);
            maxXPath = Math.Max(contornoMetros.PolyLine2D.Points.Max(x => x.X), telemetriaMaxX);
            minYPath = Math.Min(contornoMetros.PolyLine2D.Points.Min(y => y.Y), telemetriaMinY);
            maxYPath = Math.Max(contornoMetros.PolyLine2D.Points.Max(y => y.Y), telemetriaMaxY);
        }
        else
        {
            minXPath = telemetriaMinX;
            maxXPath = telemetriaMaxX;
            minYPath = telemetriaMinY;
            maxYPath = telemetriaMaxY;
        }

        // Padding 0.2 grows each axis by 20% in total, half on each side. For example, X from 0 to
        // 100 gives larguraPath 20 and a view from -10 to 110.
        var alturaPath = (maxYPath - minYPath) * padding;
        var larguraPath = (maxXPath - minXPath) * padding;

        minXPath -= larguraPath / 2;
        maxXPath += larguraPath / 2;
        minYPath -= alturaPath / 2;
        maxYPath += alturaPath / 2;
        await bus.Send(new LigarVistaAerea(identidadeMapa,(float)minXPath, (float)minYPath, (float)maxXPath, (float)maxYPath)).WithSync();

        // The view distance of the layer is set to the larger padding amount, in the same metres.
        if (identidadeMapaLayerImutavel != null)
            await bus.Send(new AlterarDistanciaDeVizualizacaoLayerImutavel(identidadeMapaLayerImutavel, MathF.Max((float)alturaPath, (float)larguraPath))).NoSync();
    }

    private async Task TaskZoomIn()
    {
        if (identidadeMapa == null) return;
        // true asks the map to zoom in, false in TaskZoomOut to zoom out; each change is followed
        // by a redraw.
        await bus.Send(new AlterarZoom(identidadeMapa, true)).NoSync();
        await bus.Send(new RedesenharMapa(identidadeMapa)).NoSync();
    }

    private async Task TaskZoomOut()
    {
        if (identidadeMapa == null) return;
        await bus.Send(new AlterarZoom(identidadeMapa, false)).NoSync();
        await bus.Send(new RedesenharMapa(identidadeMapa)).NoSync();
    }

    /// <summary>
    /// Both threshold hooks only enable the legend button; they do not reapply the legend.
    /// </summary>
    private void OnErroEntreLinhasDeChanged()
    {
        IsAlterarLegendaEnabled = true;
    }   
    
    private void OnErroEntreLinhasAteChanged()
    {
        IsAlterarLegendaEnabled = true;
    }
}
