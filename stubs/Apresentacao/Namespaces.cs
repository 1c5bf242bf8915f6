// Stand-in for the Solribex platform: platform namespaces our code imports but takes nothing from.
// A using-directive needs its namespace to exist, so each holds one internal marker type (no API).
namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.Estados
{
    internal static class Marcador
    {
    }
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTomadaDecisao
{
    internal static class Marcador
    {
    }
}
