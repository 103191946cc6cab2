/*
 * Converts a Revit curve into the exported curve record: its type, start and end point strings,
 * center, radius, direction flag and tessellated point list. The curve is first moved by the
 * global transform when RootProcess holds one, and every value afterwards is read from the moved
 * copy. Lines, arcs and other curves each get their own branch. Lines and unknown curves carry an
 * empty center, a radius of "-1.0" and no clockwise flag. The reverse flag swaps the endpoints and
 * reverses the point list, so the record runs from end to start.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SyraNex
{
    public class CurveProcess : Curve
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CurveProcess():base()
        {
        }

        public CurveProcess(Autodesk.Revit.DB.Curve curve, bool reverse)
        {

            Autodesk.Revit.DB.Curve transedCurve = null;
            // CreateTransformed returns a new curve; with no transform the original curve is used
            // directly.
            if (RootProcess.Object.Transform != null)
                transedCurve = curve.CreateTransformed(RootProcess.Object.Transform);
            else
                transedCurve = curve;

            List<XYZ> tessellated = null;
            switch (transedCurve)
            {
                case Line line:
                    Type = "Line";
                    if (reverse)
                    {
                        StartPoint = PointProcess.XYZ(line.GetEndPoint(1), false);
                        EndPoint = PointProcess.XYZ(line.GetEndPoint(0), false);
                    }
                    else
                    {
                        StartPoint = PointProcess.XYZ(line.GetEndPoint(0), false);
                        EndPoint = PointProcess.XYZ(line.GetEndPoint(1), false);
                    }

                    Center = "";
                    Radius = "-1.0";
                    Clockwise = false;
                    tessellated = Tessellate.LineTessellate(line);
                    break;
                case Arc arc:
                    Type = "Arc";
                    if (reverse)
                    {
                        // Arc endpoints, center and points all use the transformed arc.
                        StartPoint = PointProcess.XYZ(arc.GetEndPoint(1), false);
                        EndPoint = PointProcess.XYZ(arc.GetEndPoint(0), false);
                    }
                    else
                    {
                        StartPoint = PointProcess.XYZ(arc.GetEndPoint(0), false);
                        EndPoint = PointProcess.XYZ(arc.GetEndPoint(1), false);
                    }

                    Center = PointProcess.XYZ(arc.Center, false);
                    Radius = PointProcess.FormatLength(arc.Radius);
                    // newCw is true only when the normal points along negative Z, because the dot
                    // product with -Z then equals the normal's length times 1. For a normal of
                    // (0,0,-1) both sides are 1; for (0,0,1) the left side is -1, so the arc
                    // counts as counter-clockwise. The comparison is exact, so it holds only for
                    // normals lying along -Z.
                    var newCw = arc.Normal.DotProduct(XYZ.BasisZ * -1) == arc.Normal.GetLength() * XYZ.BasisZ.GetLength();
                    // XOR with reverse flips the flag, so a clockwise arc read from end to start
                    // is recorded as counter-clockwise.
                    Clockwise = newCw ^ reverse;
                    tessellated = Tessellate.ArcTessellate(arc);
                    break;
                default:
                    Type = "Unknown";
                    if (reverse)
                    {
                        StartPoint = PointProcess.XYZ(transedCurve.GetEndPoint(1), false);
                        EndPoint = PointProcess.XYZ(transedCurve.GetEndPoint(0), false);
                    }
                    else
                    {
                        StartPoint = PointProcess.XYZ(transedCurve.GetEndPoint(0), false);
                        EndPoint = PointProcess.XYZ(transedCurve.GetEndPoint(1), false);
                    }

                    Center = "";
                    Radius = "-1.0";
                    Clockwise = false;
                    // The fallback splits the transformed curve, so its points carry the global
                    // transform.
                    tessellated = Tessellate.OtherTessellate(transedCurve);
                    break;
            }

            // Keeps the point order matching the swapped StartPoint and EndPoint.
            if (reverse)
                tessellated.Reverse();
            // Point indexes start at 0 and follow the final, possibly reversed, order.
            var i = 0;
            foreach (var xyz in tessellated)
            {
                Points.Add(new PointProcess(xyz, i));
                i++;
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
