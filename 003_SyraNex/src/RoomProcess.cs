/*
 * Exports a room with its base element data, boundary loops and location point. Loops are read at
 * the finish face, or at the core boundary when vwmSetBoundary.Object.BoundaryCore is set. Each
 * loop becomes a BoundaryProcess numbered from 0 and built without the area argument, so its
 * segments go through the generic analysis path. The location point is moved by the global
 * transform when one is set.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using SyraNex.RevitAnalysis;

namespace SyraNex
{
    public class RoomProcess : Room
    {
        public RoomProcess()
        {
        }

        public RoomProcess(Autodesk.Revit.DB.Architecture.Room room)
        {
            ElementBaseProcess.ElementBaseSett(this, room, true);

            SpatialElementBoundaryLocation location = SpatialElementBoundaryLocation.Finish;
            if (vwmSetBoundary.Object.BoundaryCore)
                location = SpatialElementBoundaryLocation.CoreBoundary;

            var options = new SpatialElementBoundaryOptions();
            options.SpatialElementBoundaryLocation = location;
            options.StoreFreeBoundaryFaces = true;
            var i = 0;
            // Free boundary faces are stored as well, and the loop order sets each boundary's Id.
            foreach (List<BoundarySegment> segments in room.GetBoundarySegments(options))
            {
                Boundaries.Add(new BoundaryProcess(segments, Analysis.GetTransform(room), i));
                i++;
            }

            // Unplaced rooms have no location point and leave Point null, which Dispose skips.
            var mep = room.Location as LocationPoint;
            if (mep != null)
            {
                XYZ loc = null;
                if (RootProcess.Object.Transform != null)
                    loc = RootProcess.Object.Transform.OfPoint(mep.Point);
                else
                    loc = mep.Point;

                Point = new PointProcess(loc, 0);
            }
        }

        public override void Dispose()
        {
            Point?.Dispose();
            Point = null;
            Output.ClearList(Boundaries);
            Boundaries = null;
            base.Dispose();
        }
    }
}
