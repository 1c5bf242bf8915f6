// Stand-in for the Solribex platform: replaces the 3D map control the views show. It draws nothing: it keeps
// what the renderer was told (layers, polygons with their legend colour, view box, zoom) so the host can print it.
using Solribex.Mapa.Mensagens;
using Solribex.Mapa.Mensagens.LayersImutaveis.Dados;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace Solribex.Plataforma;

public sealed class Mapa3DLight : IMapa3DLight
{
    private readonly List<LayerMapa> layers = [];

    /// <summary>The identity the renderer gave it; null while not registered.</summary>
    public IdentidadeMapa Identidade { get; private set; }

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

    internal void Registrar(IdentidadeMapa identidade) => Identidade = identidade;

    /// <summary>Unregistered, it forgets all it was told.</summary>
    internal void Descadastrar()
    {
        lock (layers)
        {
            layers.Clear();
            (Identidade, VistaAerea, Zoom, Redesenhos) = (null, null, 0, 0);
        }
    }

    internal void LigarVistaAerea(VistaAerea vista) => (VistaAerea, Zoom) = (vista, 0);

    internal void AlterarZoom(bool aproximar) => Zoom += aproximar ? 1 : -1;

    internal void Redesenhar() => Redesenhos++;

    internal IdentidadeMapaLayerImutavel CadastrarLayer()
    {
        lock (layers)
        {
            var layer = new LayerMapa(new IdentidadeMapaLayerImutavel(Identidade, layers.Count + 1));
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

public sealed class LayerMapa(IdentidadeMapaLayerImutavel identidade)
{
    private readonly List<PoligonoMapa> poligonos = [];
    private LegendWithPaint legenda;

    public IdentidadeMapaLayerImutavel Identidade { get; } = identidade;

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
            poligonos.Add(new PoligonoMapa(poligono, valor, legenda?.GetColor(valor)));
        }
    }

    /// <summary>Sets the legend and colours every polygon with it.</summary>
    internal void AlterarLegenda(LegendWithPaint novaLegenda)
    {
        lock (poligonos)
        {
            legenda = novaLegenda;
            for (var i = 0; i < poligonos.Count; i++)
            {
                poligonos[i] = poligonos[i] with { Cor = legenda?.GetColor(poligonos[i].Valor) };
            }
        }
    }

    /// <summary>One line for the host: the layer and each polygon's value and colour.</summary>
    public override string ToString()
    {
        var cores = Poligonos.Select(p => $"{p.Valor:0.###}: {(p.Cor is { } c ? $"#{c.Alpha:X2}{c.Red:X2}{c.Green:X2}{c.Blue:X2}" : "sem cor")}");
        return $"Layer {Identidade.Valor}: [{string.Join(", ", cores)}]";
    }
}

/// <summary>A polygon (metres), its value, and the colour the layer's legend gives it (null without a legend).</summary>
public sealed record PoligonoMapa(Polygon2D Poligono, float Valor, Color? Cor);
