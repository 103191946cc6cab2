/*
 * Names units of measure as enum keys without explicit values, so each member's number follows
 * declaration order; inserting or reordering members renumbers later ones.
 */
namespace PeldaTo.Logics.Constants
{
    public enum UnitTypeKeys
    {
        /// <summary>
        /// None is zero, the enum's default, so an unassigned key reads as None.
        /// </summary>
        None,
        Meters,
        Millimeters,
        Centimeters,
        Square_Meters,
        Cubic_Meters,
        Percentage,
        Watts,
        Kilowatts,
        Pascals,
        Kilograms,
        Tonnes,
        Celsius,
        Kelvin,
        Amperes,
        Volts,
        Hertz,
        Meters_Per_Second,
        Cubic_Meters_Per_Hour,
        Watts_Per_Square_Meter,
        Horsepower,
        Square_Meter_Kelvin_Per_Watt,
        Watts_Per_Meter_Kelvin
    }
}
