/*
 * Static helpers that convert numbers between Revit internal units and a chosen unit, using a
 * table from UnitTypeKeys to ForgeTypeId. They also compare a definition's data type with a few
 * spec types, and read or write a Revit Parameter according to its StorageType. A conversion
 * returns the input unchanged when the key is None or missing from the table, so callers get a
 * double only through the AsDouble and AsDecimal wrappers or their own cast.
 * TrySetValueToParameter routes every failure through ExceptionUtility.Try.
 */
using Autodesk.Revit.DB;
using AlriDex.Common;
using System;
using System.Collections.Generic;

namespace PeldaTo
{
    public static class ParameterUtilities
    {
        /// <summary>
        /// This empty ForgeTypeId fills the None entries of both tables. The conversions check for
        /// None before indexing, so it never reaches UnitUtils.
        /// </summary>
        private static ForgeTypeId undefined = new ForgeTypeId();

        /// <summary>
        /// 単位変換表
        /// </summary>
        private static IDictionary<UnitTypeKeys, ForgeTypeId> unitTable = new Dictionary<UnitTypeKeys, ForgeTypeId>()
        {
            {UnitTypeKeys.None, undefined},
            { UnitTypeKeys.Meters, UnitTypeId.Meters },
            { UnitTypeKeys.Millimeters, UnitTypeId.Millimeters },
            { UnitTypeKeys.Centimeters, UnitTypeId.Centimeters },
            { UnitTypeKeys.Square_Meters, UnitTypeId.SquareMeters },
            { UnitTypeKeys.Cubic_Meters, UnitTypeId.CubicMeters },
            { UnitTypeKeys.Percentage, UnitTypeId.Percentage },
            { UnitTypeKeys.Watts, UnitTypeId.Watts },
            { UnitTypeKeys.Kilowatts, UnitTypeId.Kilowatts },
            { UnitTypeKeys.Pascals, UnitTypeId.Pascals },
            { UnitTypeKeys.Kilograms, UnitTypeId.Kilograms },
            { UnitTypeKeys.Tonnes, UnitTypeId.Tonnes },
            { UnitTypeKeys.Celsius, UnitTypeId.Celsius },
            { UnitTypeKeys.Kelvin, UnitTypeId.Kelvin },
            { UnitTypeKeys.Amperes, UnitTypeId.Amperes },
            { UnitTypeKeys.Volts, UnitTypeId.Volts },
            { UnitTypeKeys.Hertz, UnitTypeId.Hertz },
            { UnitTypeKeys.Meters_Per_Second, UnitTypeId.MetersPerSecond },
            { UnitTypeKeys.Cubic_Meters_Per_Hour, UnitTypeId.CubicMetersPerHour },
            { UnitTypeKeys.Watts_Per_Square_Meter, UnitTypeId.WattsPerSquareMeter },
            { UnitTypeKeys.Horsepower, UnitTypeId.Horsepower },
            { UnitTypeKeys.Square_Meter_Kelvin_Per_Watt, UnitTypeId.SquareMeterKelvinsPerWatt },
            { UnitTypeKeys.Watts_Per_Meter_Kelvin, UnitTypeId.WattsPerMeterKelvin },
        };

        /// <summary>
        /// プロジェクト単位等から割り当てられる<see cref="Autodesk.Revit.DB.Definition.ParameterType"/>を取得します。
        /// </summary>
        public enum SpecTypeKeys
        {
            /// <summary>
            /// Each member has exactly one entry in specTypeTable, so the lookup in
            /// IsEqualsSpecType cannot miss for a defined member.
            /// </summary>
            None,
            Length,
            Area,
            Volume,
        }

        /// <summary>
        /// プロジェクト単位等から割り当てられる<see cref="Autodesk.Revit.DB.Definition.ParameterType"/>を取得します。
        /// </summary>
        public static IDictionary<SpecTypeKeys, ForgeTypeId> specTypeTable = new Dictionary<SpecTypeKeys, ForgeTypeId>()
        {
            {SpecTypeKeys.None, undefined},
            {SpecTypeKeys.Length, SpecTypeId.Length },
            {SpecTypeKeys.Area, SpecTypeId.Area },
            {SpecTypeKeys.Volume, SpecTypeId.Volume },
        };

        /// <summary>
        /// 単位をプロジェクトの単位へ変換します。
        /// </summary>
        /// <param name="value">プロジェクト単位で表示された<see cref="double"/>値</param>
        /// <param name="unitTypeKey">目標の単位キー</param>
        /// <returns>プロジェクトの単位に変換された<see cref="double"/>値</returns>
        public static object ToProjectUnit(object value, UnitTypeKeys unitTypeKey)
        {
            if ((UnitTypeKeys.None == unitTypeKey) || (unitTable.ContainsKey(unitTypeKey) == false))
            {
                // The input object is returned as it came, not converted to double.
                return value;
            }

            double doubleValue = ConvertUtilities.ToDouble(value);
            ForgeTypeId unitTypeId = unitTable[unitTypeKey];
            // ConvertFromInternalUnits turns Revit's internal value into the given unit; with
            // Millimeters, 1 (foot) gives 304.8.
            return UnitUtils.ConvertFromInternalUnits(doubleValue, unitTypeId);
        }

        /// <summary>
        /// 単位を内部単位へ変換します。
        /// </summary>
        /// <param name="value">プロジェクト単位で表示された<see cref="double"/>値</param>
        /// <param name="unitTypeKey">目標の単位キー</param>
        /// <returns>内部単位に変換された<see cref="double"/>値</returns>
        public static object ToRevitUnit(object value, UnitTypeKeys unitTypeKey)
        {
            if ((UnitTypeKeys.None == unitTypeKey) || (unitTable.ContainsKey(unitTypeKey) == false))
            {
                return value;
            }

            double doubleValue = ConvertUtilities.ToDouble(value);
            ForgeTypeId unitTypeId = unitTable[unitTypeKey];
            // This is the reverse of ToProjectUnit: 304.8 with Millimeters gives 1 (foot), and 20
            // with Celsius gives 293.15 (kelvin).
            return UnitUtils.ConvertToInternalUnits(doubleValue, unitTypeId);
        }

        /// <summary>
        /// 定義の<see cref="Definition.ParameterType"/>がパラメータ種別とイコールかどうかを取得
        /// </summary>
        /// <param name="definition">定義</param>
        /// <param name="specTypeKey">パラメータ種別</param>
        /// <returns></returns>
        public static bool IsEqualsSpecType(Definition definition, SpecTypeKeys specTypeKey)
        {
            try
            {
                // Any exception from GetDataType or from the table lookup goes to the empty catch,
                // so the method reports false instead of throwing.
                ForgeTypeId definitionSpecTypeId = definition.GetDataType();
                ForgeTypeId specTypeId = specTypeTable[specTypeKey];
                // With SpecTypeKeys.Length, for example, the definition of a length parameter
                // gives true.
                return definitionSpecTypeId == specTypeId;
            }
            catch
            {
            }

            // 変換できなかった場合（いくつかの定義では対応していない）
            return false;
        }

        /// <summary>
        /// 単位をプロジェクトの単位へ変換します。
        /// </summary>
        /// <param name="value">プロジェクト単位で表示された<see cref="double"/>値</param>
        /// <param name="unitTypeKeye">目標の単位キー</param>
        /// <returns>プロジェクトの単位に変換された<see cref="double"/>値</returns>
        public static double ToProjectUnitAsDouble(object value, UnitTypeKeys unitTypeKeye) =>
            ConvertUtilities.ToDouble(ToProjectUnit(value, unitTypeKeye));

        /// <summary>
        /// Takes a value in internal units: 10 (feet) gives 3.048 meters.
        /// </summary>
        public static double ToMeters(object value) => ConvertUtilities.ToDouble(ParameterUtilities.ToProjectUnit(value, UnitTypeKeys.Meters));
        /// <summary>
        /// The double result is converted to decimal afterwards, so it keeps the double's rounding.
        /// </summary>
        public static decimal ToMetersAsDecimal(object value) => ConvertUtilities.ToDecimal(ToMeters(value));


        /// <summary>
        /// 単位を内部単位へ変換します。
        /// </summary>
        /// <param name="value">プロジェクト単位で表示された<see cref="double"/>値</param>
        /// <param name="unitTypeKeye">目標の単位キー</param>
        /// <returns>内部単位に変換された<see cref="decimal"/>値</returns>
        public static decimal ToRevitUnitAsDecimal(object value, UnitTypeKeys unitTypeKeye) =>
            ConvertUtilities.ToDecimal(ToRevitUnit(value, unitTypeKeye));

        /// <summary>
        /// 単位を内部単位へ変換します。
        /// </summary>
        /// <param name="value">プロジェクト単位で表示された<see cref="double"/>値</param>
        /// <param name="unitTypeKeye">目標の単位キー</param>
        /// <returns>内部単位に変換された<see cref="double"/>値</returns>
        public static double ToRevitUnitAsDouble(object value, UnitTypeKeys unitTypeKeye) =>
            ConvertUtilities.ToDouble(ToRevitUnit(value, unitTypeKeye));

        /// <summary>
        /// 共有パラメータの値を取得します。
        /// </summary>
        /// <param name="parameter">共有パラメータ</param>
        /// <returns><see cref="System.Int32"/>, <see cref="System.Double"/>, <see cref="System.String"/>, <see cref="Autodesk.Revit.DB.ElementId"/></returns>
        public static object GetValueFromParameter(Parameter parameter)
        {
            // Each storage type maps to the matching As call and its result is boxed. A null
            // parameter, or one with StorageType.None, gives null.
            if (parameter is null)
            {
                return null;
            }

            if (parameter.StorageType == StorageType.Integer)
            {
                return parameter.AsInteger();
            }
            if (parameter.StorageType == StorageType.Double)
            {
                return parameter.AsDouble();
            }
            if (parameter.StorageType == StorageType.String)
            {
                return parameter.AsString();
            }
            if (parameter.StorageType == StorageType.ElementId)
            {
                return parameter.AsElementId();
            }
            return null;
        }

        /// <summary>
        /// 共有パラメータへ値を設定します。
        /// </summary>
        /// <param name="parameter">共有パラメータ</param>
        /// <param name="value"><see cref="System.Int32"/>, <see cref="System.Double"/>, <see cref="System.String"/>, <see cref="Autodesk.Revit.DB.ElementId"/></param>
        /// <returns>true:成功、false：失敗</returns>
        public static bool TrySetValueToParameter(Parameter parameter, object value)
        {
            // Any exception thrown inside the action is handled by ExceptionUtility.Try, which
            // reports failure through its return value. A null or read-only parameter, or a value
            // that is not an ElementId for ElementId storage, sets nothing and gives false.
            return ExceptionUtility.Try(() =>
            {
                if (parameter is null || parameter.IsReadOnly)
                {
                    throw new ArgumentException("The parameter is missing or read-only.", nameof(parameter));
                }

                if (parameter.StorageType == StorageType.Integer)
                {
                    // Integer, Double and String storage receive the value through the matching
                    // ConvertUtilities call, so the value's own type does not have to match;
                    // ElementId storage has no such conversion.
                    int intValue = ConvertUtilities.ToInt(value);
                    parameter.Set(intValue);
                    return;
                }
                if (parameter.StorageType == StorageType.Double)
                {
                    // Doubles are set as given, so they must already be in internal units, for
                    // example by first passing them through ToRevitUnit.
                    double doubleValue = ConvertUtilities.ToDouble(value);
                    parameter.Set(doubleValue);
                    return;
                }
                if (parameter.StorageType == StorageType.String)
                {
                    string stringValue = ConvertUtilities.ConvertToString(value);
                    parameter.Set(stringValue);
                    return;
                }
                // Apart from ElementId, StorageType.None remains. It matches no branch, so the
                // action ends without setting a value or throwing.
                if (parameter.StorageType == StorageType.ElementId)
                {
                    // ElementId storage is set only when the value is already an ElementId.
                    if (value is ElementId elementIdValue)
                    {
                        parameter.Set(elementIdValue);
                        return;
                    }
                    throw new ArgumentException("The value is not an ElementId.", nameof(value));
                }
            });
        }
    }
}
