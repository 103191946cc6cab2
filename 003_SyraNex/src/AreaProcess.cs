/*
 * Builds the exported form of a Revit area from its base element data, its boundary loops and an
 * optional location point. The loops are read at the finish face, and the point is moved by the
 * global transform when RootProcess holds one. Each boundary receives the area itself, so
 * BoundaryProcess takes its wall-splitting path instead of the generic segment path. Dispose
 * releases the boundaries and the point before the base.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using SyraNex.RevitAnalysis;

namespace SyraNex
{
    public class AreaProcess : Area
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AreaProcess():base()
        {
        }

        public AreaProcess(Autodesk.Revit.DB.Area area)
        {
            ElementBaseProcess.ElementBaseSett(this, area, true);
            // Areas always use the finish location here, while rooms and spaces can switch to the
            // core boundary.
            SpatialElementBoundaryLocation location = SpatialElementBoundaryLocation.Finish;
            var options = new SpatialElementBoundaryOptions();
            options.SpatialElementBoundaryLocation = location;
            options.StoreFreeBoundaryFaces = true;
           
            // i numbers the loops from 0 in enumeration order and becomes each boundary's Id.
            var i = 0;
            foreach (List<BoundarySegment> segments in area.GetBoundarySegments(options))
            {
                Boundaries.Add(new BoundaryProcess(segments, Analysis.GetTransform(area), i, area));
                i++;
            }

	        var mep = area.Location as LocationPoint;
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
	        // Point is null for an area without a location point.
	        if (Point != null)
		        Point.Dispose();
	        Point = null;
            base.Dispose();
        }
    }
}
