// Stand-in for the Solribex platform: replaces the length unit of Solribex.Mathematics.Model.Dimensions.
namespace Solribex.Mathematics.Model.Dimensions.Length;

public readonly record struct Metre(double Value)
{
    public static Metre Zero { get; } = new(0d);
}
