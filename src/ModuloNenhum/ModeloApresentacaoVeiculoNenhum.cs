namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloNenhum;

using System.Threading;
using System.Threading.Tasks;
using Solribex;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;

/// <summary>
/// Clase que representa o modelo do aplicativo cliente do veículo para o trabalho sem GPS.
/// </summary>
public class ModeloApresentacaoVeiculoNenhum : ModeloApresentacaoConfiguracaoVeiculoNenhum
{
    #region Construtores

    /// <summary>
    /// Método construtor da classe <see cref="ModeloApresentacaoVeiculoNenhum"/>
    /// </summary>
    /// <param name="bus">Instância do barramento de troca de mensagens.</param>
    /// <param name="messageDialog">Instância do diálogo de mensagens.</param>
    /// <param name="synchronizationContext">Instância do contexto de sincronização.</param>
    /// <param name="navigationController">Instância do controlador de navegação da tela.</param>
    /// <param name="monitorDispositivos">Instância do monitor dos dispositivos.</param>
    /// <param name="modeloAplicacaoControladorVeiculoNenhum">Instância do modelo de aplicação do controladores do veículo nenhum.</param>
    public ModeloApresentacaoVeiculoNenhum(
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        MonitorDispositivos monitorDispositivos,
        ModeloAplicacaoControladorVeiculoNenhum modeloAplicacaoControladorVeiculoNenhum)
        : base(bus, messageDialog, synchronizationContext, navigationController, monitorDispositivos, modeloAplicacaoControladorVeiculoNenhum)
    {
    }

    #endregion Construtores

    /// <summary>
    /// Método executado ao se navegar para tela.
    /// </summary>
    /// <param name="input">Instância da entrada da tela.</param>
    /// <returns>Tarefa da execução.</returns>
    protected override async Task OnRunStarting(SessaoDoDispositivo input)
    {
        // All start-up work lives in ModeloApresentacaoConfiguracaoVeiculoNenhum, and this
        // override adds nothing around it. Any step placed after this await runs only once the
        // base start has completed. An exception from the base skips that step.
        await base.OnRunStarting(input).WithSync();
    }

    /// <summary>
    /// Método executado ao finalizar a execução da apresentação.
    /// </summary>
    /// <returns>Tarefa da execução.</returns>
    protected override async Task OnRunFinishing()
    {
        // Teardown also stays in the base class. Code added after this await runs only after the
        // base finish completes. Code added before it would run while the base state is still
        // active.
        await base.OnRunFinishing().WithSync();
    }
}
