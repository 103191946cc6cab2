/*
 * Weight quantity whose table gives kilograms per one of each unit, passed with the value and unit
 * to the base quantity.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 重さ。基準単位は kg
/// </summary>
public sealed class Weight : QuantityVO<WeightUnit>
{
    /// <summary>
    /// Pound and ounce use the international avoirdupois factors, so 2 lb corresponds to 0.90718474
    /// kg and 16 oz to one pound.
    /// </summary>
    private static readonly Dictionary<WeightUnit, double> Factors = new()
    {
        [WeightUnit.Kilogram] = 1,
        [WeightUnit.Gram] = 1e-3,
        [WeightUnit.Pound] = 0.45359237,
        [WeightUnit.Ounce] = 0.028349523125,
    };

    public Weight(double value, WeightUnit unit) : base(value, unit, Factors) { }
}
