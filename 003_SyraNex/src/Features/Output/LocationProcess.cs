/*
 * Builds a location record from a Revit location curve, location point, bare curve or transform.
 * It also holds Tessellate, which samples lines, arcs and other curves into point lists. Curves
 * and points are first moved by the root transform when one is set, and PointProcess writes the
 * coordinates as strings while subtracting the base point's Z. The curve sampling length comes
 * from the TessellateMax setting, in millimetres, converted to feet.
 */
using Autodesk.Revit.DB;
namespace SyraNex.Features.Output
{
	public class LocationProcess : Location
	{
		public LocationProcess() { }

		/// <summary>
		/// A location that is neither a curve nor a point leaves every field at its default.
		/// </summary>
		public LocationProcess(Autodesk.Revit.DB.Location location)
		{
			var locationCurve = location as Autodesk.Revit.DB.LocationCurve;
			if (locationCurve != null)
			{
				SetCurve(locationCurve.Curve);
			}
			else
			{
				var locationPoint = location as Autodesk.Revit.DB.LocationPoint;
				if (locationPoint != null)
				{
					SetPoint(locationPoint);
				}
			}
		}

		public LocationProcess(Autodesk.Revit.DB.Curve curve)
		{
			SetCurve(curve);
		}

		private void SetCurve(Autodesk.Revit.DB.Curve curve)
		{
			Autodesk.Revit.DB.Curve temp = null;
			if (RootProcess.Object.Transform != null)
			{
				temp = curve.CreateTransformed(RootProcess.Object.Transform);
			}
			else
			{
				temp = curve;
			}

			List<XYZ> points = null;
			switch (temp)
			{
				case Autodesk.Revit.DB.Line line:
					Type = "Line";
					StartPoint = PointProcess.XYZ(line.GetEndPoint(0));
					EndPoint = PointProcess.XYZ(line.GetEndPoint(1));
					Center = "";
					Radius = "-1.0";
					Clockwise = false;
					points = Tessellate.LineTessellate(line);
					break;
				case Autodesk.Revit.DB.Arc arc:
					Type = "Arc";
					StartPoint = PointProcess.XYZ(arc.GetEndPoint(0));
					EndPoint = PointProcess.XYZ(arc.GetEndPoint(1));
					Center = PointProcess.XYZ(arc.Center);
					Radius = PointProcess.FormatLength(arc.Radius);
					// This is the same exact test as in CurveProcess: it is true only for a normal
					// pointing exactly along -Z.
					Clockwise = arc.Normal.DotProduct(XYZ.BasisZ * -1.0) == arc.Normal.GetLength() * XYZ.BasisZ.GetLength();
					points = Tessellate.ArcTessellate(arc);
					break;
				default:
					Type = "Unknown";
					StartPoint = PointProcess.XYZ(temp.GetEndPoint(0));
					EndPoint = PointProcess.XYZ(temp.GetEndPoint(1));
					Center = "";
					Radius = "-1.0";
					Clockwise = false;
					points = Tessellate.OtherTessellate(temp);
						break;
			}
			// Points are ordered from the curve's start: if the first sample lies more than 0.001
			// feet from endpoint 0, the list is reversed.
			Point = "";
			if(0.001 < points[0].DistanceTo(temp.GetEndPoint(0)))
			{
				points.Reverse();
			}
			var index = 0;
			foreach(var point in points)
			{
				Points.Add(new PointProcess(point, index));
				index++;
			}
		}

		private void SetPoint(Autodesk.Revit.DB.LocationPoint point)
		{
			Type = "Point";
			XYZ location = null;
			double rotation = 0;
			if (RootProcess.Object.Transform != null)
			{
				location = RootProcess.Object.Transform.OfPoint(point.Point);
				// Rotation is rebuilt as an X direction, turned by the root transform as the point
				// is, and measured again as an angle from world X about Z.
				var basisX = Autodesk.Revit.DB.Transform.CreateRotation(XYZ.BasisZ, point.Rotation).OfVector(XYZ.BasisX);
				rotation = XYZ.BasisX.AngleOnPlaneTo(RootProcess.Object.Transform.OfVector(basisX), XYZ.BasisZ);
			}
			else
			{
				location = point.Point;
				rotation = point.Rotation;
			}
			Point = PointProcess.XYZ(location);
			LocationPoint = Point;
			Rotation = rotation;
			StartPoint = "";
			EndPoint = "";
			Center = "";

			// A point location still gets one Points entry, with id 0, at the transformed
			// position.
			Points.Add(new PointProcess(location, 0));
		}

		public LocationProcess(Autodesk.Revit.DB.Transform transform)
		{
			SetTransform(transform);
		}

		private void SetTransform(Autodesk.Revit.DB.Transform transform)
		{
			Type = "Point";
			// Unlike SetPoint, the origin is used without the root transform, and no Points entry
			// is added.
			Point = PointProcess.XYZ(transform.Origin);
			// Rotation is measured from world X to the transform's X axis, in the same sense as
			// the angle in SetPoint.
			Rotation = XYZ.BasisX.AngleOnPlaneTo(transform.BasisX, XYZ.BasisZ);
		}

		public override void Dispose()
		{
			Output.ClearList(Points);
			Points = null;
			base.Dispose();
		}
	}

	public class Tessellate
	{
		public static List<XYZ> LineTessellate(Autodesk.Revit.DB.Line line)
		{
			// A line needs only its two endpoints, with no subdivision by length.
			return new() { line.GetEndPoint(0), line.GetEndPoint(1) };
		}
		public static List<XYZ> ArcTessellate(Autodesk.Revit.DB.Arc arc)
		{
			double lengthPerSegment = 500;
			if (double.TryParse(SystemData.ConfigParam("TessellateMax"), out var configured) && 0 < configured)
			{
				lengthPerSegment = configured;
			}
			// Converts millimetres to feet: the default 500 becomes 500 / 1000 * 3.28084, about
			// 1.640 feet per segment.
			lengthPerSegment = lengthPerSegment / 1000 * 3.28084;

			double num = arc.Length / lengthPerSegment;
			// Rounds the count up. An arc 4 feet long gives 4 / 1.640, about 2.44, so 3 segments;
			// an exact 2.0 stays 2.
			if (Math.Floor(num) != num)
			{
				num += 1.0;
			}
			num = Math.Floor(num);

			double sParam = arc.GetEndParameter(0);
			double eParam = arc.GetEndParameter(1);
			// Wrapped parameters are unrolled by adding 2π so that the span is positive.
			if (eParam < sParam)
			{
				eParam += Math.PI * 2.0;
			}
			double cenInterval = (eParam - sParam) / num;

			var points = new List<XYZ>();
			double cenParam = sParam;
			// With 3 steps, the loop usually samples the start plus two interior points, and the
			// check below then adds the end at the parameter where the loop stopped.
			while (cenParam < eParam)
			{
				points.Add(arc.Evaluate(cenParam, false));
				cenParam += cenInterval;
			}
			// Rounding can leave the last step short of the end, so the end is added when only the
			// start was sampled or the last point lies more than 0.1 feet away.
			if (points.Count == 1 || 0.1 < arc.GetEndPoint(1).DistanceTo(points[^1]))
			{
				points.Add(arc.Evaluate(cenParam, false));
			}
			return points;
		}

		public static List<XYZ> OtherTessellate(Autodesk.Revit.DB.Curve curve)
		{
			double lengthPerSegment = 500;
			if (double.TryParse(SystemData.ConfigParam("TessellateMax"), out var configured) && 0 < configured)
			{
				lengthPerSegment = configured;
			}
			lengthPerSegment = lengthPerSegment / 1000 * 3.28084;

			double sParam = curve.GetEndParameter(0);
			double eParam = curve.GetEndParameter(1);

			// As for arcs, the count comes from the curve length; the parameter span is then
			// divided evenly.
			double num = curve.Length / lengthPerSegment;
			if (Math.Floor(num) != num)
			{
				num += 1.0;
			}
			num = Math.Floor(num);

			double cenInterval = (eParam - sParam) / num;

			var points = new List<XYZ>();
			double cenParam = sParam;
			while (cenParam < eParam)
			{
				points.Add(curve.Evaluate(cenParam, false));
				cenParam += cenInterval;
			}
			// Unlike ArcTessellate, there is no 2π unrolling and no single-point check; the end is
			// appended only by the distance test.
			if (0.1 < curve.GetEndPoint(1).DistanceTo(points[^1]))
			{
				points.Add(curve.Evaluate(cenParam, false));
			}
			return points;
		}
	}
}
