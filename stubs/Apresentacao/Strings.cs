// Stand-in for the Solribex platform: replaces the platform screens' texts (Solribex.Maquina.Apresentacao.ModeloApresentacao.Strings),
// the two our screens show.
namespace Solribex.Maquina.Apresentacao.ModeloApresentacao;

public static class Strings
{
    public static string AsConfiguracoesDaAplicacaoForamSalvas => "As configurações da aplicação foram salvas.";

    public static string Sucesso => "Sucesso";
}
