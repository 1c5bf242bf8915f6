/*
 * Edits and saves the GPS receiver settings of a vehicle application device.
 * InicializarDadosConfiguracaoGps loads the stored parameters for the current device session and
 * fills the base class's selected serial port, antenna type and baud rate from them.
 * TaskAlterarSensorPreciso writes those selections back into the same DispositivoAplicativo, saves
 * it, and then ends the process. The constructor creates an empty DispositivoAplicativo, so the
 * save path can run on defaults if loading produced no value.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.Native;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloBase.DispositivosAplicativo;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.Aplicativos;
using Solribex.Maquina.Cadastro.DominioCapacidade.Mensagens.ModuloVeiculo.DispositivoAplicativos;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.Configuracao.GPS;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.InicializacaoDados;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Assets;
using Solribex.Maquina.Embarcado.Componentes.Mensagens.ModuloBasico.SensoresPosicao.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.DispositivosAplicativo;
using Solribex.Presentation.View;
using Solribex;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;

public class ModeloApresentacaoConfiguracaoGpsOldVeiculo : ModeloApresentacaoConfiguracaoGpsOld
{
	/// <summary>
	/// Backing field for DispositivoAplicativo, hidden from the debugger view.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DispositivoAplicativo<ParametrosAplicativoVeiculo> dispositivoAplicativo;

	/// <summary>
	/// SelecaoTipoSensorPosicao is kept only here and is not passed to the base constructor.
	/// </summary>
	public ModeloApresentacaoConfiguracaoGpsOldVeiculo(Bus bus, MessageDialog messageDialog, SynchronizationContext synchronizationContext, MonitorDispositivos monitorDispositivos, SelecaoTipoSensorPosicao selecaoTipoSensorPosicao, ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia, SerialPortFactory serialPortFactory)
		: base(bus, messageDialog, synchronizationContext, monitorDispositivos, modeloAplicacaoControladorVeiculoGuia, serialPortFactory)
	{
		DispositivoAplicativo = new DispositivoAplicativo<ParametrosAplicativoVeiculo>();
		SelecaoTipoSensorPosicao = selecaoTipoSensorPosicao;
	}

	public DispositivoAplicativo<ParametrosAplicativoVeiculo> DispositivoAplicativo
	{
		get { return dispositivoAplicativo; }
		set
		{
			// This is a reference comparison, so changing Parametros on the same instance raises
			// no change notification.
			if (dispositivoAplicativo == value) return;
			dispositivoAplicativo = value;
			base.OnPropertyChanged(nameof(DispositivoAplicativo));
		}
	}

	public SelecaoTipoSensorPosicao SelecaoTipoSensorPosicao { get; }

	protected override async Task InicializarDadosConfiguracaoGps()
	{
		// The same device identity is passed for both identity arguments.
		Result<DispositivoAplicativo<ParametrosAplicativoVeiculo>, AvisosDispositivoAplicativo> consultaDispAplicativo = await RepositorioDispositivoAplicativoVeiculo.ObterOuInicializar(Bus, ModeloAplicacaoControladorVeiculoGuia.SessaoDoDispositivo.Identidade.IdentidadeDispositivo, ModeloAplicacaoControladorVeiculoGuia.SessaoDoDispositivo.Identidade.IdentidadeDispositivo).WithSync();
		// If loading fails, the warnings are ignored and the selections keep their earlier values.
		if (consultaDispAplicativo.TryGetValue(out var resultado, out var avisos))
		{
			DispositivoAplicativo = resultado;
			// Fallbacks apply for each missing parameter on its own: the first listed serial port
			// (the list needs at least one entry), the MoroAc2 antenna and 115200 baud.
			PortaSerialSelecionada = DispositivoAplicativo.Parametros.Porta ?? ListaPortasSeriais[0];
			TipoAntenaSelecionado = DispositivoAplicativo.Parametros.TipoAntena ?? TipoSensorPosicao.MoroAc2;
			BaundrateSelecionado = DispositivoAplicativo.Parametros.Baudrate ?? 115200u;
		}
	}

	protected override async Task TaskAlterarSensorPreciso()
	{
		if (ModeloAplicacaoControladorVeiculoGuia.Controlador == null || DispositivoAplicativo == null)
		{
			return;
		}
		// The user is warned that the application will restart, and a Cancel or No answer leaves
		// everything unchanged.
		MessageDialogResult retorno = await MessageDialog.ShowQuestionAsync(LanguageResourcesVeiculo4.AposMudancaAplicativoReiniciara).WithSync();
		if (retorno == MessageDialogResult.Cancel || retorno == MessageDialogResult.No)
		{
			return;
		}
		// This first call runs before the parameters are overwritten, so it gets the stored
		// antenna type (Desligado if none is stored) with inicializar false.
		await SelecaoTipoSensorPosicao.SelecionarTipoSensorPosicao(DispositivoAplicativo, DispositivoAplicativo.Parametros.TipoAntena ?? TipoSensorPosicao.Desligado, inicializar: false).WithSync();
		DispositivoAplicativo.Parametros.Porta = base.PortaSerialSelecionada;
		DispositivoAplicativo.Parametros.Baudrate = base.BaundrateSelecionado;
		DispositivoAplicativo.Parametros.TipoAntena = base.TipoAntenaSelecionado;
		AvisosDispositivoAplicativo alteracao = await RepositorioDispositivoAplicativoVeiculo.Alterar(Bus, base.ModeloAplicacaoControladorVeiculoGuia.SessaoDoDispositivo.Identidade.IdentidadeDispositivo, DispositivoAplicativo).WithSync();
		// Any result other than Nenhum shows an error and stops, although Parametros has already
		// been changed in memory.
		if (alteracao != AvisosDispositivoAplicativo.Nenhum)
		{
			await MessageDialog.ShowAsync(LanguageResourcesVeiculo4.ErroGravarInformacoes).WithSync();
			return;
		}
		// This second call uses the antenna type that was just saved, now with inicializar true.
		await SelecaoTipoSensorPosicao.SelecionarTipoSensorPosicao(DispositivoAplicativo, DispositivoAplicativo.Parametros.TipoAntena.Value, inicializar: true).WithSync();
		// The controller is finalized and given one second before Finish, and then the process
		// exits with code 0.
		ModeloAplicacaoControladorVeiculoGuia.ComandoFinalizar.Execute(null);
		await Task.Delay(1000).WithSync();
		await Finish(Void.Value).WithSync();
		Environment.Exit(0);
	}
}
