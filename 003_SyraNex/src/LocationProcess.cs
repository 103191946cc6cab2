/*
 * Converts a Revit location, a bare curve or a transform into the exported location record. Curves
 * follow the same transform-then-classify path as CurveProcess, without reversal, and end with
 * Point set to an empty string. Point locations store the moved point, its rotation and a
 * single-entry point list, leaving StartPoint, EndPoint and Center empty. A transform yields a
 * point record from its origin and X axis and adds nothing to Points. Location types other than
 * curve or point leave every field at its default.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using SyraNex.RevitAnalysis;

namespace SyraNex
{
    public class LocationProcess : Location
    {
        public LocationProcess():base()
        {
        }

        public LocationProcess(Autodesk.Revit.DB.Location location)
        {
            switch (location)
            {
                case LocationCurve curve:
                    SetCurve(curve.Curve);
                    break;
                case LocationPoint point:
                    SetPoint(point);
                    break;
            }
        }

        public LocationProcess(Autodesk.Revit.DB.Curve curve)
        {
            SetCurve(curve);
        }

        private void SetCurve(Autodesk.Revit.DB.Curve curve)
        {
            Autodesk.Revit.DB.Curve transedCurve = null;
            if (RootProcess.Object.Transform != null)
                transedCurve = curve.CreateTransformed(RootProcess.Object.Transform);
            else
                transedCurve = curve;

            List<XYZ> tessellated = null;
            switch (transedCurve)
            {
                case Line line:
                    Type = "Line";
                    StartPoint = PointProcess.XYZ(line.GetEndPoint(0), false);
                    EndPoint = PointProcess.XYZ(line.GetEndPoint(1), false);
                    Center = "";
                    Radius = "-1.0";
                    Clockwise = false;
                    tessellated = Tessellate.LineTessellate(line);
                    break;
                case Arc arc:
                    Type = "Arc";
                    StartPoint = PointProcess.XYZ(arc.GetEndPoint(0), false);
                    EndPoint = PointProcess.XYZ(arc.GetEndPoint(1), false);
                    Center = PointProcess.XYZ(arc.Center, false);
                    Radius = PointProcess.FormatLength(arc.Radius);
                    // This is the same exact test as in CurveProcess: it is true only when the arc
                    // normal points along negative Z.
                    var newCw = arc.Normal.DotProduct(XYZ.BasisZ * -1) == arc.Normal.GetLength() * XYZ.BasisZ.GetLength();
                    Clockwise = newCw;
                    tessellated = Tessellate.ArcTessellate(arc);
                    break;
                default:
                    Type = "Unknown";
                    // As in the other cases, endpoints and points are both read from the transformed curve.
                    StartPoint = PointProcess.XYZ(transedCurve.GetEndPoint(0), false);
                    EndPoint = PointProcess.XYZ(transedCurve.GetEndPoint(1), false);
                    Center = "";
                    Radius = "-1.0";
                    Clockwise = false;
                    tessellated = Tessellate.OtherTessellate(transedCurve);
                    break;
            }

            Point = "";

            // The tessellation may start from either end, so if the first sample lies more than
            // 0.001 ft from the curve's start point the list is flipped and Points runs from start
            // to end. A list that already begins at the start point, as the line case always does,
            // is kept as it is.
            if (tessellated[0].DistanceTo(transedCurve.GetEndPoint(0)) > 0.001) tessellated.Reverse();
            var i = 0;
            foreach (var xyz in tessellated)
            {
                Points.Add(new PointProcess(xyz, i));
                i++;
            }
        }

        private void SetPoint(LocationPoint point)
        {
	        Type = "Point";

	        XYZ locationPoint = null;
	        double rotate = 0;

	        if (RootProcess.Object.Transform != null)
	        {
		        locationPoint = RootProcess.Object.Transform.OfPoint(point.Point);
		        // Rotation is rebuilt by turning local X through the point's rotation, sending it
		        // through the global transform, and measuring it from global X about Z. For a
		        // point rotation of 90° and a transform that turns 30° about Z, local X ends at
		        // 120°, so rotate is 120° expressed in radians.
		        var rotation = Transform.CreateRotation(XYZ.BasisZ, point.Rotation);
				rotate = XYZ.BasisX.AngleOnPlaneTo(RootProcess.Object.Transform.OfVector(rotation.OfVector(XYZ.BasisX)), XYZ.BasisZ);
	        }
	        else
	        {
		        locationPoint = point.Point;
		        rotate = point.Rotation;
	        }


			Point = PointProcess.XYZ(locationPoint, false);
			Rotation = rotate;
			StartPoint = "";
			EndPoint = "";
			Center = "";
			Points.Add(new PointProcess(locationPoint, 0));
        }

        public LocationProcess(Transform transform)
        {
            SetTransform(transform);
        }

        private void SetTransform(Transform transform)
        {
	        Type = "Point";
			Point = PointProcess.XYZ(transform.Origin, false);
	        // The rotation is the angle from global X to the transform's X basis, measured
	        // about Z.
	        Rotation = XYZ.BasisX.AngleOnPlaneTo(transform.BasisX, XYZ.BasisZ);
        }


		public override void Dispose()
        {
            Output.ClearList(Points);
            Points = null;
            base.Dispose();
        }
    }
}
