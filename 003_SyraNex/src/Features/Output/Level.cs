namespace SyraNex.Features.Output
{
    /// <summary>
    /// 階
    /// </summary>
    /// 
    public class Level : ElementBase
    {
        /// <summary>
        /// ビルディングストーリーを有効にする
        /// </summary>
        public bool IsBuildingStory { get; set; } = false;

        /// <summary>
        /// 基準階にする
        /// </summary>
        public bool IsGroundLevel { get; set; } = false;

        /// <summary>
        /// 標高
        /// </summary>
        public string ProjectElevation { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Level()
        {
        }

        /// <summary>
        /// データを削除する
        /// </summary>
        public override void Dispose()
        {
            // A level holds only flags and an elevation text, so disposal only defers to the base
            // class.
            base.Dispose();
        }
    }
}
