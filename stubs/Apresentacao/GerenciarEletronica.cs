// Stand-in for the Solribex platform: replaces the platform's GPS information screen
// (Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica); it shows nothing: the host's `voltar` leaves it.
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;

public class ModeloApresentacaoInformacoesGps : PresentationModelBase<Void, Void>
{
    protected override Task OnRunStarting(Void input) => Task.CompletedTask;
}
