/*
 * Presentation model with no input or output that exposes a guided-vehicle controller model and a
 * device monitor, both given to the constructor, as change-notifying properties for view binding.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;

public class ModeloApresentacaoConfiguracaoDadosMapaTrabalho : PresentationModelBase<Void, Void>
{
	public ModeloApresentacaoConfiguracaoDadosMapaTrabalho(ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia, MonitorDispositivos monitorDispositivos)
	{
		ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
		MonitorDispositivos = monitorDispositivos;
	}
	/// <summary>
	/// The setter is private, so the monitor is only set in the constructor; object.Equals treats
	/// two nulls or the same instance as equal, so no change event is raised then.
	/// </summary>
	public MonitorDispositivos MonitorDispositivos { get => monitorDispositivos; private set { if (object.Equals(monitorDispositivos, value)) return; monitorDispositivos = value; OnPropertyChanged(nameof(MonitorDispositivos)); } } [DebuggerBrowsable(DebuggerBrowsableState.Never)] private MonitorDispositivos monitorDispositivos;
	/// <summary>
	/// Public setter, so callers can swap the controller model later; PropertyChanged fires only
	/// when the new value differs.
	/// </summary>
	public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get => modeloAplicacaoControladorVeiculoGuia; set { if (object.Equals(modeloAplicacaoControladorVeiculoGuia, value)) return; modeloAplicacaoControladorVeiculoGuia = value; OnPropertyChanged(nameof(ModeloAplicacaoControladorVeiculoGuia)); } } [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia;
	/// <summary>
	/// Starting a run returns an already-completed task, so nothing is loaded or awaited.
	/// </summary>
	protected override Task OnRunStarting(Void input) => Task.CompletedTask;
}
