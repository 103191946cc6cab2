using Autodesk.Revit.DB;
using PeldaTo.Logics.Helpers;
using PeldaTo.Logics.Constants;
using System;
using System.Collections.Generic;
using AlriDex.Common;

namespace PeldaTo.Services
{
    public static class ParameterUtilities
    {
        /// <summary>
        /// アプリケーションの単位の値をプロジェクトの単位の値に変換する。
        /// </summary>
        /// <param name="value">単位の値</param>
        /// <param name="unitTypeKey">変換先の単位の種類</param>
        /// <returns>単位変換を行った値</returns>
        public static object ToProjectUnit(object value, UnitTypeKeys unitTypeKey)
        {
            // None and keys missing from unitTable return the input object unchanged, with no
            // numeric conversion. Otherwise the value is converted out of internal units. Revit
            // stores length in feet, so 1.0 with Meters gives 0.3048.
            if (UnitTypeKeys.None == unitTypeKey || false == unitTable.ContainsKey(unitTypeKey)) return value;
            var valueDouble = value.ToDouble();
            var unitTypeId = unitTable[unitTypeKey];
            return UnitUtils.ConvertFromInternalUnits(valueDouble, unitTypeId);
        }

        /// <summary>
        /// プロジェクトの単位の値をアプリケーションの単位の値に変換する。
        /// </summary>
        /// <param name="value">単位の値</param>
        /// <param name="unitTypeKey">変換先の単位の種類</param>
        /// <returns>単位変換を行った値</returns>
        public static object ToRevitUnit(object value, UnitTypeKeys unitTypeKey)
        {
            // Works the other way from ToProjectUnit: for example, 1000 with Millimeters becomes
            // about 3.2808 internal feet. None and unmapped keys again pass the value through
            // untouched.
            if (UnitTypeKeys.None == unitTypeKey || false == unitTable.ContainsKey(unitTypeKey)) return value;
            var valueDouble = value.ToDouble();
            var unitTypeId = unitTable[unitTypeKey];
            return UnitUtils.ConvertToInternalUnits(valueDouble, unitTypeId);
        }

        /// <summary>
        /// パラメータの型が指定した種類と等しい場合はtrue、それ以外の場合はfalse。
        /// </summary>
        /// <param name="definition">共有パラメータの情報</param>
        /// <returns>判定結果</returns>
        public static bool IsEqualsSpecType(Definition definition, ParameterUtilities.SpecTypeKeys specTypeKey)
        {
            // Any exception, including a key missing from specTypeTable or a failing GetDataType,
            // is reported as false rather than thrown.
            try
            {
                var dataType = definition.GetDataType();
                var specTypeId = specTypeTable[specTypeKey];
                return dataType == specTypeId;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// プロジェクトの単位に変換したdouble型の値を取得する。
        /// </summary>
        /// <param name="value">単位の値</param>
        /// <param name="unitTypeKeye">変換先の単位の値の種類</param>
        /// <returns>単位変換を行った値</returns>
        public static double ToProjectUnitAsDouble(object value, UnitTypeKeys unitTypeKeye)
        {
            // When the key is None or unmapped, this only converts the original value to double.
            return ToProjectUnit(value, unitTypeKeye).ToDouble();
        }

        /// <summary>
        /// 値をメートル単位に変換したものを返す。
        /// </summary>
        /// <param name="value">単位の値</param>
        /// <returns>メートルに変換した値</returns>
        public static double ToMeters(object value)
        {
            // Treats value as an internal length and expresses it in meters; for example, 10 feet
            // gives 3.048.
            return ToProjectUnitAsDouble(value, UnitTypeKeys.Meters);
        }

        /// <summary>
        /// 値をメートル単位に変換したdecimal型のものを返す。
        /// </summary>
        /// <param name="value">単位の値</param>
        /// <returns>メートルに変換した値</returns>
        public static decimal ToMetersAsDecimal(object value)
        {
            return ToMeters(value).ToDecimal();
        }

        /// <summary>
        /// プロジェクトの単位を解除してdecimal型の値に変換する。
        /// </summary>
        public static decimal ToRevitUnitAsDecimal(object value, UnitTypeKeys unitTypeKeye)
        {
            // Example: 2.5 with Meters becomes about 8.2021 internal feet, returned as a decimal.
            return ToRevitUnit(value, unitTypeKeye).ToDecimal();
        }

        /// <summary>
        /// プロジェクトの単位を解除してdouble型の値に変換する。
        /// </summary>
        public static double ToRevitUnitAsDouble(object value, UnitTypeKeys unitTypeKeye)
        {
            return ToRevitUnit(value, unitTypeKeye).ToDouble();
        }

        /// <summary>
        /// パラメータのストレージタイプに応じた値を取得する。
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <returns>パラメータの値</returns>
        public static object GetValueFromParameter(Parameter parameter)
        {
            // A null parameter yields null, and so does StorageType.None through the default
            // branch, so a null result does not tell the two apart.
            if (null == parameter) return null;
            switch (parameter.StorageType)
            {
                case StorageType.Integer:
                    return parameter.AsInteger();
                case StorageType.Double:
                    return parameter.AsDouble();
                case StorageType.String:
                    return parameter.AsString();
                case StorageType.ElementId:
                    return parameter.AsElementId();
                default:
                    return null;
            }
        }

        /// <summary>
        /// パラメータのストレージタイプに応じた値をセットを試みる。
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        /// <param name="value">セットする値</param>
        /// <returns>セット成功ならtrue、失敗ならfalse。</returns>
        public static bool TrySetValueToParameter(Parameter parameter, object value)
        {
            // Returns false when an exception is thrown. A null or read-only parameter, or a value
            // that is not an ElementId for ElementId storage, throws, so nothing set gives false.
            return ExceptionUtility.Try(() =>
            {
                // Thrown inside the Try block so that a missing or read-only parameter takes the
                // same failure path as a failed conversion.
                if (null == parameter || parameter.IsReadOnly) throw new ArgumentException("The parameter is missing or read-only.", nameof(parameter));
                // Each branch converts value to the type the storage expects before calling Set.
                // For StorageType.None no branch matches and nothing is written.
                if (StorageType.Integer == parameter.StorageType)
                {
                    int i = value.ToInt();
                    parameter.Set(i);
                }
                else if (StorageType.Double == parameter.StorageType)
                {
                    double d = value.ToDouble();
                    parameter.Set(d);
                }
                else if (StorageType.String == parameter.StorageType)
                {
                    string s = value.ConvertToString();
                    parameter.Set(s);
                }
                else if (StorageType.ElementId == parameter.StorageType)
                {
                    // ElementId storage needs a real ElementId object; an integer id is not
                    // converted and throws.
                    var id = value as ElementId;
                    if (id != null) parameter.Set(id);
                    else throw new ArgumentException("The value is not an ElementId.", nameof(value));
                }
            });
        }

        /// <summary>
        /// Reviitの共有パラメータ情報をまとめたもの
        /// </summary>
        public enum SpecTypeKeys
        {
            /// <summary>
            /// None maps to an empty ForgeTypeId in specTypeTable.
            /// </summary>
            None,
            Length,
            Area,
            Volume
        }

        /// <summary>
        /// Revitの単位の情報をまとめたもの
        /// </summary>
        private static ForgeTypeId undefined = new ForgeTypeId();
        /// <summary>
        /// Static initializers run in textual order, so undefined is assigned before this table and
        /// specTypeTable read it; placed after them, their None entries would be null. Units
        /// without an entry here are never converted by ToProjectUnit or ToRevitUnit.
        /// </summary>
        private static IDictionary<UnitTypeKeys, ForgeTypeId> unitTable = new Dictionary<UnitTypeKeys, ForgeTypeId>()
        {
            { UnitTypeKeys.None, undefined },
            { UnitTypeKeys.Meters, UnitTypeId.Meters },
            { UnitTypeKeys.Millimeters, UnitTypeId.Millimeters },
            { UnitTypeKeys.Centimeters, UnitTypeId.Centimeters },
            { UnitTypeKeys.Square_Meters, UnitTypeId.SquareMeters },
            { UnitTypeKeys.Cubic_Meters, UnitTypeId.CubicMeters },
            { UnitTypeKeys.Percentage, UnitTypeId.Percentage},
            { UnitTypeKeys.Watts, UnitTypeId.Watts},
            { UnitTypeKeys.Kilowatts, UnitTypeId.Kilowatts},
            { UnitTypeKeys.Pascals, UnitTypeId.Pascals},
            { UnitTypeKeys.Kilograms, UnitTypeId.Kilograms},
            { UnitTypeKeys.Tonnes, UnitTypeId.Tonnes},
            { UnitTypeKeys.Celsius, UnitTypeId.Celsius},
            { UnitTypeKeys.Kelvin, UnitTypeId.Kelvin},
            { UnitTypeKeys.Amperes, UnitTypeId.Amperes},
            { UnitTypeKeys.Volts, UnitTypeId.Volts},
            { UnitTypeKeys.Hertz, UnitTypeId.Hertz},
            { UnitTypeKeys.Meters_Per_Second, UnitTypeId.MetersPerSecond},
            { UnitTypeKeys.Cubic_Meters_Per_Hour, UnitTypeId.CubicMetersPerHour},
            { UnitTypeKeys.Watts_Per_Square_Meter, UnitTypeId.WattsPerSquareMeter},
            { UnitTypeKeys.Horsepower, UnitTypeId.Horsepower},
            { UnitTypeKeys.Square_Meter_Kelvin_Per_Watt, UnitTypeId.SquareMeterKelvinsPerWatt},
            { UnitTypeKeys.Watts_Per_Meter_Kelvin, UnitTypeId.WattsPerMeterKelvin},
        };
        /// <summary>
        /// Maps SpecTypeKeys to Revit spec ids for IsEqualsSpecType. A key removed from here makes
        /// that check return false through its catch.
        /// </summary>
        public static IDictionary<SpecTypeKeys, ForgeTypeId> specTypeTable = new Dictionary<SpecTypeKeys, ForgeTypeId>()
        {
            { SpecTypeKeys.None, undefined },
            { SpecTypeKeys.Length, SpecTypeId.Length },
            { SpecTypeKeys.Area, SpecTypeId.Area },
            { SpecTypeKeys.Volume, SpecTypeId.Volume },
        };
    }
}
