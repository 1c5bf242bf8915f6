/*
 * Presentation model for an application information screen. It keeps the vehicle guide controller
 * and holds a width value as text for binding, and nothing happens when its run starts.
 */
using System.Threading.Tasks;

using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.MeuAplicativo
{
    public class ModeloApresentacaoConfiguracaoInformacaoAplicacao
        : PresentationModelBase<Void, Void>
    {
        public ModeloApresentacaoConfiguracaoInformacaoAplicacao(ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
        {
            ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        }
        public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

        /// <summary>
        /// Starts as an empty string rather than null, so bound views show nothing and the setter's
        /// ordinal comparison begins from a real value.
        /// </summary>
        private string larguraDaAplicacao = string.Empty;
        public string LarguraDaAplicacao
        {
            get => larguraDaAplicacao;
            set
            {
                if (string.Equals(larguraDaAplicacao, value, System.StringComparison.Ordinal)) return;
                larguraDaAplicacao = value;
                OnPropertyChanged(nameof(LarguraDaAplicacao));
            }
        }

        protected override Task OnRunStarting(Void input)
        {
            return Task.CompletedTask;
        }
    }
}
