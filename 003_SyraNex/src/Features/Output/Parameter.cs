using System;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// 付加情報
    /// </summary>
    public class Parameter : IDisposable
    {
        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// キー
        /// </summary>
        public string Key { get; set; } = "";

        /// <summary>
        /// GUID
        /// </summary>
        public string GUID { get; set; } = "";

        /// <summary>
        /// 値：共有パラメーターの定義の「値文字列」に対応
        /// </summary>
        public string Value { get; set; } = "";

        /// <summary>
        /// 単位
        /// </summary>
        public string Unit { get; set; } = "";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Parameter()
        {
        }

        /// <inheritdoc/>
        public virtual void Dispose()
        {
        }
    }
}
