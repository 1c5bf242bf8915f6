// Stand-in for the Solribex platform: replaces the platform's job manager (Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho):
// it lists the store's jobs and returns the one selected (going back returns nothing).
using System.Globalization;
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarTrabalho;

/// <summary><see cref="Trabalhos"/> lists the jobs; <see cref="ComandoSelecionar"/>, with a job's number or name, ends the screen with that job.</summary>
public class ModeloApresentacaoGerenciamentoTrabalho : PresentationModelBase<IdentidadeTrabalho, IdentidadeTrabalho>
{
    private readonly Bus bus;
    private readonly MessageDialog messageDialog;

    public ModeloApresentacaoGerenciamentoTrabalho(Bus bus, MessageDialog messageDialog)
    {
        this.bus = bus;
        this.messageDialog = messageDialog;
        ComandoSelecionar = new SynchronizedCommand(Selecionar);
    }

    public Trabalho[] Trabalhos { get; private set; } = [];

    public ICommand ComandoSelecionar { get; }

    protected override async Task OnRunStarting(IdentidadeTrabalho input)
    {
        var consulta = await bus.Send(new ObterTodosTrabalhos()).WithSync();
        Trabalhos = consulta.TryGetValue(out var trabalhos, out _) ? trabalhos : [];
    }

    private async Task Selecionar(object parametro)
    {
        var texto = Convert.ToString(parametro, CultureInfo.InvariantCulture)?.Trim();
        var trabalho = Trabalhos.FirstOrDefault(t => t.Identidade.Valor.ToString(CultureInfo.InvariantCulture) == texto
            || string.Equals(t.Nome, texto, StringComparison.OrdinalIgnoreCase));
        if (trabalho is null)
        {
            await messageDialog.ShowAsync($"Trabalho não encontrado: {texto}", null, EventLevel.Error).WithSync();
            return;
        }
        await Finish(trabalho.Identidade).WithSync();
    }
}
