/*
 * A string value compared by ordinal equality, so values that differ only in case are unequal; a
 * null string is accepted.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 文字列の値
/// </summary>
public sealed class TextVO : ValueObjectBase
{
    private readonly string _value;

    public TextVO(string value)
    {
        _value = value;
    }

    public string GetValue() => _value;

    protected override IEnumerable<object?> GetEqualityComponents() => [_value];

    public override string ToString() => _value;
}
