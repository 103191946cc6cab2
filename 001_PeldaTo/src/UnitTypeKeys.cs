namespace PeldaTo
{
    /// <summary>
    /// Unit kinds for shared parameter values. No member sets a value, so each takes its position
    /// in the list. None is 0 and is therefore what default(UnitTypeKeys) and an unset field hold.
    /// As an example, Meters is 1 and Watts_Per_Meter_Kelvin is 22. Adding, removing or reordering
    /// a member above the end changes the number of every later member. Any value kept or compared
    /// as an integer would then name a different unit, so new kinds belong at the end.
    /// </summary>
    public enum UnitTypeKeys
    {
        /// <summary>
        /// No Unit
        /// </summary>
        None,
        /// <summary>
        /// meters
        /// </summary>
        Meters,
        /// <summary>
        /// millimeters
        /// </summary>
        Millimeters,
        /// <summary>
        /// centimeters
        /// </summary>
        Centimeters,
        /// <summary>
        /// square meters
        /// </summary>
        Square_Meters,
        /// <summary>
        /// cubic meters
        /// </summary>
        Cubic_Meters,
        /// <summary>
        /// Percentage for generic data value
        /// </summary>
        Percentage,
        /// <summary>
        /// watts
        /// </summary>
        Watts,
        /// <summary>
        /// kilowatts
        /// </summary>
        Kilowatts,
        /// <summary>
        /// pascals
        /// </summary>
        Pascals,
        /// <summary>
        /// kilograms
        /// </summary>
        Kilograms,
        /// <summary>
        /// metric tons (1000 kilograms)
        /// </summary>
        Tonnes,
        /// <summary>
        /// degrees Celsius
        /// </summary>
        Celsius,
        /// <summary>
        /// Kelvins
        /// </summary>
        Kelvin,
        /// <summary>
        /// amperes
        /// </summary>
        Amperes,
        /// <summary>
        /// volts
        /// </summary>
        Volts,
        /// <summary>
        /// hertz
        /// </summary>
        Hertz,
        /// <summary>
        /// meters per second
        /// </summary>
        Meters_Per_Second,
        /// <summary>
        /// cubic meters per hour
        /// </summary>
        Cubic_Meters_Per_Hour,
        /// <summary>
        /// watts per square meter
        /// </summary>
        Watts_Per_Square_Meter,
        /// <summary>
        /// horsepower / Custom Type ID: mechanicalPower
        /// </summary>
        Horsepower,
        /// <summary>
        /// Square meters times kelvin per watt
        /// </summary>
        Square_Meter_Kelvin_Per_Watt,
        /// <summary>
        /// Watts per meter times kelvin
        /// </summary>
        Watts_Per_Meter_Kelvin,
    }
}
