/*
 * Presentation model with no input or output that only holds the vehicle guide application
 * controller for views to bind to. Replacing the controller raises a change notification, and
 * starting a run loads nothing.
 */
using System.Threading.Tasks;

using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados
{
    public class ModeloApresentacaoConfiguracaoIndicadores
        : PresentationModelBase<Void, Void>
    {
        public ModeloApresentacaoConfiguracaoIndicadores(ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
        {
            ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        }
        private ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia;
        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia
        {
            get => modeloAplicacaoControladorVeiculoGuia;
            set
            {
                // Assigning the same instance again, or null over null, returns early so no
                // PropertyChanged is raised.
                if (object.Equals(modeloAplicacaoControladorVeiculoGuia, value)) return;
                modeloAplicacaoControladorVeiculoGuia = value;
                OnPropertyChanged(nameof(ModeloAplicacaoControladorVeiculoGuia));
            }
        }
        /// <summary>
        /// Nothing needs preparing, so the run can begin at once.
        /// </summary>
        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }
    }
}
