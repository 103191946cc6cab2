/*
 * Has no equality components, so any two instances are equal, and it prints as an empty string.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 値が無いことを表す値オブジェクト。NullVO 同士は等価
/// </summary>
public sealed class NullVO : ValueObjectBase
{
    protected override IEnumerable<object?> GetEqualityComponents() => [];

    public override string ToString() => string.Empty;
}
