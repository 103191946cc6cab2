/*
 * Voltage quantity whose table gives volts per one of each unit, passed with the value and unit to
 * the base quantity.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 電圧。基準単位は V
/// </summary>
public sealed class Voltage : QuantityVO<VoltageUnit>
{
    /// <summary>
    /// By this table 2 kV corresponds to 2 × 1e3 = 2000 V, and 500 mV to 0.5 V.
    /// </summary>
    private static readonly Dictionary<VoltageUnit, double> Factors = new()
    {
        [VoltageUnit.Volt] = 1,
        [VoltageUnit.Millivolt] = 1e-3,
        [VoltageUnit.Kilovolt] = 1e3,
    };

    public Voltage(double value, VoltageUnit unit) : base(value, unit, Factors) { }
}
