namespace Belnedex.Extensions;

/// <summary>
/// bool の拡張メソッド
/// </summary>
public static class BoolExt
{
    /// <summary>
    /// 否定
    /// </summary>
    public static bool Not(this bool value) => !value;
}
