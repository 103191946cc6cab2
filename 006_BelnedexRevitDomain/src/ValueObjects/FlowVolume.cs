/*
 * Volume flow in m3/h, m3/min or m3/s; for example, 2 m3/min equals 2 × 60 = 120 m3/h.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 体積流量。基準単位は m3/h
/// </summary>
public sealed class FlowVolume : QuantityVO<FlowVolumeUnit>
{
    private static readonly Dictionary<FlowVolumeUnit, double> Factors = new()
    {
        [FlowVolumeUnit.CubicMetersPerHour] = 1,
        [FlowVolumeUnit.CubicMetersPerMinute] = 60,
        [FlowVolumeUnit.CubicMetersPerSecond] = 3600,
    };

    public FlowVolume(double value, FlowVolumeUnit unit) : base(value, unit, Factors) { }
}
