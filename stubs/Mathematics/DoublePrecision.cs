// Stand-in for the Solribex platform: replaces Solribex.Mathematics.Model.Geometry.DoublePrecision (planar points,
// lines and polygons in double precision).
namespace Solribex.Mathematics.Model.Geometry.DoublePrecision;

public readonly record struct Point2D(double X, double Y)
{
    public static Point2D Zero { get; } = new(0d, 0d);

    public double Distance(Point2D other) => Math.Sqrt((X - other.X) * (X - other.X) + (Y - other.Y) * (Y - other.Y));
}

public sealed class PolyLine2D(Point2D[] points)
{
    public Point2D[] Points { get; } = points ?? [];
}

public sealed class Polygon2D(PolyLine2D polyLine2D)
{
    /// <summary>The outline (vertices in order).</summary>
    public PolyLine2D PolyLine2D { get; } = polyLine2D;
}
