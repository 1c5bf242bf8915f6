/*
 * Builds the vehicle start-screen presenter once at construction and, when started, pushes it onto
 * the navigation stack, so the constructor must run before Iniciar hands anything to the
 * NavigationController.
 */
using System.Threading;
using System.Threading.Tasks;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Controladores.ModeloApresentacao;
using Solribex.Maquina.Mensagens;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo
{
    /// <summary>
    /// Aplicativo de startup para controlador de veículo
    /// </summary>
    public class AplicativoVeiculoStartup : AplicativoVeiculo
    {
        private readonly NavigationController navigationController;
        /// <summary>
        /// Holds the single presenter instance from the factory, so every call to Iniciar pushes
        /// this same object.
        /// </summary>
        private readonly PresenterBase<ModeloApresentacaoTelaInicialVeiculo, Void, Void> apresentacaoTelaInicialVeiculo;

        public AplicativoVeiculoStartup(
            NavigationController navigationController,
            Factory<PresenterBase<ModeloApresentacaoTelaInicialVeiculo, Void, Void>> fabricaApresentacaoTelaInicialVeiculo)
        {
            this.navigationController = navigationController;
            // The factory is called exactly once, here.
            apresentacaoTelaInicialVeiculo = fabricaApresentacaoTelaInicialVeiculo.Create();
        }

        public Task Iniciar(CancellationToken cancellationToken)
        {
            // Returns the push task unawaited, so the caller's await ends when the navigation push
            // completes.
            return navigationController.PushAsync<ModeloApresentacaoTelaInicialVeiculo>(apresentacaoTelaInicialVeiculo);
        }
    }
}
