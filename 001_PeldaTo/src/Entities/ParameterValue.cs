using Autodesk.Revit.DB;
using System;
using PeldaTo.Services;

namespace PeldaTo.Entities;

/// <summary>
/// Reads and writes a shared parameter's value on Revit elements; a missing parameter gives null or
/// false rather than an exception.
/// </summary>
public class ParameterValue : IParameterValue
{
    public ParameterValue(IParameter parameter) => Parameter = parameter;

    /// <summary>
    /// 一意のid
    /// </summary>
    public Guid Uid { get { return Parameter.Key; } }

    /// <summary>
    /// パラメータ　共有パラメータ
    /// </summary>
    public IParameter Parameter { get; }

    /// <summary>
    /// 対象要素に、共有パラメータが存在するかどうか
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    public bool IsValid(Element element)
    {
        // This check and the later read each look up the parameter on the element.
        return Parameter.GetRevitParameter(element) is not null;
    }

    /// <summary>
    /// 対象要素からデータタイプ・保存されている単位に沿って変換した値を取り出す
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    public object GetValue(Element element)
    {
        if (!IsValid(element))
        {
            return null;
        }

        // Conversion by data type and stored unit is delegated to ParameterUtilities.
        return ParameterUtilities.GetValueFromParameter(Parameter.GetRevitParameter(element));
    }

    /// <summary>
    /// 対象要素と値にデータタイプに沿って保存されている単位に沿って変換して値を設定する
    /// </summary>
    /// <param name="element"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool SetValue(Element element, object value)
    {
        // A missing parameter returns false, so this result cannot be told apart from a failed
        // conversion or write.
        if (!IsValid(element))
        {
            return false;
        }

        // Changing a Revit parameter value requires an open transaction on the document.
        return ParameterUtilities.TrySetValueToParameter(Parameter.GetRevitParameter(element), value);
    }

    /// <summary>
    /// パラメータの文字列表現を返す
    /// </summary>
    /// <returns></returns>
    public override string ToString() => Parameter.ToString();
}
