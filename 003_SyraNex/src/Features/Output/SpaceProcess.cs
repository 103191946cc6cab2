/*
 * Exports a Revit MEP space: its element base data, the unique ids of its room and zone, one
 * BoundaryProcess per boundary loop, and its location point in the root frame. Dispose releases
 * the boundaries and the point before the base class.
 */
using System;

namespace SyraNex.Features.Output
{
    public class SpaceProcess : Space
    {
        /// <summary>
        /// ダミーコンストラクタ
        /// </summary>
        public SpaceProcess()
        {
        }
        public SpaceProcess(Autodesk.Revit.DB.Mechanical.Space space)
        {
            ElementBaseProcess.ElementBaseSet(this, space, true);
            // Room and Zone hold an empty string, not null, when the space has none.
            if (space.Room != null)
            {
                Room = space.Room.UniqueId;
            }
            else
            {
                Room = "";
            }
            if (space.Zone != null)
            {
                Zone = space.Zone.UniqueId;
            }
            else
            {
                Zone = "";
            }

            var sebl = Autodesk.Revit.DB.SpatialElementBoundaryLocation.Center;
            // Boundaries are measured at the boundary centre, or at the core centre when
            // vwmSetBoundary.Object.BoundaryCore is set.
            if (vwmSetBoundary.Object.BoundaryCore)
            {
                sebl = Autodesk.Revit.DB.SpatialElementBoundaryLocation.CoreCenter;
            }
            var sebo = new Autodesk.Revit.DB.SpatialElementBoundaryOptions();
            sebo.SpatialElementBoundaryLocation = sebl;
            sebo.StoreFreeBoundaryFaces = true;

            var id = 0;
            var boundaries = space.GetBoundarySegments(sebo);
            foreach (var boundary in boundaries)
            {
                // Loops are numbered from 0 in the order GetBoundarySegments returns them. Unlike
                // areas, null is passed where the element would go.
                Boundaries.Add(new BoundaryProcess(boundary, RevitAnalysis.Analysis.GetTransform(space), id, null));
                id++;
            }

            // Spaces without a point location leave Point unset.
            var locPoint = space.Location as Autodesk.Revit.DB.LocationPoint;
            if (locPoint != null)
            {
                Autodesk.Revit.DB.XYZ point = null;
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
