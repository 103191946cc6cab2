namespace SyraNex.Features.Output
{
    /// <summary>
    /// 通り芯
    /// </summary>
    /// 
    public class Grid : ElementBase
    {
        /// <summary>
        /// 位置情報
        /// </summary>
        public Location Location { get; set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Grid()
        {
        }

        /// <summary>
        /// データを削除する
        /// </summary>
        public override void Dispose()
        {
            // Location is not disposed here, only the base class is.
            base.Dispose();
        }
    }



}
