// Stand-in for the Solribex platform: replaces the configuration screens' header (Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.TelasConfiguracoes);
// our screens only hold it for their view.
namespace Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.TelasConfiguracoes;

public class InformacaoHeader
{
}
