// Stand-in for the Solribex platform: replaces the platform's app GPS configuration screen
// (Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo); it shows nothing: the host's `voltar` leaves it.
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo;

public class ModeloApresentacaoConfiguracoesGps : PresentationModelBase<IdentidadeAplicativo, Void>
{
    protected override Task OnRunStarting(IdentidadeAplicativo input) => Task.CompletedTask;
}
