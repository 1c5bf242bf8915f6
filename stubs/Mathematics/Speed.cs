// Stand-in for the Solribex platform: replaces the linear and angular speed units of Solribex.Mathematics.Model.Dimensions.
namespace Solribex.Mathematics.Model.Dimensions.Speed;

public readonly record struct KilometrePerHour(double Value);

public readonly record struct ArcDegreePerSecond(double Value);
