// Stand-in for the Solribex platform: the serial network's events namespace (Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.Trcs.Eventos),
// which our code imports but takes nothing from; a using-directive needs it to exist, so it holds one internal marker type.
namespace Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.Trcs.Eventos;

internal static class Marcador
{
}
