namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;

using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Controladores.Mensagens.DispositivosTrabalhandoPorAplicacao;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

/// <summary>
/// Representa o modelo de visão da interface com o usuário do aplicativo do veículo do guia paralelo 3D.
/// </summary>
public class ModeloApresentacaoVeiculoGuia3D : ModeloApresentacaoConfiguracaoVeiculoGuia
{
    /// <summary>
    /// Each Create call gives a separate 3D guidance presenter instead of reusing an earlier one.
    /// </summary>
    private readonly Factory<PresenterBase<ModeloApresentacaoNavegacaoGuia3D, ICommand, Void>> fabricaApresentacaoNavegacaoGuia3D;

    /// <summary>
    /// Initializes a new instance of the <see cref="ModeloApresentacaoVeiculoGuia3D" /> class.
    /// </summary>
    /// <param name="bus">Instância do barramento de troca de mensagens.</param>
    /// <param name="messageDialog">Instância do diálogo de mensagens.</param>
    /// <param name="synchronizationContext">Instância do contexto de sincronização.</param>
    /// <param name="navigationController">Controlador de navegação da tela.</param>
    /// <param name="monitorDispositivos">Instância do monitor dos dispositivos.</param>
    /// <param name="fabricaApresentacaoNavegacaoGuia3D">Instância do modelo de navegação do guia 3D.</param>
    /// <param name="modeloAplicacaoControladorVeiculoGuia">Instância do modelo de aplicação da tela do controlador do veículo guia.</param>
    public ModeloApresentacaoVeiculoGuia3D(
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        MonitorDispositivos monitorDispositivos,
        Factory<PresenterBase<ModeloApresentacaoNavegacaoGuia3D, ICommand, Void>> fabricaApresentacaoNavegacaoGuia3D,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
        : base(bus, messageDialog, synchronizationContext, navigationController, monitorDispositivos, modeloAplicacaoControladorVeiculoGuia)
    {
        this.fabricaApresentacaoNavegacaoGuia3D = fabricaApresentacaoNavegacaoGuia3D;
    }

    /// <inheritdoc/>
    protected override async Task OnRunStarting(SessaoDoDispositivo input)
    {
        // The base start is awaited first, so the 3D screen is pushed only once the inherited
        // setup for this session has finished.
        await base.OnRunStarting(input).WithSync();
        await this.NavegarParaNavegacaoGuia().WithSync();
    }

    /// <summary>
    /// Pushes the 3D guidance screen with ComandoInicializar as its input, then calls FuncaoVoltar.
    /// </summary>
    private async Task NavegarParaNavegacaoGuia()
    {
        // FuncaoVoltar is awaited only after the push task ends. A failure in PushAsync skips it.
        await this.NavigationController.PushAsync(this.fabricaApresentacaoNavegacaoGuia3D.Create(), this.ComandoInicializar).WithSync();
        await this.FuncaoVoltar().WithSync();
    }
}
