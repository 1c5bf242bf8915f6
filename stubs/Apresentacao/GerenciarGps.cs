// Stand-in for the Solribex platform: replaces the platform's antenna-offset screen
// (Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarGps); it shows nothing: the host's `voltar` leaves it.
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarGps;

public class ModeloApresentacaoConfiguracaoDeslocamentoAntenaGps : PresentationModelBase<IdentidadeTipoControlador, Void>
{
    protected override Task OnRunStarting(IdentidadeTipoControlador input) => Task.CompletedTask;
}
