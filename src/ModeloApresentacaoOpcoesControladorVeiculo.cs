/*
 * Presenter for the vehicle options screen. It hands four presenter factories, one per vehicle
 * mode (Nenhum, Guia2D, Guia3D, Piloto), to the generic AplicativoVeiculo base and adds a back
 * command of its own. The command is created in the constructor and, when run, asks the navigation
 * controller to pop this presenter.
 */
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloNenhum;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloPilotoGuia;
using Solribex.Presentation.View;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo
{
    public class ModeloApresentacaoOpcoesControladorVeiculo:
        AplicativoVeiculo<ModeloApresentacaoVeiculoNenhum, ModeloApresentacaoVeiculoGuia2D, ModeloApresentacaoVeiculoGuia3D, ModeloApresentacaoVeiculoPiloto>
    {
        public ModeloApresentacaoOpcoesControladorVeiculo(Bus bus,
			MessageDialog messageDialog,
			NavigationController navigationController,
			SynchronizationContext synchronizationContext,
			Factory<PresenterBase<ModeloApresentacaoVeiculoNenhum, SessaoDoDispositivo, Void>> fabrica0,
			Factory<PresenterBase<ModeloApresentacaoVeiculoGuia2D, SessaoDoDispositivo, Void>> fabrica1,
			Factory<PresenterBase<ModeloApresentacaoVeiculoGuia3D, SessaoDoDispositivo, Void>> fabrica2,
			Factory<PresenterBase<ModeloApresentacaoVeiculoPiloto, SessaoDoDispositivo, Void>> fabrica3) 
			: base(bus, 
				messageDialog,
				navigationController,
				synchronizationContext,
				fabrica0,
				fabrica1,
				fabrica2,
				fabrica3)
        {
            // Wraps TaskBtnVoltar using the IgnoreIfStopped synchronization behavior.
            BtnVoltar = new SynchronizedCommand(TaskBtnVoltar, SynchronizationBehavior.IgnoreIfStopped, true);
        }

        private ICommand btnVoltar; 
		public ICommand BtnVoltar 
		{ 
			get => btnVoltar; 
			set		
			{
				// Skips the change notification when the same command is assigned again.
				if (Equals(btnVoltar, value))
					return;
				btnVoltar = value; 
				OnPropertyChanged();
			}
		}
		private async Task TaskBtnVoltar()
		{
			// Passes this instance to PopAsync and awaits the pop before the command's task
			// completes.
			await NavigationController.PopAsync(this).WithSync();
		}
	}
}
