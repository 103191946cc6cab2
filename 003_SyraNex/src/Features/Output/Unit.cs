namespace SyraNex.Features.Output
{
    /// <summary>
    /// 単位設定
    /// </summary>
    public class Unit
    {
        /// <summary>
        /// UnitのID
        /// </summary>
        public string Id { get; set; } = "";

        /// <summary>
        /// Unitのタイプ
        /// </summary>
        public string Type { get; set; } = "";

        /// <summary>
        /// 単位の表記
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// 単位名
        /// </summary>
        public string Value { get; set; } = "";
    }
}
