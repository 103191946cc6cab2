namespace SyraNex.Model
{
    /// <summary>
    /// オプションXMLのオブジェクトモデル定義
    /// </summary>
    public class OptionSetting
    {
        /// <summary>
        /// オプションの自動更新チェックが設定されているかどうか？
        /// </summary>
        public bool StartingUpdateChecked { get; set; }
    }
}
