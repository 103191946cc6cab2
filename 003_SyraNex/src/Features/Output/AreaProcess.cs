/*
 * Builds the exported form of a Revit area from three parts: its element base data, one
 * BoundaryProcess per boundary loop measured at the boundary centre, and its location point mapped
 * through the root transform. Dispose releases the boundary list and the point before the base
 * class.
 */
using System;

namespace SyraNex.Features.Output
{
    public class AreaProcess : Area
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public AreaProcess()
        {
        }
        public AreaProcess(Autodesk.Revit.DB.Area area)
        {
            ElementBaseProcess.ElementBaseSet(this, area, true);
            var sebl = Autodesk.Revit.DB.SpatialElementBoundaryLocation.Center;
            var sebo = new Autodesk.Revit.DB.SpatialElementBoundaryOptions();
            sebo.SpatialElementBoundaryLocation = sebl;
            sebo.StoreFreeBoundaryFaces = true;

            var id = 0;
            // GetBoundarySegments returns one list of segments per closed loop. id numbers the
            // loops 0, 1, 2 in that order, and each BoundaryProcess also receives the area and its
            // transform.
            var boundaries = area.GetBoundarySegments(sebo);
            foreach (var boundary in boundaries)
            {
                Boundaries.Add(new BoundaryProcess(boundary, RevitAnalysis.Analysis.GetTransform(area), id, area));
                id++;
            }

            // Areas without a point location leave Point unset, so Dispose then skips
            // Point.
            var locPoint = area.Location as Autodesk.Revit.DB.LocationPoint;
            if (locPoint != null)
            {
                Autodesk.Revit.DB.XYZ point = null;
                // When a root transform is set, the point is moved into the root frame, the same
                // mapping LoopProcess applies to face points.
                if (RootProcess.Object.Transform != null)
                {
                    point = RootProcess.Object.Transform.OfPoint(locPoint.Point);
                }
                else
                {
                    point = locPoint.Point;
                }

                Point = new PointProcess(point, 0);
            }
        }
        public override void Dispose()
        {
            Output.ClearList(Boundaries);
            Boundaries = null;
            Point?.Dispose();
            Point = null;
            base.Dispose();
        }
    }
}
