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
/// Representa o modelo de visão da interface com o usuário quando o aplicativo é aberto em veículos com guia paralelo 2D.
/// </summary>
public class ModeloApresentacaoVeiculoGuia2D : ModeloApresentacaoConfiguracaoVeiculoGuia
{
    /// <summary>
    /// The factory builds a new guidance presenter each time it is called, so each navigation gets
    /// a fresh 2D screen.
    /// </summary>
    private readonly Factory<PresenterBase<ModeloApresentacaoNavegacaoGuia2D, ICommand, Void>> fabricaApresentacaoNavegacaoGuia2D;

    /// <summary>
    /// Método construtor da classe <see cref="ModeloApresentacaoVeiculoGuia2D"/>
    /// </summary>
    /// <param name="bus">Instância do barramento de troca de mensagens.</param>
    /// <param name="messageDialog">Instância do diálogo de mensagens.</param>
    /// <param name="synchronizationContext">Instância do contexto de sincronização.</param>
    /// <param name="navigationController">Controlador de navegação da tela.</param>
    /// <param name="monitorDispositivos">Instância do monitor dos dispositivos.</param>
    /// <param name="fabricaApresentacaoNavegacaoGuia2D">Instância do modelo de navegação do guia 2D.</param>
    /// <param name="modeloAplicacaoControladorVeiculoGuia">Instância do modelo de aplicação do controlador do veículo guia.</param>
    public ModeloApresentacaoVeiculoGuia2D(
        Bus bus,
        MessageDialog messageDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController,
        MonitorDispositivos monitorDispositivos,
        Factory<PresenterBase<ModeloApresentacaoNavegacaoGuia2D, ICommand, Void>> fabricaApresentacaoNavegacaoGuia2D,
        ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia)
        : base(bus, messageDialog, synchronizationContext, navigationController, monitorDispositivos, modeloAplicacaoControladorVeiculoGuia)
    {
        this.fabricaApresentacaoNavegacaoGuia2D = fabricaApresentacaoNavegacaoGuia2D;
    }

    /// <inheritdoc/>
    protected override async Task OnRunStarting(SessaoDoDispositivo input)
    {
        // The inherited start finishes before navigation begins, so the 2D screen opens only after
        // the base setup for this session.
        await base.OnRunStarting(input).WithSync();
        await this.NavegarParaNavegacaoGuia().WithSync();
    }

    /// <summary>
    /// Opens the 2D guidance screen and then runs FuncaoVoltar.
    /// </summary>
    private async Task NavegarParaNavegacaoGuia()
    {
        // FuncaoVoltar runs only after the push task completes. If the push throws, FuncaoVoltar
        // is not reached.
        await this.NavigationController.PushAsync(this.fabricaApresentacaoNavegacaoGuia2D.Create(), this.ComandoInicializar).WithSync();
        await this.FuncaoVoltar().WithSync();
    }
}
