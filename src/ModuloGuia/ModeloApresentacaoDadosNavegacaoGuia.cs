namespace Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.ModuloGuia;

using System.Threading.Tasks;
using Solribex;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDoDispositivo.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

/// <summary>
/// Classe que representa o modelo de visualização da interface com o usuário de dados referentes ao guia paralelo.
/// </summary>
public class ModeloApresentacaoDadosNavegacaoGuia : PresentationModelBase<Void, Void>
{
    /// <inheritdoc />
    protected override Task OnRunStarting(Void input) => Task.CompletedTask;
}
