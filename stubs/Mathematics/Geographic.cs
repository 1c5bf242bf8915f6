// Stand-in for the Solribex platform: replaces Solribex.Mathematics.Model.Geographic (lat/lon points, polygons and
// lines, metre offsets, and UTM relative to an origin point, projected through ProjNET on WGS 84).
using System.Collections;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;
using Solribex.Mathematics.Model.Dimensions.Length;
using Solribex.Mathematics.Model.Dimensions.PlaneAngle;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace Solribex.Mathematics.Model.Geographic;

/// <summary>A WGS 84 position.</summary>
public readonly record struct Position2D(ArcDegree Latitude, ArcDegree Longitude)
{
    /// <summary>This position in metres east (X) and north (Y) of the zone's origin.</summary>
    public PositionUtm2D ToUtm(UtmZoneRelative zone) => zone.Project(this);
}

/// <summary>A planar position in metres (X east, Y north), e.g. a UTM offset or an antenna offset.</summary>
public readonly record struct PositionUtm2D(Metre X, Metre Y)
{
    public static PositionUtm2D Zero { get; } = new(Metre.Zero, Metre.Zero);

    public Point2D ToMetrePoint() => new(X.Value, Y.Value);
}

/// <summary>The UTM zone (WGS 84) holding an origin point, with coordinates relative to that point: the origin is (0, 0).</summary>
public sealed class UtmZoneRelative
{
    private static readonly CoordinateTransformationFactory TransformationFactory = new();
    private readonly MathTransform transform;
    private readonly double originEasting;
    private readonly double originNorthing;

    public UtmZoneRelative(Position2D origin)
    {
        var latitude = origin.Latitude.Value;
        var longitude = origin.Longitude.Value;
        if (double.IsNaN(latitude) || double.IsNaN(longitude) || Math.Abs(latitude) > 90)
        {
            throw new ArgumentOutOfRangeException(nameof(origin), origin, "Not a WGS 84 position.");
        }
        var normalized = longitude - 360 * Math.Floor((longitude + 180) / 360);
        var zone = Math.Min(60, (int)Math.Floor((normalized + 180) / 6) + 1);
        var utm = ProjectedCoordinateSystem.WGS84_UTM(zone, latitude >= 0);
        transform = TransformationFactory.CreateFromCoordinateSystems(GeographicCoordinateSystem.WGS84, utm).MathTransform;
        (originEasting, originNorthing) = transform.Transform(longitude, latitude);
    }

    internal PositionUtm2D Project(Position2D position)
    {
        var (easting, northing) = transform.Transform(position.Longitude.Value, position.Latitude.Value);
        return new PositionUtm2D(new Metre(easting - originEasting), new Metre(northing - originNorthing));
    }
}

/// <summary>A closed WGS 84 outline (its vertices in order).</summary>
public readonly struct GeoPolygon2D(Position2D[] points) : IEnumerable<Position2D>
{
    private Position2D[] Points => points ?? [];

    public int Length => Points.Length;

    public Position2D this[int index] => Points[index];

    public PolygonUtm2D ToUtm(UtmZoneRelative zone) => new([.. Points.Select(zone.Project)]);

    public IEnumerator<Position2D> GetEnumerator() => ((IEnumerable<Position2D>)Points).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>An open WGS 84 line (its vertices in order).</summary>
public readonly struct GeoPolyLine2D(Position2D[] points) : IEnumerable<Position2D>
{
    public IEnumerator<Position2D> GetEnumerator() => ((IEnumerable<Position2D>)(points ?? [])).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>A polygon in metres relative to a <see cref="UtmZoneRelative"/> origin.</summary>
public sealed class PolygonUtm2D
{
    private readonly PositionUtm2D[] points;

    internal PolygonUtm2D(PositionUtm2D[] points)
    {
        this.points = points;
    }

    public Polygon2D ToMetrePolygon() => new(new PolyLine2D([.. points.Select(p => p.ToMetrePoint())]));
}
