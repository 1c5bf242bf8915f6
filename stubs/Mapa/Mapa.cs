// Stand-in for the Solribex platform: replaces the map control's interface (IMapa3DLight), which a view hands
// to its screen (Solribex.Mapa.Mensagens).
namespace Solribex.Mapa.Mensagens;

/// <summary>A map control; the stand-in is <see cref="Solribex.Plataforma.Mapa3DLight"/>.</summary>
public interface IMapa3DLight
{
}
