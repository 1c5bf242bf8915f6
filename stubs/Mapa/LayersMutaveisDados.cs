// Stand-in for the Solribex platform: replaces the map renderer's layer kinds (Solribex.Mapa.Mensagens.LayersMutaveis.Dados).
namespace Solribex.Mapa.Mensagens.LayersMutaveis.Dados;

public enum LayerType
{
    PointLine3DLight = 0,
}
