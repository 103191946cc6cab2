/*
 * Turns one Revit curve into a curve record for output. The curve is first moved by the root
 * transform when one is set, then described by type, endpoints, center, radius and direction, and
 * tessellated into numbered points. With reverse set, the endpoints are swapped and the point list
 * is reversed, so the record runs the other way.
 */
using Autodesk.Revit.DB;
namespace SyraNex.Features.Output
{
	public class CurveProcess : Curve
	{
		public CurveProcess() { }

		public CurveProcess(Autodesk.Revit.DB.Curve curve, bool reverse)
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
					if (reverse == true)
					{
						StartPoint = PointProcess.XYZ(line.GetEndPoint(1));
						EndPoint = PointProcess.XYZ(line.GetEndPoint(0));
					}
					else
					{
						StartPoint = PointProcess.XYZ(line.GetEndPoint(0));
						EndPoint = PointProcess.XYZ(line.GetEndPoint(1));
					}
					Center = "";
					// Lines and other non-arc curves get an empty center and a radius of "-1.0".
					Radius = "-1.0";
					Clockwise = false;
					points = Tessellate.LineTessellate(line);
					break;
				case Autodesk.Revit.DB.Arc arc:
					Type = "Arc";
					if (reverse == true)
					{
						// Arc endpoints and tessellated points both come from the transformed
						// curve.
						StartPoint = PointProcess.XYZ(arc.GetEndPoint(1));
						EndPoint = PointProcess.XYZ(arc.GetEndPoint(0));
					}
					else
					{
						StartPoint = PointProcess.XYZ(arc.GetEndPoint(0));
						EndPoint = PointProcess.XYZ(arc.GetEndPoint(1));
					}
					Center = PointProcess.XYZ(arc.Center);
					Radius = PointProcess.FormatLength(arc.Radius);
					// Exact comparison: this is true only when the normal points straight along
					// -Z, because the dot product equals the product of the lengths only for
					// parallel vectors with the same direction. The XOR with reverse flips it, so
					// a clockwise arc written reversed reads counterclockwise.
					var clockwise = arc.Normal.DotProduct(XYZ.BasisZ * -1.0) == arc.Normal.GetLength() * XYZ.BasisZ.GetLength();
					Clockwise = clockwise ^ reverse;
					points = Tessellate.ArcTessellate(arc);
					break;
				default:
					Type = "Unknown";
					if (reverse == true)
					{
						StartPoint = PointProcess.XYZ(temp.GetEndPoint(1));
						EndPoint = PointProcess.XYZ(temp.GetEndPoint(0));
					}
					else
					{
						StartPoint = PointProcess.XYZ(temp.GetEndPoint(0));
						EndPoint = PointProcess.XYZ(temp.GetEndPoint(1));
					}
					Center = "";
					Radius = "-1.0";
					Clockwise = false;
					points = Tessellate.OtherTessellate(temp);
					break;
			}
			if (reverse == true)
			{
				points.Reverse();
			}
			var index = 0;
			foreach(var point in points)
			{
				// Point ids follow the final order, so after a reversal id 0 is the old last
				// point.
				Points.Add(new PointProcess(point, index));
				index++;
			}
		}

		public override void Dispose()
		{
			Output.ClearList(Points);
			Points = null;
			base.Dispose();
		}
	}
}
