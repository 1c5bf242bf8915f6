// Stand-in for the Solribex platform: replaces the 3D map control the views show. It draws nothing: it keeps
// what the renderer was told (layers, polygons with their legend colour, view box, zoom) so the host can print it.
using Solribex.Mapa.Mensagens;
using Solribex.Mapa.Mensagens.LayersImutaveis.Dados;
using Solribex.Mapa.Mensagens.LayersMutaveis.Dados;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace Solribex.Plataforma;

public sealed class Mapa3DLight : IMapa3DLight
{
    private readonly List<LayerMapa> layers = [];

    /// <summary>The identity the renderer gave it; null while not registered.</summary>
    public IdentidadeMapa Identidade { get; private set; }

    public bool GradeVisivel { get; private set; } = true;

    public bool EixosVisiveis { get; private set; } = true;

    public bool Perspectiva { get; private set; } = true;

    public byte? VeiculoSelecionado { get; private set; }

    /// <summary>The box (metres) of the top view; null while there is none.</summary>
    public VistaAerea VistaAerea { get; private set; }

    /// <summary>Zoom steps from the framed view: positive closer, negative farther.</summary>
    public int Zoom { get; private set; }

    public int Redesenhos { get; private set; }

    public LayerMapa[] Layers
    {
        get
        {
            lock (layers)
            {
                return [.. layers];
            }
        }
    }

    internal void Registrar(IdentidadeMapa identidade)
    {
        lock (layers)
        {
            Identidade = identidade;
            layers.Clear();
            (GradeVisivel, EixosVisiveis, Perspectiva, VeiculoSelecionado, VistaAerea, Zoom, Redesenhos) = (true, true, true, null, null, 0, 0);
        }
    }

    internal void Descadastrar()
    {
        lock (layers)
        {
            Identidade = null;
            layers.Clear();
        }
    }

    internal void AlterarVisibilidadeGrid(bool grade, bool eixos) => (GradeVisivel, EixosVisiveis) = (grade, eixos);

    internal void LigarPerspectiva(bool ligar) => Perspectiva = ligar;

    internal void SelecionarVeiculo(byte veiculo) => VeiculoSelecionado = veiculo;

    internal void LigarVistaAerea(VistaAerea vista) => (VistaAerea, Zoom) = (vista, 0);

    internal void AlterarZoom(bool aproximar) => Zoom += aproximar ? 1 : -1;

    internal void Redesenhar() => Redesenhos++;

    internal IdentidadeMapaLayerImutavel CadastrarLayer(LayerType tipo)
    {
        lock (layers)
        {
            var layer = new LayerMapa(new IdentidadeMapaLayerImutavel(Identidade, layers.Count + 1), tipo);
            layers.Add(layer);
            return layer.Identidade;
        }
    }

    internal LayerMapa Layer(IdentidadeMapaLayerImutavel identidade)
    {
        lock (layers)
        {
            return layers.FirstOrDefault(l => l.Identidade == identidade);
        }
    }
}

/// <summary>The box a top view frames, in metres.</summary>
public sealed record VistaAerea(float MinX, float MinY, float MaxX, float MaxY);

public sealed class LayerMapa(IdentidadeMapaLayerImutavel identidade, LayerType tipo)
{
    private readonly List<PoligonoMapa> poligonos = [];

    public IdentidadeMapaLayerImutavel Identidade { get; } = identidade;

    public LayerType Tipo { get; } = tipo;

    public LegendWithPaint Legenda { get; private set; }

    /// <summary>The distance (metres) from which the layer is drawn; null for always.</summary>
    public float? DistanciaDeVisualizacao { get; private set; }

    public PoligonoMapa[] Poligonos
    {
        get
        {
            lock (poligonos)
            {
                return [.. poligonos];
            }
        }
    }

    internal void CadastrarPoligono(Polygon2D poligono, float valor)
    {
        lock (poligonos)
        {
            poligonos.Add(new PoligonoMapa(poligono, valor, Legenda?.GetColor(valor)));
        }
    }

    /// <summary>Sets the legend and colours every polygon with it.</summary>
    internal void AlterarLegenda(LegendWithPaint legenda)
    {
        lock (poligonos)
        {
            Legenda = legenda;
            for (var i = 0; i < poligonos.Count; i++)
            {
                poligonos[i] = poligonos[i] with { Cor = legenda?.GetColor(poligonos[i].Valor) };
            }
        }
    }

    internal void AlterarDistanciaDeVisualizacao(float distancia) => DistanciaDeVisualizacao = distancia;

    /// <summary>One line for the host: the layer, its view distance and each polygon's value and colour.</summary>
    public override string ToString()
    {
        var poligonos = Poligonos.Select(p => $"{p.Valor:0.###}: {(p.Cor is { } c ? $"#{c.Alpha:X2}{c.Red:X2}{c.Green:X2}{c.Blue:X2}" : "sem cor")}");
        return $"Layer {Identidade.Valor} {Tipo} (distância {DistanciaDeVisualizacao?.ToString("0.##") ?? "-"} m): [{string.Join(", ", poligonos)}]";
    }
}

/// <summary>A polygon (metres), its value, and the colour the layer's legend gives it (null without a legend).</summary>
public sealed record PoligonoMapa(Polygon2D Poligono, float Valor, Color? Cor);
