// Stand-in for the Solribex platform: replaces the plane-angle unit of Solribex.Mathematics.Model.Dimensions.
namespace Solribex.Mathematics.Model.Dimensions.PlaneAngle;

public readonly record struct ArcDegree(double Value);
