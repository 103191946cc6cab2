/*
 * Gives a Revit parameter the domain value-object type that will hold its value, plus a unit name.
 * Non-double storage kinds are decided directly. Double parameters are classified by the prefix of
 * their unit type id, and a failure to read that id yields NullVO.
 */
using System;
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Infrastructure.Revit.Logics
{
  public static class ParameterUnitTypeMapper
  {
    /// <summary>
    /// Returns the value-object Type and the unit enum member's name from ToString, such as
    /// "Millimeter". The unit is an empty string for unitless types such as TextVO, NumberVO and
    /// Percent.
    /// </summary>
    public static (Type voType, string unit) ExtractVOUnitType(this Autodesk.Revit.DB.Parameter rvtParameter)
    {
      switch (rvtParameter.StorageType)
      {
        case Autodesk.Revit.DB.StorageType.String:
          return (typeof(TextVO), string.Empty);
        // ElementId values are treated as plain numbers.
        case Autodesk.Revit.DB.StorageType.ElementId:
          return (typeof(NumberVO), string.Empty);
        case Autodesk.Revit.DB.StorageType.Integer:
          return (typeof(NumberVO), string.Empty);
        case Autodesk.Revit.DB.StorageType.Double:
          // Any exception thrown while reading the unit type id or matching it produces NullVO
          // with an empty unit instead of propagating.
          try
          {
            var typeName = rvtParameter.GetUnitTypeId().TypeId;
            // The first matching prefix wins. Because of the trailing hyphen, the watts and meters
            // prefixes match only ids that continue with a hyphen after those words. Percentage
            // and fixed units both give Percent with no unit, and unmatched units fall back to
            // NumberVO.
            if (typeName.StartsWith("autodesk.unit.unit:watts-"))
            { return (typeof(Capacity), CapacityUnit.Watt.ToString()); }
            else if (typeName.StartsWith("autodesk.unit.unit:kilowatts"))
            { return (typeof(Capacity), CapacityUnit.Kilowatt.ToString()); }
            else if (typeName.StartsWith("autodesk.unit.unit:millimeters"))
            { return (typeof(Belnedex.Revit.Domain.ValueObjects.Dimension), DimensionUnit.Millimeter.ToString()); }
            else if (typeName.StartsWith("autodesk.unit.unit:meters-"))
            { return (typeof(Belnedex.Revit.Domain.ValueObjects.Dimension), DimensionUnit.Meter.ToString()); }
            else if (typeName.StartsWith("autodesk.unit.unit:cubicMetersPerHour"))
            { return (typeof(FlowVolume), FlowVolumeUnit.CubicMetersPerHour.ToString()); }
            else if (typeName.StartsWith("autodesk.unit.unit:hertz"))
            { return (typeof(Frequency), FrequencyUnit.Hertz.ToString()); }
            else if (typeName.StartsWith("autodesk.unit.unit:volts"))
            { return (typeof(Voltage), VoltageUnit.Volt.ToString()); }
            else if (typeName.StartsWith("autodesk.unit.unit:kilograms"))
            { return (typeof(Weight), WeightUnit.Kilogram.ToString()); }
            else if (typeName.StartsWith("autodesk.unit.unit:grams"))
            { return (typeof(Weight), WeightUnit.Gram.ToString()); }
            else if (typeName.StartsWith("autodesk.unit.unit:percentage"))
            { return (typeof(Percent), string.Empty); }
            else if (typeName.StartsWith("autodesk.unit.unit:fixed"))
            { return (typeof(Percent), string.Empty); }
            else { return (typeof(NumberVO), string.Empty); }
          }
          catch { return (typeof(NullVO), string.Empty); }//SpecType非対応
        // Storage kinds other than the four handled, such as None, throw
        // InvalidOperationException.
        default:
          throw new InvalidOperationException("不明なストレージタイプ");
      }
    }
  }
}
