/*
 * Turns Revit points and bounding boxes into comma-separated coordinate strings, and formats
 * lengths and areas through the static unit table in ParameterProcess. Coordinates that are not
 * normalized are shifted so that Z is measured from the base point, while X and Y are left
 * untouched.
 */
using Autodesk.Revit.DB;
namespace SyraNex.Features.Output
{
	public class PointProcess : Point
	{
		public PointProcess() { }

		public PointProcess(XYZ point, int index)
		{
			Id = index;
			// The index becomes the point's id; callers number points in list order.
			Coordinate = XYZ(point);
		}

		/// <summary>
		/// With normalize set, the components are divided by the vector's length; otherwise the
		/// point is shifted down by the base point's Z.
		/// </summary>
		public static string XYZ(XYZ point, bool normalize = false)
		{
			var value = "";
			if (point != null)
			{
				if (normalize == true)
				{
					var abs = point.GetLength();
					// Direction components use plain ToString, not the length format.
					value = (point.X / abs).ToString();
					value += ",";
					value += (point.Y / abs).ToString();
					value += ",";
					value += (point.Z / abs).ToString();
				}
				else
				{
					// Example: (10, 5, 12) with a base Z of 2 becomes 10, 5 and 10 before length
					// formatting.
					var pt = point - (Autodesk.Revit.DB.XYZ.BasisZ * RootProcess.Object.BasePoint.Z);
					value = FormatLength(pt.X);
					value += ",";
					value += FormatLength(pt.Y);
					value += ",";
					value += FormatLength(pt.Z);
				}
			}
			return value;
		}

		public static string XYZ(BoundingBoxXYZ boundingBox)
		{
			var value = "";
			if (boundingBox != null)
			{
				//バウンディングボックスから中央点を算出
				var point = new XYZ((boundingBox.Min.X + boundingBox.Max.X) * 0.5, (boundingBox.Min.Y + boundingBox.Max.Y) * 0.5, (boundingBox.Min.Z + boundingBox.Max.Z) * 0.5);
				//バウンディングボックスのワールド座標をもとに中央点をワールド座標に補正
				point = boundingBox.Transform.OfPoint(point);
				//中央点を真オフ座標に補正
				var pt = point - (Autodesk.Revit.DB.XYZ.BasisZ * RootProcess.Object.BasePoint.Z);
				//真オフ座標でのバウンディングボックスの中央点
				value = FormatLength(pt.X);
				value += ",";
				value += FormatLength(pt.Y);
				value += ",";
				value += FormatLength(pt.Z);
			}
			return value;
		}

		public static string FormatLength(double data)
		{
			FormatValueOptions opt = new();
			opt.AppendUnitSymbol = false;
			// Uses the Length spec options already stored in ParameterProcess.Units, with no unit
			// symbol.
			return UnitFormatUtils.Format(ParameterProcess.Units, SpecTypeId.Length, data, false, opt);
		}

		public static string FormatArea(double data)
		{
			var options = ParameterProcess.Units.GetFormatOptions(SpecTypeId.Area);
			options.UseDefault = false;
			options.UseDigitGrouping = false;
			options.UsePlusPrefix = false;
			options.SetSymbolTypeId(new(""));
			FormatValueOptions opt = new();
			opt.AppendUnitSymbol = false;
			// The area options apply to this call only, with the plus sign, digit grouping and
			// symbol switched off.
			opt.SetFormatOptions(options);
			return UnitFormatUtils.Format(ParameterProcess.Units, SpecTypeId.Area, data, false, opt);
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
