/*
 * Wraps a built-in parameter's numeric value as a value object compared by that number, with
 * Default meaning no built-in key.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 組込みパラメータ（BuiltInParameter）の値をキーとして持つ
/// </summary>
public sealed class BIPKey : ValueObjectBase
{
    /// <summary>
    /// 組込みパラメータでないことを表すキー（BuiltInParameter.INVALID の -1）
    /// </summary>
    public static readonly BIPKey Default = new(-1);

    public BIPKey(long value)
    {
        Value = value;
    }

    public long Value { get; }

    protected override IEnumerable<object?> GetEqualityComponents() => [Value];

    public override string ToString() => Value.ToString();
}
