namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;

using System.Threading.Tasks;
using Solribex;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloControlador.Agricola.Dados;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

/// <summary>
/// Modelo de apresentação da barra direita do guia paralelo 3D.
/// </summary>
public class ModeloApresentacaoBarraDireitaGuia3D : PresentationModelBase<Void, Void>
{
    /// <summary>
    /// Método construtor da classe <see cref="ModeloApresentacaoBarraDireitaGuia3D"/>.
    /// </summary>
    /// <param name="modeloAplicacaoControladorVeiculoGuia">Instância do modelo do controlador do guia paralelo.</param>
    /// <param name="monitorDispositivos">Instância do monitor dos dispositivos.</param>
    public ModeloApresentacaoBarraDireitaGuia3D(ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia, MonitorDispositivos monitorDispositivos)
       : base()
    {
        // Both dependencies are stored as passed and are read-only after construction. This model
        // only exposes them for binding, since OnRunStarting completes immediately and does no
        // work of its own.
        this.ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        this.MonitorDispositivos = monitorDispositivos;
    }

    /// <summary>
    /// Obtém a instância do modelo do controlador do guia paralelo.
    /// </summary>
    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

    /// <summary>
    /// Obtém a instância do monitor dos dispositivos.
    /// </summary>
    public MonitorDispositivos MonitorDispositivos { get; }

    /// <inheritdoc />
    protected override Task OnRunStarting(Void input) => Task.CompletedTask;
}
