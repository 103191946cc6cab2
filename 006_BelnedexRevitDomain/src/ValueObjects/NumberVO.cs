/*
 * A unitless number that rejects NaN and infinity. Equality rounds to six decimals, so 0.1 + 0.2
 * equals 0.3.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 単位の無い数値
/// </summary>
public sealed class NumberVO : ValueObjectBase
{
    private readonly double _value;

    public NumberVO(double value)
    {
        _value = CheckValue(value);
    }

    public double GetValue() => _value;

    protected override IEnumerable<object?> GetEqualityComponents() => [ForCompare(_value)];

    public override string ToString() => _value.ToString();
}
