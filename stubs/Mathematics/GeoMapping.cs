// Stand-in for the Solribex platform: replaces Solribex.Mathematics.Model.GeoMapping (the shapes a shapefile holds).
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace Solribex.Mathematics.Model.GeoMapping;

/// <summary>The shapes read from a shapefile, one per record.</summary>
public sealed class ShapeMap(IReadOnlyList<Shape> shapes)
{
    public IReadOnlyList<Shape> Shapes { get; } = shapes;
}

public abstract class Shape
{
}

/// <summary>A polygon record: its polygons' outer rings, X = longitude, Y = latitude for geographic files.</summary>
public sealed class PolygonShape(Polygon2D[] polygons) : Shape
{
    public Polygon2D[] Polygons { get; } = polygons;
}

/// <summary>A polyline record: its parts, X = longitude, Y = latitude for geographic files.</summary>
public sealed class PolyLineShape(PolyLine2D[] polyLines) : Shape
{
    public PolyLine2D[] PolyLines { get; } = polyLines;
}
