/*
 * Configuration presenter for the vehicle application's Piloto variant. It passes its services and
 * the Piloto controller to ModeloApresentacaoConfiguracaoVeiculo, and its only own logic is
 * choosing which configuration identity the base works with.
 */
using System.Threading;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo
{
    public class ModeloApresentacaoConfiguracaoVeiculoPiloto(
		Bus bus,
		MessageDialog messageDialog,
		SynchronizationContext synchronizationContext,
		NavigationController navigationController,
		MonitorDispositivos monitorDispositivos,
		ModeloAplicacaoControladorVeiculoPiloto modeloAplicacaoControladorVeiculoPiloto) 
		: ModeloApresentacaoConfiguracaoVeiculo(bus, messageDialog, synchronizationContext,  monitorDispositivos, navigationController, modeloAplicacaoControladorVeiculoPiloto)
    {
        /// <summary>
        /// Exposes the same controller instance given to the base, under its concrete Piloto type.
        /// </summary>
        public ModeloAplicacaoControladorVeiculoPiloto ModeloAplicacaoVeiculoPiloto { get; } = modeloAplicacaoControladorVeiculoPiloto;

		protected override IdentidadeConfiguracaoAplicativo IdentidadeConfiguracaoAplicativo
		{
			// Returns a fresh identity on each read, combining the inherited IdentidadeAplicativo
			// with TipoAplicativoVeiculo.Piloto cast to ushort.
			get => new(IdentidadeAplicativo, (ushort)TipoAplicativoVeiculo.Piloto);
		}
    }
}
