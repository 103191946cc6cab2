using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// 文書情報
    /// </summary>
    public class DocumentInformation : IDisposable
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 文書名
        /// </summary>
        public string Name { get; set; } = "";

        /// <summary>
        /// 設定されている段階
        /// </summary>
        public List<string> PhaseNames { get; set; } = new List<string>();

        /// <summary>
        /// 設定されている段階のGUID
        /// </summary>
        public List<string> PhaseGUIDs { get; set; } = new List<string>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DocumentInformation()
        {
        }

        /// <inheritdoc/>
        public virtual void Dispose()
        {
        }
    }
}
