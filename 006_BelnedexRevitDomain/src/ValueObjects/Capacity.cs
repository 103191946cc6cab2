/*
 * Power capacity in W, kW or MW; for example, 2 kW equals 2000 W through the factor 1e3.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 電源・機器などの容量。基準単位は W
/// </summary>
public sealed class Capacity : QuantityVO<CapacityUnit>
{
    private static readonly Dictionary<CapacityUnit, double> Factors = new()
    {
        [CapacityUnit.Watt] = 1,
        [CapacityUnit.Kilowatt] = 1e3,
        [CapacityUnit.Megawatt] = 1e6,
    };

    public Capacity(double value, CapacityUnit unit) : base(value, unit, Factors) { }
}
