/*
 * Turns a Revit face into exported loops, and each loop into an ordered list of points.
 * FaceProcess makes one LoopProcess per edge loop. LoopProcess tessellates every edge, chains the
 * pieces end to end into one polyline and drops the repeated closing point. It then maps each
 * point through the root transform before wrapping it in a PointProcess. Dispose clears the child
 * lists from the face down.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyraNex.Features.Output
{
    public class FaceProcess : Face
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public FaceProcess()
        {
        }
        public FaceProcess(Autodesk.Revit.DB.Face face, int id)
        {
            Id = id;
            var idLoop = 0;
            // EdgeLoops holds one EdgeArray per boundary loop of the face, and the loops are
            // numbered 0, 1, 2 in that order.
            foreach (Autodesk.Revit.DB.EdgeArray edgeArray in face.EdgeLoops)
            {
                Loops.Add(new LoopProcess(edgeArray, idLoop));
                idLoop++;
            }
        }

        public override void Dispose()
        {
            Output.ClearList(Loops);
            Loops = null;
            base.Dispose();
        }
    }

    public class LoopProcess : Loop
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public LoopProcess()
        {
        }
        public LoopProcess(Autodesk.Revit.DB.EdgeArray loop, int id)
        {
            Id = id;

            var resultPoints = (System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>)null;
            var multiPoints = new System.Collections.Generic.List<System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>>();
            // Each edge becomes its own point list; lines, arcs and other curves are tessellated
            // by separate Tessellate methods. Edges are not assumed to be ordered or oriented head
            // to tail.
            foreach (Autodesk.Revit.DB.Edge edge in loop)
            {
                var curve = edge.AsCurve();
                var points = (System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>)null;
                var line = curve as Autodesk.Revit.DB.Line;
                if (line != null)
                {
                    points = Tessellate.LineTessellate(line);
                }
                else if (curve is Autodesk.Revit.DB.Arc arc)
                {
                    points = Tessellate.ArcTessellate(arc);
                }
                else
                {
                    points = Tessellate.OtherTessellate(curve);
                }
                resultPoints = new System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>();
                foreach (var point in points)
                {
                    resultPoints.Add(point);
                }
                multiPoints.Add(resultPoints);
            }

            resultPoints = new System.Collections.Generic.List<Autodesk.Revit.DB.XYZ>();
            resultPoints.AddRange(multiPoints[0]);
            multiPoints.RemoveAt(0);

            bool failure = false;
            // Each pass joins the first remaining list that touches either end of the result
            // within 0.01, reversing it when needed and dropping the shared point. Example: with
            // result [p0,p1], the list [p2,p1] ends at p1, so it becomes [p1,p2], loses p1 and
            // gives [p0,p1,p2]. Then [p2,p0] starts at p2 and gives [p0,p1,p2,p0].
            while (0 < multiPoints.Count)
            {
                var count = multiPoints.Count;
                for (var i = 0; i < multiPoints.Count; i++)
                {
                    var points = multiPoints[i];
                    if (points[0].DistanceTo(resultPoints[resultPoints.Count - 1]) < 0.01)
                    {
                        points.RemoveAt(0);
                        resultPoints.AddRange(points);
                        multiPoints.RemoveAt(i);
                        break;
                    }
                    if (points[points.Count - 1].DistanceTo(resultPoints[resultPoints.Count - 1]) < 0.01)
                    {
                        points.Reverse();
                        points.RemoveAt(0);
                        resultPoints.AddRange(points);
                        multiPoints.RemoveAt(i);
                        break;
                    }
                    if (points[0].DistanceTo(resultPoints[0]) < 0.01)
                    {
                        points.Reverse();
                        points.RemoveAt(points.Count - 1);
                        resultPoints.InsertRange(0, points);
                        multiPoints.RemoveAt(i);
                        break;
                    }
                    if (points[points.Count - 1].DistanceTo(resultPoints[0]) < 0.01)
                    {
                        points.RemoveAt(points.Count - 1);
                        resultPoints.InsertRange(0, points);
                        multiPoints.RemoveAt(i);
                        break;
                    }
                }
                // A pass that joined nothing means the pieces do not form one connected chain, so
                // the whole loop is discarded rather than exported in part.
                if (count == multiPoints.Count)
                {
                    failure = true;
                    break;
                }
            }

            if (failure)
            {
                resultPoints.Clear();
            }

            // For a closed loop the last point repeats the first, so it is removed; in the
            // example, [p0,p1,p2,p0] becomes [p0,p1,p2].
            if (0 < resultPoints.Count)
            {
                resultPoints.RemoveAt(resultPoints.Count - 1);
            }

            var idPoint = 0;
            foreach (var point in resultPoints)
            {
                Autodesk.Revit.DB.XYZ xyz = null;
                // Points are stored in the root frame when a root transform is set, and their ids
                // follow the chained order from 0.
                if (RootProcess.Object.Transform != null)
                {
                    xyz = RootProcess.Object.Transform.OfPoint(point);
                }
                else
                {
                    xyz = point;
                }
                Points.Add(new PointProcess(xyz, idPoint));
                idPoint++;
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
