/*
 * Gives Revit unit kinds fixed integer values, and most members carry a DataAnnotations Display
 * attribute whose Name holds the unit symbol as display text.
 */
using System.ComponentModel.DataAnnotations;

namespace Belnedex.Revit.Domain.Shared;

/// <summary>
/// Revitの単位を表す文字列
/// </summary>
public enum UnitTypeKeys
{
    /// <summary>
    /// None is 0, the enum default, so an unassigned UnitTypeKeys value reads as None.
    /// </summary>
    [Display(Name = "")] None = 0,
    [Display(Name = "m")] Meters = 1,
    [Display(Name = "cm")] Centimeters = 2,
    [Display(Name = "mm")] Millimeters = 3,
    [Display(Name = "m2")] SquareMeters = 4,
    [Display(Name = "m3")] CubicMeters = 5,
    [Display(Name = "%")] Percentage = 6,
    [Display(Name = "W")] Watts = 7,
    [Display(Name = "kW")] Kilowatts = 8,
    [Display(Name = "Pa")] Pascals = 9,
    [Display(Name = "kg")] Kilograms = 10,
    /// <summary>
    /// Tonnes has no Display attribute, so reading a DisplayAttribute from this member finds none.
    /// </summary>
    Tonnes = 11,
    [Display(Name = "℃")] Celsius = 12,
    [Display(Name = "K")] Kelvin = 13,
    [Display(Name = "A")] Amperes = 14,
    [Display(Name = "V")] Volts = 15,
    [Display(Name = "Hz")] Hertz = 16,
    [Display(Name = "m/s")] MetersPerSecond = 17,
    [Display(Name = "m3/h")] CubicMetersPerHour = 18,
    [Display(Name = "W/m2")] WattsPerSquareMeter = 19,
    [Display(Name = "")] Horsepower = 20,
    [Display(Name = "m2K/W")] SquareMeterKelvinsPerWatt = 21,
    [Display(Name = "W/mK")] WattsPerMeterKelvin = 22,
}
