namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;

using System.Threading.Tasks;
using Solribex;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloCapacidade.Dispositivos.Dados;
using Solribex.Maquina.Cadastro.DominioControlador.Mensagens.ModuloControlador.Agricola.Dados;
using Solribex.Maquina.Controladores.ModeloAplicacao.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloCapacidade.Configuracao.GuiaParalelo.AsAplicada.Dados;

/// <summary>
/// Modelo de apresentação da barra direita do guia paralelo.
/// </summary>
public class ModeloApresentacaoBarraDireitaGuia2D : PresentationModelBase<Void, Void>
{
    /// <summary>
    /// Método construtor da classe <see cref="ModeloApresentacaoBarraDireitaGuia2D"/>.
    /// </summary>
    /// <param name="modeloAplicacaoControladorVeiculoGuia">Instância do modelo do controlador do guia paralelo.</param>
    /// <param name="monitorDispositivos">Instância do monitor dos dispositivos.</param>
    public ModeloApresentacaoBarraDireitaGuia2D(ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia, MonitorDispositivos monitorDispositivos)
        : base()
    {
        // The dependencies are stored as given and are read-only afterwards. CheckTerminarCurva
        // reads the controller through this model on every call.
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

    /// <summary>
    /// Verifica se a terminação da curva está ativa ou não.
    /// </summary>
    /// <returns>Se a terminação da curva está ativa os dispositivos correspondentes.</returns>
    public bool CheckTerminarCurva()
    {
        // Without a controller there is no current position to measure. The check reports false
        // instead of reading StatusControlador.
        if (this.ModeloAplicacaoControladorVeiculoGuia.Controlador == null)
        {
            return false;
        }

        // The current position is projected with PontoA as the reference, converted to a metre
        // point and measured against the origin of that frame.
        var distancia = this.ModeloAplicacaoControladorVeiculoGuia.Controlador.StatusControlador.Posicao.ToUtm(this.ModeloAplicacaoControladorVeiculoGuia.PontoA).ToMetrePoint()
            .Distance(Mathematics.Model.Geometry.DoublePrecision.Point2D.Zero);

        // The comparison is strict: a distance of exactly 10 gives false, and 10.5 gives true.
        return distancia > 10;
    }

    /// <inheritdoc />
    protected override Task OnRunStarting(Void input) => Task.CompletedTask;
}
