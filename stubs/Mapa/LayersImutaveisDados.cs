// Stand-in for the Solribex platform: replaces the map renderer's immutable layer identities
// (Solribex.Mapa.Mensagens.LayersImutaveis.Dados).
using Solribex.Mapa.Mensagens.Mapas.Dados;

namespace Solribex.Mapa.Mensagens.LayersImutaveis.Dados;

public sealed record IdentidadeMapaLayerImutavel(IdentidadeMapa IdentidadeMapa, int Valor);
