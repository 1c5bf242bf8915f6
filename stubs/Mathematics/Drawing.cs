// Stand-in for the Solribex platform: replaces Solribex.Mathematics.Model.Drawing (colours, paints, colour ranges,
// the legend-with-paint contract the map renderer colours geometry with).
using Solribex.Mathematics.Model.Legends;

namespace Solribex.Mathematics.Model.Drawing;

/// <summary>An ARGB colour; components given as ints are clamped to 0..255.</summary>
public readonly record struct Color
{
    public Color(int red, int green, int blue)
        : this(255, red, green, blue)
    {
    }

    public Color(int alpha, int red, int green, int blue)
    {
        Alpha = (byte)Math.Clamp(alpha, 0, 255);
        Red = (byte)Math.Clamp(red, 0, 255);
        Green = (byte)Math.Clamp(green, 0, 255);
        Blue = (byte)Math.Clamp(blue, 0, 255);
    }

    public byte Alpha { get; }

    public byte Red { get; }

    public byte Green { get; }

    public byte Blue { get; }
}

public static class Colors
{
    public static Color Red { get; } = new(255, 0, 0);

    public static Color Yellow { get; } = new(255, 255, 0);

    public static Color Green { get; } = new(0, 255, 0);

    public static Color Blue { get; } = new(0, 0, 255);
}

/// <summary>How a geometry is drawn: stroke size, colour and whether it is filled.</summary>
public readonly record struct Paint
{
    public Paint(float size, Color color, bool isSolid = true)
    {
        Size = size;
        Color = color;
        Fill = isSolid;
    }

    public float Size { get; }

    public Color Color { get; }

    public bool Fill { get; }
}

/// <summary>A legend entry: the values from <see cref="MinValue"/> to <see cref="MaxValue"/> take this colour and paint.</summary>
public sealed record ColorRange(Color Color, Paint Paint, float MinValue, float MaxValue);

/// <summary>A legend that also gives the paint for a value.</summary>
public interface LegendWithPaint : Legend
{
    Paint GetPaint(float value);
}
