/*
 * Configuration presenter for the vehicle application's Nenhum variant. It passes its services and
 * the Nenhum controller to ModeloApresentacaoConfiguracaoVeiculo, and its only own logic is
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
    /// <summary>
    /// The base receives monitorDispositivos before navigationController, which is the reverse of
    /// this constructor's own parameter order.
    /// </summary>
    public class ModeloApresentacaoConfiguracaoVeiculoNenhum(
		Bus bus,
		MessageDialog messageDialog,
		SynchronizationContext synchronizationContext,
		NavigationController navigationController,
		MonitorDispositivos monitorDispositivos,
		ModeloAplicacaoControladorVeiculoNenhum modeloAplicacaoControladorVeiculoNenhum) 
		: ModeloApresentacaoConfiguracaoVeiculo(bus, messageDialog, synchronizationContext, monitorDispositivos, navigationController, modeloAplicacaoControladorVeiculoNenhum)
    {
        public ModeloAplicacaoControladorVeiculoNenhum ModeloAplicacaoVeiculoNenhum { get; } = modeloAplicacaoControladorVeiculoNenhum;

		protected override IdentidadeConfiguracaoAplicativo IdentidadeConfiguracaoAplicativo
		{
			// Builds a new identity on every read by pairing the inherited IdentidadeAplicativo
			// with TipoAplicativoVeiculo.Nenhum cast to ushort.
			get => new(IdentidadeAplicativo, (ushort)TipoAplicativoVeiculo.Nenhum);
		}
	}
}
