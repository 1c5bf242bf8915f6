namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;

using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex;
using Void = Solribex.Void;
using Solribex.Maquina.Controladores.ModeloAplicacao.Veiculo.ModeloAplicacaoControlador.VeiculoGuia;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Configuracao.Dados;

/// <summary>
/// Modelo de apresentação da tela de navegação do guia 3D.
/// </summary>
public class ModeloApresentacaoNavegacaoGuia3D : PresentationModelBase<ICommand, Void>
{
    private readonly NavigationController navigationController;
    private readonly Factory<PresenterBase<ModeloApresentacaoListaDeAlarmesVeiculoGuia, IdentidadeTrabalho, Void>> fabricaTelaAlarmes;

    /// <summary>
    /// This stays null until OnRunStarting computes it from the indicators.
    /// </summary>
    private float? trabalhoTotal;

    /// <summary>
    /// Inicializa uma nova instância da classe <see cref="ModeloApresentacaoNavegacaoGuia3D" />.
    /// </summary>
    /// <param name="navigationController">Instância do controlador de navegação da tela.</param>
    /// <param name="modeloAplicacaoControladorVeiculoGuia">Instância do modelo de aplicação controlador do veículo guia paralelo.</param>
    /// <param name="fabricaTelaAlarmes">Fabricador da tela de alarmes do guia.</param>
    public ModeloApresentacaoNavegacaoGuia3D(NavigationController navigationController, ModeloAplicacaoControladorVeiculoGuia modeloAplicacaoControladorVeiculoGuia, Factory<PresenterBase<ModeloApresentacaoListaDeAlarmesVeiculoGuia, IdentidadeTrabalho, Void>> fabricaTelaAlarmes)
        : base()
    {
        this.navigationController = navigationController;
        this.fabricaTelaAlarmes = fabricaTelaAlarmes;
        this.ModeloAplicacaoControladorVeiculoGuia = modeloAplicacaoControladorVeiculoGuia;
        this.ComandoTelaAlarmes = new SynchronizedCommand(FuncaoComandoTelaAlarmes);
        this.ComandoSair = new SynchronizedCommand(() => this.navigationController.PopAsync(this));
    }

    /// <summary>
    /// Obtém a instância do modelo de aplicação do controlador do veículo guia.
    /// </summary>
    public ModeloAplicacaoControladorVeiculoGuia ModeloAplicacaoControladorVeiculoGuia { get; }

    /// <summary>
    /// Obtém ou define o valor do tempo de trabalho total.
    /// </summary>
    public float? TrabalhoTotal
    {
        get => this.trabalhoTotal;
        set
        {
            // Nullable.Equals treats two nulls as equal, so assigning the same value (or null over
            // null) raises no change notification.
            if (Nullable.Equals(this.trabalhoTotal, value))
            {
                return;
            }

            this.trabalhoTotal = value;
            // The notification fires only after the field holds the new value, so bound views read
            // the updated total.
            this.OnPropertyChanged(nameof(this.TrabalhoTotal));
        }
    }

    /// <summary>
    /// Obtém o comando da tela de alarmes.
    /// </summary>
    public ICommand ComandoTelaAlarmes { get; }

    /// <summary>
    /// Obtém o comando de sair da tela.
    /// </summary>
    public ICommand ComandoSair { get; }

    /// <inheritdoc/>
    protected override Task OnRunStarting(ICommand initializeControlador)
    {
        // The initialization command runs before the indicators are read, so the total is taken
        // from their state after initialization.
        initializeControlador.Execute(null);
        // The total is working time plus stopped time, e.g. 120 + 30 = 150. It is computed once
        // per run start, and nothing in this class recomputes it when the indicators change later.
        this.TrabalhoTotal = this.ModeloAplicacaoControladorVeiculoGuia.IndicadoresParaTela.TempoTrabalhando + this.ModeloAplicacaoControladorVeiculoGuia.IndicadoresParaTela.TempoParado;
        return Task.CompletedTask;
    }

    private async Task FuncaoComandoTelaAlarmes()
    {
        // With no selected job the command does nothing. Otherwise a new alarm presenter is
        // created and receives the job's identity.
        if (this.ModeloAplicacaoControladorVeiculoGuia.TrabalhoSelecionado is not null)
        {
            await this.navigationController.PushAsync(this.fabricaTelaAlarmes.Create(), this.ModeloAplicacaoControladorVeiculoGuia.TrabalhoSelecionado.Identidade).WithSync();
        }
    }
}
