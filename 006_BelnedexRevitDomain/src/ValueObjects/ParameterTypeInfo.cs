/*
 * Identifies a parameter by one key chosen by priority. A BIPKey other than Default makes it
 * built-in; otherwise a non-blank GUID makes it shared, a non-blank name makes it a family
 * parameter, and none gives Unknown. Equality and hashing follow only the chosen key and its type.
 */
namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// パラメータのキー情報。組込みは BIPKey、共有は GUID、ファミリは名前がキーで、等価判定もそのキーで行う
/// </summary>
public sealed class ParameterTypeInfo : ValueObjectBase
{
    private readonly BIPKey _bipKey;
    private readonly string? _guid;
    private readonly string _name;

    private ParameterTypeInfo(BIPKey bipKey, string? guid, string name)
    {
        _bipKey = bipKey;
        _guid = guid;
        _name = name;
    }

    public static ParameterTypeInfo Create(BIPKey bipKey, string? guid, string name) => new(bipKey, guid, name);

    public bool IsBuiltIn => GetKeyType() == ParameterKeyTypes.BuiltInParameter;

    public bool IsShared => GetKeyType() == ParameterKeyTypes.SharedParameter;

    public ParameterKeyTypes GetKeyType() => GetKeyType(out _);

    /// <summary>
    /// キーの種類を判定する。BIPKey、GUID、名前の順に見る
    /// </summary>
    /// <param name="key">組込みは BuiltInParameter の数値、共有は GUID、ファミリは名前の文字列</param>
    public ParameterKeyTypes GetKeyType(out string key)
    {
        // For example, BIPKey -1 with GUID text and the name "Width" skips this branch and returns
        // SharedParameter with the GUID as its key.
        if (_bipKey != BIPKey.Default)
        {
            key = _bipKey.Value.ToString();
            return ParameterKeyTypes.BuiltInParameter;
        }
        if (!string.IsNullOrWhiteSpace(_guid))
        {
            key = _guid!;
            return ParameterKeyTypes.SharedParameter;
        }
        if (!string.IsNullOrWhiteSpace(_name))
        {
            key = _name;
            return ParameterKeyTypes.FamilyParameter;
        }
        key = string.Empty;
        return ParameterKeyTypes.Unknown;
    }

    protected override IEnumerable<object?> GetEqualityComponents()
    {
        // Only the key type and key are yielded, so two built-in infos with the same BIPKey but
        // different names are equal.
        var keyType = GetKeyType(out var key);
        yield return keyType;
        // GUID は書式（大文字小文字、括弧）が違っても同じ値なら同じキー
        yield return keyType == ParameterKeyTypes.SharedParameter && Guid.TryParse(key, out var guid) ? (object)guid : key;
    }

    public override string ToString() => $"{GetKeyType(out var key)}:{key} {_name}";
}
