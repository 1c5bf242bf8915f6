// Stand-in for the Solribex platform: replaces the map renderer's immutable layer messages
// (Solribex.Mapa.Mensagens.LayersImutaveis).
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Mapa.Mensagens.LayersImutaveis.Dados;
using Solribex.Mapa.Mensagens.LayersMutaveis.Dados;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace Solribex.Mapa.Mensagens.LayersImutaveis;

/// <summary>Adds a layer to a map; answers its identity, or null.</summary>
public sealed record CadastrarLayerImutavel(IdentidadeMapa IdentidadeMapa, LayerType Tipo) : IMensagem<IdentidadeMapaLayerImutavel>;

/// <summary>Adds a polygon (metres) with the value its legend colours.</summary>
public sealed record CadastrarPoligonoImutavel(IdentidadeMapaLayerImutavel IdentidadeLayer, Polygon2D Poligono, float Valor) : IMensagem<AvisosMapa>;

public sealed record AlterarLegendaImutavel(IdentidadeMapaLayerImutavel IdentidadeLayer, LegendWithPaint Legenda) : IMensagem<AvisosMapa>;

/// <summary>The distance (metres) from which the layer is drawn.</summary>
public sealed record AlterarDistanciaDeVizualizacaoLayerImutavel(IdentidadeMapaLayerImutavel IdentidadeLayer, float Distancia) : IMensagem<AvisosMapa>;
