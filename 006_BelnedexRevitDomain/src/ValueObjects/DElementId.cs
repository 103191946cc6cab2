namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// Revit 要素の Id。値が同じなら等価
/// </summary>
public sealed class DElementId : ValueObjectBase
{
    /// <summary>
    /// まだ Revit 要素を持たないことを表す Id（-1）
    /// </summary>
    public static readonly DElementId Unknown = new(-1);

    private DElementId(long value)
    {
        Value = value;
    }

    public static DElementId Create(long value) => new(value);

    public long Value { get; }

    protected override IEnumerable<object?> GetEqualityComponents() => [Value];

    public override string ToString() => Value.ToString();
}
