namespace SyraNex.Features.Option
{
    /// <summary>
    /// オプション画面ビヘイビア
    /// </summary>
    public class bhvOption : Common.WindowBehavior<frmOption> { }
}
