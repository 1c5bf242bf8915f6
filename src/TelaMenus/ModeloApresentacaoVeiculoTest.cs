/*
 * Presentation model for a vehicle test screen. Its only behaviour is a back command that removes
 * this model from the navigation stack, and the assembly exposes its internals to the matching
 * test project.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

using Solribex.Maquina.Controladores.ModeloAplicacao;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

[assembly: InternalsVisibleTo("Solribex.Maquina.Controladores.ModeloApresentacao.Test")]
namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.TelaMenus
{
    public class ModeloApresentacaoVeiculoTest : PresentationModelBase<Void, Void>
    {
        private readonly NavigationController navigationController;
     
        public ModeloApresentacaoVeiculoTest(NavigationController navigationController)
        {
            this.navigationController = navigationController;

            // A back press while a previous one is still executing is not run concurrently.
            ComandoVoltar = new SynchronizedCommand(FuncaoVoltar, SynchronizationBehavior.NoConcurrentExecution, true);
       
        }

        public ICommand ComandoVoltar { get; }

     
        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }
        private void FuncaoVoltar()
        {
            navigationController.PopAsync(this);
        }
    }
}
