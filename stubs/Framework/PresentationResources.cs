// Stand-in for the Solribex platform: replaces the presentation texts (Solribex.Presentation.Resources):
// the console dialogs' prompts.
namespace Solribex.Presentation.Resources;

internal static class TextosConsole
{
    internal const string Mensagem = "Mensagem [{0}] {1}";
    internal const string MensagemComTitulo = "Mensagem [{0}] {1}: {2}";
    internal const string Pergunta = "Pergunta: {0} (s/n)";
    internal const string PerguntaComTitulo = "Pergunta: {0}: {1} (s/n)";
    internal const string Sim = "s";
    internal const string Nao = "n";
    internal const string Arquivo = "Arquivo ({0}):";
    internal const string ArquivoRecusado = "Arquivo recusado (não existe ou tipo errado): {0}";
}
