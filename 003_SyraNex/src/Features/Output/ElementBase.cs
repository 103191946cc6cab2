using System;
using System.Collections.Generic;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// SyraNex共通の情報
    /// </summary>
    public class ElementBase : IDisposable
    {
        /// <summary>
        /// GUID: これを使用して、保存時に重複するデータを削除を行う
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// ElementID
        /// </summary>
        public long ElementID { get; set; }

        /// <summary>
        /// リンク情報: リンク先であれば1以上になる
        /// </summary>
        public int LinkId { get; set; }

        /// <summary>
        /// 付加情報
        /// </summary>
        public List<Parameter> Parameters { get; set; } = new List<Parameter>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ElementBase()
        {

        }

        /// <summary>
        /// データを削除する
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
