/*
 * Writes a domain value object into a Revit Parameter, the reverse of ParameterExt.ToVO. The
 * parameter's own VO type and unit from ExtractVOUnitType decide how the VO is unpacked. Numbers
 * are converted back to Revit internal units before Set. The bool result feeds the event handler,
 * which refreshes the domain parameter only on true.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;


/// <summary>
/// Parameterクラスへのセット（設定）拡張メソッドクラス
/// </summary>
public static class ParameterSetExt
{
    /// <summary>
    /// VOをRevitのParameterにセットする拡張メソッド
    /// </summary>
    /// <param name="rvtParameter">値をセットするRevit Parameter</param>
    /// <param name="vo">VO型の値</param>
    /// <returns>セットが成功したらtrue、失敗した場合はfalse</returns>
    public static bool SetVO(this Parameter rvtParameter, ValueObjectBase vo)
    {
        (Type voType, string voUnit) = rvtParameter.ExtractVOUnitType();

        // NoneVOの場合はセットは行われず false を返す
        if (voType == typeof(NullVO)) return false;

        // パラメータがNoneならセットは行われず true を返す
        if (vo is NullVO) return true;

        // Any exception other than NotImplementedException, including a failed VO cast or Revit
        // refusing the Set, becomes false.
        try
        {
            double value;
            // その他、VOを分解して値を取る
            if (voType == typeof(TextVO))
            {
                // 値を文字列として取る
                var textValue = (vo as TextVO)!;
                // Text is written as given, with no unit conversion.
                rvtParameter.Set(textValue.GetValue());
                return true;
            }
            if (voType == typeof(NumberVO) && vo is NumberVO)
            {
                value = (vo as NumberVO)!.GetValue();
            }
            else if (voType == typeof(Capacity) && vo is Capacity)
            {
                value = (vo as Capacity)!.GetValueInUnit(voUnit);
            }
            else if (voType == typeof(Dimension) && vo is Dimension)
            {
                value = (vo as Dimension)!.GetValueInUnit(voUnit);
            }
            else if (voType == typeof(FlowVolume) && vo is FlowVolume)
            {
                value = (vo as FlowVolume)!.GetValueInUnit(voUnit);
            }
            else if (voType == typeof(Frequency) && vo is Frequency)
            {
                value = (vo as Frequency)!.GetValueInUnit(voUnit);
            }
            else if (voType == typeof(Voltage) && vo is Voltage)
            {
                value = (vo as Voltage)!.GetValueInUnit(voUnit);
            }
            else if (voType == typeof(Weight) && vo is Weight)
            {
                value = (vo as Weight)!.GetValueInUnit(voUnit);
            }
            else if (voType == typeof(Percent) && vo is Percent)
            {
                value = (vo as Percent)!.InPercent;
            }
            else
            {
                // A VO of a different kind than the parameter expects, such as a Weight for a
                // length parameter, lands here and escapes the catch.
                throw new NotImplementedException($"未追加のVO型を検知しました:{rvtParameter.Definition.Name} {voType}, {vo}");
            }

            // 数値は ConvertToInternalUnits を利用してから渡す
            var internalValue = UnitUtils.ConvertToInternalUnits(value, rvtParameter.GetUnitTypeId());
            // Example: a Dimension of 304.8 read in millimetres becomes 1.0 internal feet before
            // Set, undoing ConvertedValue.
            rvtParameter.Set(internalValue);
            return true;

        }
        catch (Exception e) when (e is not NotImplementedException)
        {
            return false;
        }
    }
}
