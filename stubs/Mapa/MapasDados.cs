// Stand-in for the Solribex platform: replaces the map renderer's map identities (Solribex.Mapa.Mensagens.Mapas.Dados).
namespace Solribex.Mapa.Mensagens.Mapas.Dados;

public sealed record IdentidadeMapa(int Valor);

public enum AvisosMapa
{
    OperacaoRealizadaComSucesso = 0,
    MapaNaoEncontrado,
    LayerNaoEncontrado,
}
