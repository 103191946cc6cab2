/*
 * Writes a room with its boundary loops and its location point. The loops are measured at wall
 * centers, or at the core boundary when the boundary setting asks for it. Each loop becomes a
 * BoundaryProcess numbered from 0, built without an area, so its segments go through the analysis
 * path.
 */
using Autodesk.Revit.DB;
using SyraNex.RevitAnalysis;
using ElreTor;

namespace SyraNex.Features.Output
{
	public class RoomProcess : Room
	{
		public RoomProcess() { }

		public RoomProcess(Autodesk.Revit.DB.Architecture.Room room)
		{
			ElementBaseProcess.ElementBaseSet(this, room, true);

			//境界線を取得
			var boundaryLocation = SpatialElementBoundaryLocation.Center;
			if (vwmSetBoundary.Object.BoundaryCore)
			{
				boundaryLocation = SpatialElementBoundaryLocation.CoreBoundary;
			}
			SpatialElementBoundaryOptions opt = new();
			opt.SpatialElementBoundaryLocation = boundaryLocation;
			opt.StoreFreeBoundaryFaces = true;
			var boundarys = room.GetBoundarySegments(opt);
			var index = 0;
			foreach (List<BoundarySegment> boundary in boundarys)
			{
				//元が閉じたカーブループなので逆順にすることはしない
				Boundaries.Add(new BoundaryProcess(boundary, SyraNex.RevitAnalysis.Analysis.GetTransform(room), index));
				index++;
			}

			if (room.Location is Autodesk.Revit.DB.LocationPoint location)
			{
				XYZ point = null;
				if (RootProcess.Object.Transform != null)
				{
					point = RootProcess.Object.Transform.OfPoint(location.Point);
				}
				else
				{
					point = location.Point;
				}
				// The point gets the root transform here and the base Z shift in PointProcess; a
				// room without a LocationPoint keeps Point unset.
				Point = new PointProcess(point, 0);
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
