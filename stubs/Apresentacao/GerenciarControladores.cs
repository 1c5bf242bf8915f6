// Stand-in for the Solribex platform: replaces the platform's implement-offset screens
// (Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores): each edits an offset in metres and returns it.
using System.Windows.Input;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores;

/// <summary>Edits <see cref="Deslocamento"/> (metres); <see cref="ComandoSalvar"/> returns it, going back returns nothing.</summary>
public abstract class ModeloApresentacaoConfiguracaoDeslocamentoImplemento : PresentationModelBase<Metre?, Metre?>
{
    protected ModeloApresentacaoConfiguracaoDeslocamentoImplemento()
    {
        ComandoSalvar = new SynchronizedCommand(() => Finish(new Metre(Deslocamento)));
    }

    public double Deslocamento { get; set; }

    public ICommand ComandoSalvar { get; }

    protected override Task OnRunStarting(Metre? input)
    {
        Deslocamento = input?.Value ?? 0;
        return Task.CompletedTask;
    }
}

public class ModeloApresentacaoConfiguracaoDeslocamentoHorizontalImplemento : ModeloApresentacaoConfiguracaoDeslocamentoImplemento
{
}

public class ModeloApresentacaoConfiguracaoDeslocamentoVerticalImplemento : ModeloApresentacaoConfiguracaoDeslocamentoImplemento
{
}
