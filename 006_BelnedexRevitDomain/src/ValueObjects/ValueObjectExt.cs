namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 値オブジェクトの拡張メソッド
/// </summary>
public static class ValueObjectExt
{
    /// <summary>
    /// 値が無い（null または NullVO）かどうか
    /// </summary>
    public static bool IsNull(this ValueObjectBase? vo) => vo is null || vo is NullVO;
}
