/*
 * Base for quantities with units. It stores the value and unit as given, converts through a
 * per-type factor table to the unit whose factor is 1, and compares by that converted value
 * rounded to six decimals.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 単位付きの量の基底。値は基準単位（倍率 1 の単位）に換算して比較するので、1 m と 1000 mm は等価
/// </summary>
public abstract class QuantityVO<TUnit> : ValueObjectBase where TUnit : struct, Enum
{
    private readonly double _value;
    private readonly TUnit _unit;
    private readonly IReadOnlyDictionary<TUnit, double> _factors;

    /// <param name="factors">各単位から基準単位への倍率。載っていない単位（Undefined など）は受け付けない</param>
    protected QuantityVO(double value, TUnit unit, IReadOnlyDictionary<TUnit, double> factors)
    {
        if (!factors.ContainsKey(unit))
        {
            throw new ArgumentException(VOMessage.InvalidUnit, nameof(unit));
        }
        _value = CheckValue(value);
        _unit = unit;
        _factors = factors;
    }

    /// <summary>
    /// 指定単位での値
    /// </summary>
    protected double In(TUnit unit) => _value * _factors[_unit] / _factors[unit];

    /// <summary>
    /// 単位名（列挙子の名前）で指定した単位での値。未対応の単位名は ArgumentException
    /// </summary>
    public double GetValueInUnit(string unit)
    {
        // For a Dimension of 2 m, asking for "Millimeter" gives 2 × 1000 / 1 = 2000. A name that
        // fails to parse, or parses to a unit with no factor, throws.
        if (!Enum.TryParse(unit, out TUnit parsed) || !_factors.ContainsKey(parsed))
        {
            throw new ArgumentException($"{VOMessage.InvalidUnit}: {unit}", nameof(unit));
        }
        return In(parsed);
    }

    protected override IEnumerable<object?> GetEqualityComponents() => [ForCompare(_value * _factors[_unit])];

    public override string ToString() => $"{_value} {_unit}";
}
