/*
 * Presentation model for a GPS information configuration screen that keeps the vehicle guide
 * application controller model it is built with and exposes it as a property that raises change
 * notification on replacement. Its run start and finish hooks do no work and complete at once.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.GPS
{
    public class ModeloApresentacaoConfiguracaoInformacoesGpsVeiculo : PresentationModelBase<Void, Void>
    {
        public ModeloApresentacaoConfiguracaoInformacoesGpsVeiculo(ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
        {
            ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        }
        /// <summary>
        /// Hidden from debugger views so only the public property below shows up while inspecting.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia;        
        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia
        {
            get => modeloAplicacaoControladorVeiculoGuia;
            set
            {
                // Assigning the instance already held returns early, so listeners get no change
                // event for a no-op set.
                if (Equals(modeloAplicacaoControladorVeiculoGuia, value))
                {
                    return;
                }

                modeloAplicacaoControladorVeiculoGuia = value;
                OnPropertyChanged(nameof(ModeloAplicacaoControladorVeiculoGuia));
            }
        }
        /// <summary>
        /// The Void input carries nothing, so starting the run has nothing to prepare.
        /// </summary>
        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }
        protected override Task OnRunFinishing()
        {
            return Task.CompletedTask;
        }
    }
}
