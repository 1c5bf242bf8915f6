/*
 * Tests the two legend strategies by comparing `GetColor`, `GetPaint` and `GetRanges` with
 * hand-worked values. `LegendaAbsCustomStrategy` picks a colour by the value's absolute size,
 * stepping from blue to red in equal bands. `LegendaCustomColorCustomValuesStrategy` mirrors a
 * list of thresholds around zero and uses a default colour below the first one.
 */
using Solribex.Maquina.Controladores.ModeloApresentacao.Aplicativos.Veiculo.Legendas;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Legends;

namespace Solribex.Maquina.Controladores.ModeloApresentacao.Test;

/// <summary>The two legend strategies of our own code.</summary>
public class LegendasTestes
{
    private static readonly Color Azul = new(0, 0, 255);
    private static readonly Color Vermelho = new(255, 0, 0);

    [Theory]
    [InlineData(1f, 0, 0, 255)]
    [InlineData(-3f, 51, 0, 204)]
    [InlineData(5f, 102, 0, 153)]
    [InlineData(7.9f, 153, 0, 102)]
    [InlineData(8f, 255, 0, 0)]
    [InlineData(-500f, 255, 0, 0)]
    public void Abs_CoresPorFaixaDoValorAbsoluto(float valor, int r, int g, int b)
    {
        // Bounds 0 to 10 give bands 2 wide whose colours step by 51 in red and blue. For example,
        // -3 has absolute value 3 and lands in 2–4, giving (51, 0, 204). Values from 8 up, such as
        // -500, are red.
        var legenda = new LegendaAbsCustomStrategy(Azul, Vermelho, 0, 10, 2, 5, true);

        Assert.Equal(new Color(r, g, b), legenda.GetColor(valor));
        // Calling through the `Legend` base type must give the same colour as the strategy's own
        // method.
        Assert.Equal(new Color(r, g, b), ((Legend)legenda).GetColor(valor));
        // The paint carries width 2 and the `true` flag passed to the constructor.
        Assert.Equal(new Paint(2, new Color(r, g, b), true), legenda.GetPaint(valor));
    }

    [Fact]
    public void Abs_FaixasPaintFixoNiveisEValidacao()
    {
        // With `false`, every range's paint carries `false`, as checked on the last range below.
        var legenda = new LegendaAbsCustomStrategy(Azul, Vermelho, 0, 10, 2, 5, false);
        // One range a level, each where GetColor gives its colour.
        Assert.Equal(
            [(float.MinValue, 2f, Azul), (2f, 4f, new Color(51, 0, 204)), (4f, 6f, new Color(102, 0, 153)), (6f, 8f, new Color(153, 0, 102)), (8f, float.MaxValue, Vermelho)],
            legenda.GetRanges().Select(r => (r.MinValue, r.MaxValue, r.Color)));
        Assert.Equal(new Paint(2, Vermelho, false), legenda.GetRanges().Last().Paint);

        var paint = new Paint(4, Colors.Red, true);
        // When a `Paint` is passed in, `GetPaint` returns that paint whatever the value.
        Assert.Equal(paint, new LegendaAbsCustomStrategy(Azul, Vermelho, 0, 10, 2, 5, paint).GetPaint(1));
        // A fifth argument of 0 gives 255 levels.
        Assert.Equal(255, new LegendaAbsCustomStrategy(Azul, Vermelho, 0, 10, 2, 0, true).GetLevels());

        // Equal bounds and a minimum above the maximum are both rejected at construction.
        Assert.Throws<InvalidOperationException>(() => new LegendaAbsCustomStrategy(Azul, Vermelho, 10, 10, 2, 5, true));
        Assert.Throws<InvalidOperationException>(() => new LegendaAbsCustomStrategy(Azul, Vermelho, 10, 0, 2, 5, new Paint(1, Azul)));
    }

    [Theory]
    [InlineData(0.05f, "cinza")]
    [InlineData(0.2f, "verde")]
    [InlineData(-0.2f, "verde")]
    [InlineData(0.3f, "verde")]
    [InlineData(0.5f, "amarelo")]
    [InlineData(-0.5f, "amarelo")]
    public void ValoresCustom_FaixasSimetricas(float valor, string cor)
    {
        var cores = new Dictionary<string, Color> { ["cinza"] = new(128, 128, 128), ["verde"] = new(0, 255, 0), ["amarelo"] = new(255, 255, 0) };
        // Grey below 0.1 in absolute value, green up to 0.3, yellow beyond. Exactly 0.3 still
        // gives green, so each threshold belongs to the band below it.
        var legenda = new LegendaCustomColorCustomValuesStrategy(cores["cinza"], [(0.1f, cores["verde"]), (0.3f, cores["amarelo"])]);

        Assert.Equal(cores[cor], legenda.GetColor(valor));
        // The paint here has width 0 and the flag `true`.
        Assert.Equal(new Paint(0, cores[cor], true), legenda.GetPaint(valor));
    }

    [Fact]
    public void ValoresCustom_FaixasOrdenadas_SemValoresUmaFaixaDaCorPadrao()
    {
        var verde = new Color(0, 255, 0);
        var amarelo = new Color(255, 255, 0);
        // Thresholds given out of order come back sorted and mirrored into negative ranges. The
        // default-colour gap between -0.1 and 0.1 is not listed as a range.
        var legenda = new LegendaCustomColorCustomValuesStrategy(Azul, [(0.3f, amarelo), (0.1f, verde)]);

        Assert.Equal(
            [(float.MinValue, -0.3f, amarelo), (-0.3f, -0.1f, verde), (0.1f, 0.3f, verde), (0.3f, float.MaxValue, amarelo)],
            legenda.GetRanges().Select(r => (r.MinValue, r.MaxValue, r.Color)));

        // With no thresholds, one range covers every float and takes the default colour.
        var vazia = new LegendaCustomColorCustomValuesStrategy(Azul, []);
        Assert.Equal((float.MinValue, float.MaxValue, Azul), vazia.GetRanges().Select(r => (r.MinValue, r.MaxValue, r.Color)).Single());
        Assert.Equal(Azul, vazia.GetColor(1));
    }
}
