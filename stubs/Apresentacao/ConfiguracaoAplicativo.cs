// Stand-in for the Solribex platform: replaces the platform's app GPS configuration screen
// (Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo); it only goes back.
using System.Windows.Input;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacaoAplicativos.ConfiguracaoAplicativo;

public class ModeloApresentacaoConfiguracoesGps : PresentationModelBase<IdentidadeAplicativo, Void>
{
    public ModeloApresentacaoConfiguracoesGps(NavigationController navigationController)
    {
        ComandoVoltar = new SynchronizedCommand(() => navigationController.PopAsync(this));
    }

    public ICommand ComandoVoltar { get; }

    protected override Task OnRunStarting(IdentidadeAplicativo input) => Task.CompletedTask;
}
