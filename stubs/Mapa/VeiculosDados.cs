// Stand-in for the Solribex platform: replaces the map renderer's vehicle identities (Solribex.Mapa.Mensagens.Veiculos.Dados).
using Solribex.Mapa.Mensagens.Mapas.Dados;

namespace Solribex.Mapa.Mensagens.Veiculos.Dados;

public sealed record IdentidadeMapaVeiculo(IdentidadeMapa IdentidadeMapa, byte Valor);
