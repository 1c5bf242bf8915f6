namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;

using System.Threading.Tasks;
using System.Windows.Input;
using Solribex;
using Solribex.Maquina.Controladores.ModeloAplicacao.ModeloAplicacaoControlador;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

/// <summary>
/// Modelo de apresentação da tela de configuração manual.
/// </summary>
public class ModeloApresentacaoConfiguracaoGuia : PresentationModelBase<Void, Void>
{
    /// <summary>
    /// This is kept private and is used only by FuncaoVoltar to leave this screen.
    /// </summary>
    private readonly NavigationController navigationController;

    /// <summary>
    /// Inicializa uma nova instância da classe <see cref="ModeloApresentacaoConfiguracaoGuia" />.
    /// </summary>
    /// <param name="modeloAplicacaoControladorVeiculoGuia">Instância do modelo de aplicação do controlador do veículo guia.</param>
    /// <param name="navigationController">Instância do controlador de navegação da tela.</param>
    public ModeloApresentacaoConfiguracaoGuia(ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia, NavigationController navigationController)
        : base()
    {
        this.navigationController = navigationController;
        this.ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        // The command is created once here, so the view binds to one instance for the lifetime of
        // this model. Pressing it runs FuncaoVoltar.
        this.BtnVoltar = new SynchronizedCommand(this.FuncaoVoltar);
    }

    /// <summary>
    /// Obtém a instância do modelo de aplicação do controlador do veículo guia.
    /// </summary>
    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

    /// <summary>
    /// Obtém o comando do botão voltar da tela de configuração guia.
    /// </summary>
    public ICommand BtnVoltar { get; }

    /// <inheritdoc />
    protected override Task OnRunStarting(Void input)
        => Task.CompletedTask;

    private void FuncaoVoltar()
    {
        // This instance is passed as the screen to pop from the navigation stack.
        this.navigationController.PopAsync(this);
    }
}
