using System.Collections.Generic;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// プロジェクト情報
    /// </summary>
    public class ProjectInformation : ElementBase
    {
        /// <summary>
        /// 単位設定
        /// </summary>
        public List<Unit> Units;

        /// <summary>
        /// 回転角度
        /// </summary>
        public double Rotation { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ProjectInformation()
        {

        }

        /// <summary>
        /// データを削除する
        /// </summary>
        public override void Dispose()
        {
            // No extra data is held beyond the base class, so disposal only defers to it.
            base.Dispose();
        }
    }
}
