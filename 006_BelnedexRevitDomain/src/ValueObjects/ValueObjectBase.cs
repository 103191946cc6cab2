/*
 * Gives value objects equality based on their runtime type and an ordered list of components that
 * each subclass supplies. Equals, GetHashCode and the operators all derive from those components.
 * The numeric helpers reject NaN and infinity and round to six decimals for comparing.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 値オブジェクトの基底。同じ型で等価成分がすべて等しいとき等価とみなす
/// </summary>
public abstract class ValueObjectBase : IEquatable<ValueObjectBase>
{
    /// <summary>
    /// 等価判定に使う成分
    /// </summary>
    protected abstract IEnumerable<object?> GetEqualityComponents();

    public bool Equals(ValueObjectBase? other)
    {
        // The exact type match means a Dimension never equals a Capacity, even with equal
        // components.
        if (other is null || other.GetType() != GetType()) return false;
        return GetEqualityComponents().SequenceEqual(other.GetEqualityComponents());
    }

    public override bool Equals(object? obj) => Equals(obj as ValueObjectBase);

    /// <summary>
    /// The hash starts from the type's hash and folds in each component as hash × 31 + component
    /// hash, with null counting as 0.
    /// </summary>
    public override int GetHashCode()
        => GetEqualityComponents().Aggregate(GetType().GetHashCode(), (hash, c) => unchecked(hash * 31 + (c?.GetHashCode() ?? 0)));

    public static bool operator ==(ValueObjectBase? left, ValueObjectBase? right) => left is null ? right is null : left.Equals(right);

    public static bool operator !=(ValueObjectBase? left, ValueObjectBase? right) => !(left == right);

    /// <summary>
    /// 数値の値オブジェクトが受け付けない値（NaN、無限大）を弾く
    /// </summary>
    protected static double CheckValue(double value)
    {
        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            throw new ArgumentException(VOMessage.InvalidValue, nameof(value));
        }
        return value;
    }

    /// <summary>
    /// 単位換算の誤差を吸収するため、比較は小数6桁に丸めた値で行う
    /// </summary>
    protected static double ForCompare(double value) => Math.Round(value, 6);
}
