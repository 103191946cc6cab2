/*
 * Exports a point as an index plus a comma-separated coordinate string, and provides the shared
 * formatters for coordinates, lengths and areas. Coordinates are shifted down by the base point's
 * Z, and each component is formatted as a length through ParameterProcess.Units. The resulting
 * text follows the document's length unit with no symbol.
 */
using Autodesk.Revit.DB;

namespace SyraNex
{
    public class PointProcess : Point
    {
        public PointProcess()
        {
        }

        public PointProcess(XYZ point, int index)
        {
            Id = index;
            Coordinate = XYZ(point, false);
        }

        public static string XYZ(XYZ point, bool normalize = false)
        {
            var coordinate = "";
            if (point != null)
            {
                // The normalized form divides each component by the vector's length; a zero-length
                // vector divides by zero.
                if (normalize)
                {
                    var len = point.GetLength();
                    coordinate = (point.X / len).ToString();
                    coordinate += ",";
                    coordinate += (point.Y / len).ToString();
                    coordinate += ",";
                    coordinate += (point.Z / len).ToString();
                }
                else
                {
                    // Only Z is offset: a point at Z 10 with a base point Z of 3 is formatted from
                    // Z 7, while X and Y pass through unchanged.
                    var xyz = point - Autodesk.Revit.DB.XYZ.BasisZ * RootProcess.Object.BasePoint.Z;
                    coordinate = FormatLength(xyz.X);
                    coordinate += ",";
                    coordinate += FormatLength(xyz.Y);
                    coordinate += ",";
                    coordinate += FormatLength(xyz.Z);

                }
            }

            return coordinate;
        }

        public static string FormatLength(double data)
        {
            var options = new FormatValueOptions();
            options.AppendUnitSymbol = false;
            return UnitFormatUtils.Format(ParameterProcess.Units, SpecTypeId.Length, data, false, options);
        }

        public static string FormatArea(double data)
        {
            // Unlike FormatLength, area text gets its options passed explicitly with the call. As
            // a result, grouping, the plus sign and the symbol are suppressed here whatever Units
            // holds for area.
            var formatOptions = ParameterProcess.Units.GetFormatOptions(SpecTypeId.Area);
            formatOptions.UseDefault = false;
            formatOptions.UseDigitGrouping = false;
            formatOptions.UsePlusPrefix = false;
            formatOptions.SetSymbolTypeId(new ForgeTypeId(""));
            var options = new FormatValueOptions();
            options.AppendUnitSymbol = false;
            options.SetFormatOptions(formatOptions);
            return UnitFormatUtils.Format(ParameterProcess.Units, SpecTypeId.Area, data, false, options);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
