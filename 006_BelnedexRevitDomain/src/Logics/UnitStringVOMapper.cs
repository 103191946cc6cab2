/*
 * Turns the text value and unit label of a ParameterDto into a typed value object, and maps unit
 * display names to UnitTypeKeys. Convert handles the String, blank and Number cases first. It then
 * looks up a factory in Conversions, keyed by the normalised unit label and the target data type.
 * ToUnitTypeKye reads _unitKeyMap, which the static constructor fills once from the display names
 * of every UnitTypeKeys member.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Domain.Shared;
namespace Belnedex.Revit.Domain.Logics
{
    public static class UnitStringVOMapper
    {
        #region 変換マッピング
        /// <summary>
        /// Keys must match exactly, so unit text is case-sensitive ("KHz" matches but "kHz" does
        /// not) and must pair with the right data type. For example, ("kW", Capacity) with 1.5
        /// gives Capacity(1.5, Kilowatt), while the "℃" entry keeps only the number, as a NumberVO.
        /// </summary>
        private static readonly Dictionary<(string, DomainParamDataType), Func<double, ValueObjectBase>> Conversions = new Dictionary<(string, DomainParamDataType), Func<double, ValueObjectBase>>
        {
            [("kW", DomainParamDataType.Capacity)] = (double value) => new Capacity(value, CapacityUnit.Kilowatt),
            [("W", DomainParamDataType.Capacity)] = (double value) => new Capacity(value, CapacityUnit.Watt),
            [("m3/h", DomainParamDataType.FlowVolume)] = (double value) => new FlowVolume(value, FlowVolumeUnit.CubicMetersPerHour),
            [("mm", DomainParamDataType.Dimension)] = (value) => new Dimension(value, DimensionUnit.Millimeter),
            [("Hz", DomainParamDataType.Frequency)] = (double value) => new Frequency(value, FrequencyUnit.Hertz),
            [("KHz", DomainParamDataType.Frequency)] = (double value) => new Frequency(value, FrequencyUnit.Kilohertz),
            [("MHz", DomainParamDataType.Frequency)] = (double value) => new Frequency(value, FrequencyUnit.Megahertz),
            [("%", DomainParamDataType.Percent)] = (double value) => new Percent(value),
            [("V", DomainParamDataType.Voltage)] = (double value) => new Voltage(value, VoltageUnit.Volt),
            [("kg", DomainParamDataType.Weight)] = (double value) => new Weight(value, WeightUnit.Kilogram),
            [("℃", DomainParamDataType.Temperature)] = (double value) => new NumberVO(value)
        };
        #endregion
        #region 単位コード変換

        /// <summary>
        /// 表示名からUnitTypeKeysへ変換する辞書
        /// </summary>
        static Dictionary<string, UnitTypeKeys> _unitKeyMap = new();

        #endregion

        #region 公開メソッド
        public static ValueObjectBase Convert(ParameterDto dto, DomainParamDataType toUnit)
        {
            // String is checked before the blank test, so an empty value still yields a TextVO
            // rather than a NullVO.
            if (toUnit == DomainParamDataType.String)
            {
                return new TextVO(dto.Value);
            }

            // Null, empty or whitespace-only values give a NullVO for every non-string type,
            // before any parse is tried.
            if (string.IsNullOrWhiteSpace(dto.Value))
            {
                return new NullVO();
            }

            // The parse result is ignored, so text that does not parse in the current culture
            // becomes 0 instead of failing.
            double.TryParse(dto.Value, out var value);
            if (toUnit == DomainParamDataType.Number)
            {
                return new NumberVO(value);
            }



            // An escaped slash such as "m3\/h" is reduced to "m3/h" so that it can match the table
            // key.
            var fromkey = dto.Unit.Replace("\\/", "/");
            if (Conversions.TryGetValue((fromkey, toUnit), out var conversion))
            {
                return conversion(value);
            }
            // Any unit and type pair without an entry in Conversions ends here with a
            // NotSupportedException naming both.
            throw toUnit == DomainParamDataType.Number ? new NotSupportedException($"データタイプの登録追加を確認して下さい: {fromkey} -> {toUnit}") : new NotSupportedException($"単位変換がサポートされていません: {fromkey} -> {toUnit}");
        }

        /// <summary>
        /// 表示名からUnitTypeKeysに変換 存在しなければ none 空文字列の場合も none
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        public static UnitTypeKeys ToUnitTypeKye(ParameterDto dto)
        {
            // The lookup is an exact match on the unit text, and an empty unit resolves to None
            // through the entry added in the static constructor.
            if (_unitKeyMap.ContainsKey(dto.Unit))
            {
                return _unitKeyMap[dto.Unit];
            }
            return UnitTypeKeys.None;
        } 
        #endregion
        #region コンストラクタ
        static UnitStringVOMapper()
        {
            _unitKeyMap =new()
            {
                //空文字列の場合はnone
                [string.Empty] = UnitTypeKeys.None
            };

            // Members without a display name are skipped. If two members share a display name, the
            // one enumerated later overwrites the earlier one.
            foreach (var item in Enum.GetValues(typeof(UnitTypeKeys)).OfType<UnitTypeKeys>())
            {
                var displayName = DisplayAttributeHelper.DisplayName(item);

                if (!string.IsNullOrEmpty(displayName))
                {

                    _unitKeyMap[displayName] = item;
                }
            }
        } 
        #endregion
    }
}
