using Autodesk.Revit.DB;
using System;

namespace PeldaTo
{
    /// <summary>
    /// This wraps a shared parameter so it can be read and set on any element through its own Revit
    /// parameter lookup.
    /// </summary>
    public class ParameterValue : IParameterValue
    {
        /// <summary>
        /// <see cref="ParameterValue"/>構造体を初期化します。
        /// </summary>
        /// <param name="parameter">入力パラメータ</param>
        public ParameterValue(IParameter parameter)
        {
            this.Parameter = parameter;
        }

        /// <summary>
        /// 選択された共用パラメータのUIDを取得します。
        /// </summary>
        public Guid Uid => this.Parameter.Key;

        /// <summary>
        /// 選択された共用パラメータを取得します。
        /// </summary>
        /// <value>共用パラメータを取得します。</value>
        public IParameter Parameter { get; }

        /// <summary>
        /// 共用パラメータがAPI経由でセットできるかどうか確認します。
        /// </summary>
        /// <param name="element">API経由でパラメータをセットする為の<see cref="Element"/></param>
        /// <returns>可能ならばtrue、不可能ならばfalse</returns>
        public bool IsValid(Element element) => this.Parameter.GetRevitParameter(element) is object;

        /// <summary>
        /// API経由でパラメータから値を取得します。
        /// </summary>
        /// <param name="element">API経由でパラメータをセットする為の<see cref="Element"/></param>
        /// <returns>ValueがInteger, Double, String, ElementIdの場合<see cref="System.Int32"/>, <see cref="System.Double"/>, <see cref="System.String"/>, <see cref="Autodesk.Revit.DB.ElementId"/>
        /// </returns>
        public object GetValue(Element element)
        {
            // If the element does not have this parameter, null is returned instead of throwing.
            if (!this.IsValid(element))
            {
                return null;
            }

            return ParameterUtilities.GetValueFromParameter(this.Parameter.GetRevitParameter(element));
        }

        /// <summary>
        /// API経由でパラメータに値をセットする
        /// </summary>
        /// <param name="element">API経由でパラメータをセットする為の<see cref="Element"/></param>
        /// <param name="value">ValueがInteger, Double, String, ElementIdの場合<see cref="System.Int32"/>, <see cref="System.Double"/>, <see cref="System.String"/>, <see cref="Autodesk.Revit.DB.ElementId"/>
        /// </param>
        /// <returns>成功：true、失敗：false</returns>
        public bool SetValue(Element element, object value)
        {
            // The Revit parameter is looked up once in IsValid and again when the value is set.
            if (!this.IsValid(element))
            {
                return false;
            }

            return ParameterUtilities.TrySetValueToParameter(this.Parameter.GetRevitParameter(element), value);
        }

        public override string ToString() => this.Parameter.ToString();
    }
}
