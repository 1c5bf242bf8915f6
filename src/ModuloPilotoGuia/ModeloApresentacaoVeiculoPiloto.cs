namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloPilotoGuia;

using System.Threading;
using System.Threading.Tasks;
using Solribex;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;

/// <summary>
/// Clase que representa o modelo de visualização da interface com o usuário (referente ao padrão de projeto MVVM).
/// </summary>
public class ModeloApresentacaoVeiculoPiloto : ModeloApresentacaoConfiguracaoVeiculoPiloto
{
    #region Construtores

    /// <summary>
    /// Método construtor da classe <see cref="ModeloApresentacaoVeiculoPiloto"/>.
    /// </summary>
    /// <param name="bus">Instância do barramento de troca de mensagens.</param>
    /// <param name="messageDialog">Instância do diálogo de mensagens.</param>
    /// <param name="synchronizationContext">Instância do contexto de sincronização.</param>
    /// <param name="navigationController">Instância do controlador de navegação da tela.</param>
    /// <param name="monitorDispositivos">Instância do monitor dos dispositivos.</param>
    /// <param name="modeloAplicacaoControladorVeiculoPiloto">Instância do modelo de aplicação do controladores do veículo piloto.</param>
    public ModeloApresentacaoVeiculoPiloto(
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        MonitorDispositivos monitorDispositivos,
        ModeloAplicacaoControladorVeiculoPiloto modeloAplicacaoControladorVeiculoPiloto)
        : base(bus, messageDialog, synchronizationContext, navigationController, monitorDispositivos, modeloAplicacaoControladorVeiculoPiloto)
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
        // Start-up is delegated entirely to ModeloApresentacaoConfiguracaoVeiculoPiloto. Code
        // added after this await runs only once the base start has completed, and a failure in the
        // base skips it. This class does not override OnRunFinishing, so finishing uses the base
        // behaviour directly.
        await base.OnRunStarting(input).WithSync();
    }
}
