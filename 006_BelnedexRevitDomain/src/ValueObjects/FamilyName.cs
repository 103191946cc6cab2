/*
 * Wraps a family name string as a value object compared by that string, with Null standing for the
 * empty name.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// ファミリ名。文字列として扱える
/// </summary>
public sealed class FamilyName : ValueObjectBase
{
    /// <summary>
    /// 名前の無いファミリ（空文字列）
    /// </summary>
    public static readonly FamilyName Null = new(string.Empty);

    private readonly string _name;

    private FamilyName(string name)
    {
        _name = name;
    }

    public static FamilyName Create(string name) => new(name);

    /// <summary>
    /// Lets a FamilyName be passed where a string is expected; a null FamilyName throws here.
    /// </summary>
    public static implicit operator string(FamilyName name) => name._name;

    protected override IEnumerable<object?> GetEqualityComponents() => [_name];

    public override string ToString() => _name;
}
