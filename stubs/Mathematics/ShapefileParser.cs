// Stand-in for the Solribex platform: replaces Solribex.Mathematics.Infraestrutura.Shapefile (reads a .shp + .dbf pair
// through NetTopologySuite.IO.Esri.Shapefile).
using NetTopologySuite.Geometries;
using Solribex.Mathematics.Model.GeoMapping;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace Solribex.Mathematics.Infraestrutura.Shapefile;

public static class ShapefileParser
{
    /// <summary>Reads every record (the reader gives multi-geometries): polygons become <see cref="PolygonShape"/>, lines
    /// <see cref="PolyLineShape"/>; other kinds are skipped.</summary>
    public static ShapeMap ReadShapeFile(Stream shpStream, Stream dbfStream)
    {
        var shapes = new List<Shape>();
        foreach (var feature in global::NetTopologySuite.IO.Esri.Shapefile.ReadAllFeatures(shpStream, dbfStream))
        {
            switch (feature.Geometry)
            {
                case MultiPolygon multiPolygon:
                    shapes.Add(new PolygonShape([.. multiPolygon.Geometries.OfType<Polygon>().Select(ToPolygon)]));
                    break;
                case MultiLineString multiLine:
                    shapes.Add(new PolyLineShape([.. multiLine.Geometries.OfType<LineString>().Select(ToPolyLine)]));
                    break;
            }
        }
        return new ShapeMap(shapes);
    }

    private static Polygon2D ToPolygon(Polygon polygon) => new(ToPolyLine(polygon.Shell));

    private static PolyLine2D ToPolyLine(LineString line) => new(line.Coordinates.Select(c => new Point2D(c.X, c.Y)).ToArray());
}
