/*
 * Converts decimal values between Revit internal units and a named unit, mapping each UnitTypeKeys
 * member to its Revit UnitTypeId.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Shared;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Helpers;

public static class RevitUnitUtilsHelper
{
    public static decimal ToProjectUnits(decimal value, UnitTypeKeys unitType)
    {
        // Input is in internal units, so a length of 1 with Meters gives 0.3048, since Revit
        // stores lengths in feet. The value passes through double, so decimal digits beyond double
        // precision are lost, and a result outside decimal range throws OverflowException.
        return (decimal)UnitUtils.ConvertFromInternalUnits((double)value, ToUnitTypeId(unitType));
    }

    public static decimal ToRevitInternalUnits(decimal value, UnitTypeKeys unitType)
    {
        // This is the reverse direction: 1000 with Millimeters gives about 3.2808 internal feet.
        return (decimal)UnitUtils.ConvertToInternalUnits((double)value, ToUnitTypeId(unitType));
    }

    private static ForgeTypeId ToUnitTypeId(UnitTypeKeys unitType)
    {
        // None maps to Fixed, a unitless number; any key without a case throws
        // NotImplementedException.
        return unitType switch
        {
            UnitTypeKeys.None => UnitTypeId.Fixed,
            UnitTypeKeys.Meters => UnitTypeId.Meters,
            UnitTypeKeys.Centimeters => UnitTypeId.Centimeters,
            UnitTypeKeys.Millimeters => UnitTypeId.Millimeters,
            UnitTypeKeys.SquareMeters => UnitTypeId.SquareMeters,
            UnitTypeKeys.CubicMeters => UnitTypeId.CubicMeters,
            UnitTypeKeys.Percentage => UnitTypeId.Percentage,

            // 電力・圧力
            UnitTypeKeys.Watts => UnitTypeId.Watts,
            UnitTypeKeys.Kilowatts => UnitTypeId.Kilowatts,
            UnitTypeKeys.Pascals => UnitTypeId.Pascals,

            // 重量
            UnitTypeKeys.Kilograms => UnitTypeId.Kilograms,
            UnitTypeKeys.Tonnes => UnitTypeId.Tonnes,

            // 温度・電気
            UnitTypeKeys.Celsius => UnitTypeId.Celsius,
            UnitTypeKeys.Kelvin => UnitTypeId.Kelvin,
            UnitTypeKeys.Amperes => UnitTypeId.Amperes,
            UnitTypeKeys.Volts => UnitTypeId.Volts,
            UnitTypeKeys.Hertz => UnitTypeId.Hertz,

            // 流量・風速
            UnitTypeKeys.MetersPerSecond => UnitTypeId.MetersPerSecond,
            UnitTypeKeys.CubicMetersPerHour => UnitTypeId.CubicMetersPerHour,
            UnitTypeKeys.WattsPerSquareMeter => UnitTypeId.WattsPerSquareMeter,
            UnitTypeKeys.Horsepower => UnitTypeId.Horsepower,
            UnitTypeKeys.SquareMeterKelvinsPerWatt => UnitTypeId.SquareMeterKelvinsPerWatt,
            UnitTypeKeys.WattsPerMeterKelvin => UnitTypeId.WattsPerMeterKelvin,

            _ => throw new NotImplementedException()
        };
    }
}
