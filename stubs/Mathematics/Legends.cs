// Stand-in for the Solribex platform: replaces Solribex.Mathematics.Model.Legends (the legend contract, legend
// entries and the fixed / colour-list legends the navigation screens give the device collections).
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Mathematics.Model.Legends;

/// <summary>Maps a value to its colour.</summary>
public interface Legend
{
    Color GetColor(float value);
}

/// <summary>One level of a legend: values from <see cref="MinValue"/> up to <see cref="MaxValue"/> take <see cref="Color"/>.</summary>
public sealed record Legenda(Color Color, float MinValue, float MaxValue);

/// <summary>Gives every value the same colour and paint.</summary>
public sealed class LegendaFixa(Color color, Paint paint) : LegendWithPaint
{
    public Color GetColor(float value) => color;

    public Paint GetPaint(float value) => paint;
}

/// <summary>
/// Spreads the colours evenly from <c>minValue</c> (first colour) to <c>maxValue</c> (last colour); a value takes the
/// nearest colour, values outside the interval the colour of its end. With only the colours, value i takes colour i.
/// </summary>
public sealed class LegendaCustomColorStrategy(Color[] colors, float minValue, float maxValue, float paintSize) : LegendWithPaint
{
    public LegendaCustomColorStrategy(Color[] colors)
        : this(colors, 0, colors.Length - 1, 1)
    {
    }

    public Color GetColor(float value)
    {
        if (maxValue <= minValue || float.IsNaN(value))
        {
            return colors[0];
        }
        var fraction = Math.Clamp((value - minValue) / (maxValue - minValue), 0f, 1f);
        return colors[(int)MathF.Round(fraction * (colors.Length - 1))];
    }

    public Paint GetPaint(float value) => new(paintSize, GetColor(value));
}
