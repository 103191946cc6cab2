/*
 * Exports an MEP space with its base element data, the UniqueIds of its room and zone, its
 * boundary loops and its location point. Room and Zone are empty strings when the space has
 * neither. Boundaries use the same finish-or-core choice as RoomProcess, driven by vwmSetBoundary,
 * and pass no area, so they take the generic segment path. The location point is moved by the
 * global transform when one is set.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using SyraNex.RevitAnalysis;

namespace SyraNex
{
    public class SpaceProcess : Space
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SpaceProcess()
        {
        }

        public SpaceProcess(Autodesk.Revit.DB.Mechanical.Space space)
        {
            ElementBaseProcess.ElementBaseSett(this, space, true);

            if (space.Room != null)
                Room = space.Room.UniqueId;
            else
                Room = "";
            if (space.Zone != null)
                Zone = space.Zone.UniqueId;
            else
                Zone = "";

            SpatialElementBoundaryLocation location = SpatialElementBoundaryLocation.Finish;
            if (vwmSetBoundary.Object.BoundaryCore)
                location = SpatialElementBoundaryLocation.CoreBoundary;

            var options = new SpatialElementBoundaryOptions();
            options.SpatialElementBoundaryLocation = location;
            options.StoreFreeBoundaryFaces = true;
            // i numbers the loops from 0 in the order GetBoundarySegments returns them.
            var i = 0;
            foreach (List<BoundarySegment> segments in space.GetBoundarySegments(options))
            {
                Boundaries.Add(new BoundaryProcess(segments, Analysis.GetTransform(space), i));
                i++;
            }

            var mep = space.Location as LocationPoint;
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
            Output.ClearList(Boundaries);
            Boundaries = null;
            // Point is null for a space without a location point.
            Point?.Dispose();
            Point = null;
            base.Dispose();

        }
    }
}
