/*
 * Presents vehicle configuration for a pilot-and-guide pairing. The constructor passes both
 * vehicle controllers to the base class, along with the bus, dialog, synchronization context and
 * navigation controller, and passes null for the last two base arguments. It also keeps both
 * controllers in read-only properties. Its configuration identity comes from the inherited
 * application identity, and its configuration and report tasks finish at once.
 */
using System.Resources;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao.ConfiguracaoAplicativo;
using Solribex.Maquina.Controladores.ModeloAplicacao.Presentation;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo;

public class ModeloApresentacaoConfiguracaoVeiculoPilotoGuia : ModeloApresentacaoConfiguracaoVeiculo
{
    public ModeloApresentacaoConfiguracaoVeiculoPilotoGuia(Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        ModeloAplicacaoControladorVeiculoPiloto modeloAplicacaoControladorVeiculoPiloto,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
        : base(bus, 
             messageDialog, 
             synchronizationContext, 
             navigationController,
             modeloAplicacaoControladorVeiculoPiloto,
             modeloAplicacaoControladorVeiculoGuia,
             null,
             null)
    {
        // The properties keep their concrete controller types and have no setter, so they are
        // fixed once construction ends.
        ModeloAplicacaoVeiculoPiloto = modeloAplicacaoControladorVeiculoPiloto;
        ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
    }

    public ModeloAplicacaoControladorVeiculoPiloto ModeloAplicacaoVeiculoPiloto{get;}

    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia{get;}

    /// <summary>
    /// Builds a new identity on each read, pairing the inherited IdentidadeAplicativo with the
    /// fixed value 3.
    /// </summary>
    protected override IdentidadeConfiguracaoAplicativo IdentidadeConfiguracaoAplicativo => 
                                                                    new IdentidadeConfiguracaoAplicativo(IdentidadeAplicativo,
                                                                    3);

    /// <summary>
    /// Returns an already completed task, so an awaiting caller continues immediately with no work
    /// done here.
    /// </summary>
    protected override Task TarefaExibirConfiguracaoVeiculo()
    {
        return Task.CompletedTask;   
    }

    /// <summary>
    /// Completes immediately as well, so this override produces no report.
    /// </summary>
    protected override Task TarefaExibirRelatorioVeiculo()
    {
        return Task.CompletedTask; 
    }
}
