/*
 * Frequency in Hz, kHz or MHz; for example, 1.5 kHz compares equal to 1500 Hz through the factor
 * 1e3.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 周波数。基準単位は Hz
/// </summary>
public sealed class Frequency : QuantityVO<FrequencyUnit>
{
    private static readonly Dictionary<FrequencyUnit, double> Factors = new()
    {
        [FrequencyUnit.Hertz] = 1,
        [FrequencyUnit.Kilohertz] = 1e3,
        [FrequencyUnit.Megahertz] = 1e6,
    };

    public Frequency(double value, FrequencyUnit unit) : base(value, unit, Factors) { }
}
