// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Spec, group and unit ids (ForgeTypeId constants) and unit conversion with real factors.
// Internal units are the host program's: feet, kilograms, seconds, kelvin, amperes, radians.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public static partial class SpecTypeId
    {
        public static ForgeTypeId Length => new ForgeTypeId("autodesk.spec.aec:length-2.0.0");
        public static ForgeTypeId Area => new ForgeTypeId("autodesk.spec.aec:area-2.0.0");
        public static ForgeTypeId Volume => new ForgeTypeId("autodesk.spec.aec:volume-2.0.0");
        public static ForgeTypeId Number => new ForgeTypeId("autodesk.spec.aec:number-2.0.0");
        public static ForgeTypeId Angle => new ForgeTypeId("autodesk.spec.aec:angle-2.0.0");
        public static ForgeTypeId HeatingLoad => new ForgeTypeId("autodesk.spec.aec.hvac:heatingLoad-2.0.0");
        public static ForgeTypeId CoolingLoad => new ForgeTypeId("autodesk.spec.aec.hvac:coolingLoad-2.0.0");
        public static ForgeTypeId HvacTemperature => new ForgeTypeId("autodesk.spec.aec.hvac:temperature-2.0.0");
        public static ForgeTypeId AirFlow => new ForgeTypeId("autodesk.spec.aec.hvac:airFlow-2.0.0");
        public static ForgeTypeId Factor => new ForgeTypeId("autodesk.spec.aec.hvac:factor-2.0.0");
        public static ForgeTypeId HvacPower => new ForgeTypeId("autodesk.spec.aec.hvac:power-2.0.0");
        public static ForgeTypeId PipeSize => new ForgeTypeId("autodesk.spec.aec.piping:pipeSize-2.0.0");
        public static ForgeTypeId ElectricalPower => new ForgeTypeId("autodesk.spec.aec.electrical:power-2.0.0");
        public static ForgeTypeId ElectricalFrequency => new ForgeTypeId("autodesk.spec.aec.electrical:frequency-2.0.0");
        public static ForgeTypeId ElectricalPotential => new ForgeTypeId("autodesk.spec.aec.electrical:potential-2.0.0");
        public static ForgeTypeId Current => new ForgeTypeId("autodesk.spec.aec.electrical:current-2.0.0");
        public static ForgeTypeId Mass => new ForgeTypeId("autodesk.spec.aec.structural:mass-2.0.0");

        public static partial class String
        {
            public static ForgeTypeId Text => new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
        }

        public static partial class Int
        {
            public static ForgeTypeId Integer => new ForgeTypeId("autodesk.spec:spec.int64-2.0.0");
        }

        public static partial class Boolean
        {
            public static ForgeTypeId YesNo => new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
        }
    }

    public static partial class GroupTypeId
    {
        public static ForgeTypeId Data => new ForgeTypeId("autodesk.parameter.group:data-1.0.0");
        public static ForgeTypeId MechanicalAirflow => new ForgeTypeId("autodesk.parameter.group:mechanicalAirflow-1.0.0");
        public static ForgeTypeId EnergyAnalysis => new ForgeTypeId("autodesk.parameter.group:energyAnalysis-1.0.0");
    }

    public static partial class UnitTypeId
    {
        public static ForgeTypeId Fixed => new ForgeTypeId("autodesk.unit.unit:fixed-1.0.1");
        public static ForgeTypeId General => new ForgeTypeId("autodesk.unit.unit:general-1.0.1");
        public static ForgeTypeId Meters => new ForgeTypeId("autodesk.unit.unit:meters-1.0.1");
        public static ForgeTypeId Centimeters => new ForgeTypeId("autodesk.unit.unit:centimeters-1.0.1");
        public static ForgeTypeId Millimeters => new ForgeTypeId("autodesk.unit.unit:millimeters-1.0.1");
        public static ForgeTypeId SquareMeters => new ForgeTypeId("autodesk.unit.unit:squareMeters-1.0.1");
        public static ForgeTypeId CubicMeters => new ForgeTypeId("autodesk.unit.unit:cubicMeters-1.0.1");
        public static ForgeTypeId Percentage => new ForgeTypeId("autodesk.unit.unit:percentage-1.0.1");
        public static ForgeTypeId Watts => new ForgeTypeId("autodesk.unit.unit:watts-1.0.1");
        public static ForgeTypeId Kilowatts => new ForgeTypeId("autodesk.unit.unit:kilowatts-1.0.1");
        public static ForgeTypeId Pascals => new ForgeTypeId("autodesk.unit.unit:pascals-1.0.1");
        public static ForgeTypeId Kilograms => new ForgeTypeId("autodesk.unit.unit:kilograms-1.0.1");
        public static ForgeTypeId Tonnes => new ForgeTypeId("autodesk.unit.unit:tonnes-1.0.1");
        public static ForgeTypeId Celsius => new ForgeTypeId("autodesk.unit.unit:celsius-1.0.1");
        public static ForgeTypeId Kelvin => new ForgeTypeId("autodesk.unit.unit:kelvin-1.0.1");
        public static ForgeTypeId Amperes => new ForgeTypeId("autodesk.unit.unit:amperes-1.0.1");
        public static ForgeTypeId Volts => new ForgeTypeId("autodesk.unit.unit:volts-1.0.1");
        public static ForgeTypeId Hertz => new ForgeTypeId("autodesk.unit.unit:hertz-1.0.1");
        public static ForgeTypeId MetersPerSecond => new ForgeTypeId("autodesk.unit.unit:metersPerSecond-1.0.1");
        public static ForgeTypeId CubicMetersPerHour => new ForgeTypeId("autodesk.unit.unit:cubicMetersPerHour-1.0.1");
        public static ForgeTypeId WattsPerSquareMeter => new ForgeTypeId("autodesk.unit.unit:wattsPerSquareMeter-1.0.1");
        public static ForgeTypeId Horsepower => new ForgeTypeId("autodesk.unit.unit:horsepower-1.0.1");
        public static ForgeTypeId SquareMeterKelvinsPerWatt => new ForgeTypeId("autodesk.unit.unit:squareMeterKelvinsPerWatt-1.0.1");
        public static ForgeTypeId WattsPerMeterKelvin => new ForgeTypeId("autodesk.unit.unit:wattsPerMeterKelvin-1.0.1");
        public static ForgeTypeId WattsPerSquareMeterKelvin => new ForgeTypeId("autodesk.unit.unit:wattsPerSquareMeterKelvin-1.0.1");
        public static ForgeTypeId Degrees => new ForgeTypeId("autodesk.unit.unit:degrees-1.0.1");
    }

    /// <summary>
    /// Converts between a display unit and internal units: internal = value * factor + offset.
    /// Factors follow from the SI definitions with 1 ft = 0.3048 m.
    /// </summary>
    public static partial class UnitUtils
    {
        private const double Ft = 0.3048;

        private static readonly Dictionary<string, (double factor, double offset)> _units = new()
        {
            ["fixed"] = (1, 0),
            ["general"] = (1, 0),
            ["feet"] = (1, 0),
            ["meters"] = (1 / Ft, 0),
            ["centimeters"] = (0.01 / Ft, 0),
            ["millimeters"] = (0.001 / Ft, 0),
            ["squareFeet"] = (1, 0),
            ["squareMeters"] = (1 / (Ft * Ft), 0),
            ["cubicFeet"] = (1, 0),
            ["cubicMeters"] = (1 / (Ft * Ft * Ft), 0),
            ["percentage"] = (0.01, 0),
            // W = kg m2 s-3; internal power is kg ft2 s-3.
            ["watts"] = (1 / (Ft * Ft), 0),
            ["kilowatts"] = (1000 / (Ft * Ft), 0),
            ["horsepower"] = (745.69987158227022 / (Ft * Ft), 0),
            // Pa = kg m-1 s-2.
            ["pascals"] = (Ft, 0),
            ["kilograms"] = (1, 0),
            ["grams"] = (0.001, 0),
            ["tonnes"] = (1000, 0),
            ["celsius"] = (1, 273.15),
            ["kelvin"] = (1, 0),
            ["amperes"] = (1, 0),
            // V = kg m2 s-3 A-1.
            ["volts"] = (1 / (Ft * Ft), 0),
            ["hertz"] = (1, 0),
            ["metersPerSecond"] = (1 / Ft, 0),
            ["cubicMetersPerHour"] = (1 / (Ft * Ft * Ft) / 3600, 0),
            // W m-2 = kg s-3 (no length).
            ["wattsPerSquareMeter"] = (1, 0),
            // m2 K W-1 = K s3 kg-1 (no length).
            ["squareMeterKelvinsPerWatt"] = (1, 0),
            // W m-1 K-1 = kg m s-3 K-1.
            ["wattsPerMeterKelvin"] = (1 / Ft, 0),
            ["wattsPerSquareMeterKelvin"] = (1, 0),
            ["degrees"] = (Math.PI / 180, 0),
        };

        /// <summary>
        /// Only the units named in the table above convert. Any other unit id, a null id, or one
        /// without the "autodesk.unit.unit:" prefix throws ArgumentException here, whereas the host
        /// program's UnitUtils converts every measurable unit it defines. The part of the id after
        /// the last-known dash is dropped, so the version suffix is not checked.
        /// </summary>
        private static (double factor, double offset) Lookup(ForgeTypeId unitTypeId)
        {
            var id = unitTypeId?.TypeId ?? string.Empty;
            const string prefix = "autodesk.unit.unit:";
            if (id.StartsWith(prefix))
            {
                var name = id.Substring(prefix.Length);
                var dash = name.IndexOf('-');
                if (dash >= 0) name = name.Substring(0, dash);
                if (_units.TryGetValue(name, out var f)) return f;
            }
            throw new Autodesk.Revit.Exceptions.ArgumentException("The given unit is not a measurable unit known to the stand-in: " + id);
        }

        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            var (factor, offset) = Lookup(unitTypeId);
            return value * factor + offset;
        }

        public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId)
        {
            var (factor, offset) = Lookup(unitTypeId);
            return (value - offset) / factor;
        }
    }

    public static partial class ParameterUtils
    {
        internal const string BuiltInPrefix = "autodesk.revit.parameter:";

        /// <summary>True for the type ids of built-in parameters ("autodesk.revit.parameter:...").</summary>
        public static bool IsBuiltInParameter(ForgeTypeId parameterTypeId)
            => parameterTypeId is not null && parameterTypeId.TypeId.StartsWith(BuiltInPrefix);

        public static ForgeTypeId GetParameterTypeId(BuiltInParameter builtInParameter)
            => new ForgeTypeId(BuiltInPrefix + builtInParameter + "-1.0.0");
    }
}
