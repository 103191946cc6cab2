/*
 * Holds a shared-parameter GUID together with the category and the parameter group it belongs to,
 * without a name. All three values are set once in the constructor. ParameterKeyCollection.TryLoad
 * builds these from a definitions file and attaches them to maps by GUID.
 */
using Autodesk.Revit.DB;
using System;

namespace PeldaTo
{
    /// <summary>
    /// 名前なしの共用パラメータです。
    /// </summary>
    public class ParameterDefinition : IEntityKey<Guid>
    {
        public ParameterDefinition(Guid uid, BuiltInCategory category, BuiltInParameterGroup group)
            => (this.Key, this.BuiltInCategory, this.BuiltInParamterGroup) = (uid, category, group);

        /// <summary>
        /// キーを取得します。
        /// </summary>
        public Guid Key { get; }

        /// <summary>
        /// パラメータが属するカテゴリの属性を取得します。
        /// </summary>
        public BuiltInCategory BuiltInCategory { get; }

        /// <summary>
        /// パラメータ項目グループの属性を取得します。
        /// </summary>
        public BuiltInParameterGroup BuiltInParamterGroup { get; }

        /// <summary>
        /// This falls back to object's ToString, which gives the type's full name.
        /// </summary>
        public override string ToString() => base.ToString();
    }
}
