namespace Belnedex.Revit.Domain.ValueObjects;

/// <summary>
/// 値オブジェクトに関連するメッセージ
/// </summary>
public static class VOMessage
{
    /// <summary>
    /// 単位が不適正
    /// </summary>
    public const string InvalidUnit = "非対応の単位";

    /// <summary>
    /// 値が不適正（無限大、NaN、負など）
    /// </summary>
    public const string InvalidValue = "無効な値";
}
