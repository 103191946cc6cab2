/*
 * Turns one boundary loop, or a set of model curves, into a numbered list of exported segments.
 * For room and space loops, each Revit segment goes through the analysis object's GetSegments. For
 * area loops, the level wall list is set first and each segment is split by SplitAreaLine. Every
 * resulting piece becomes its own SegmentProcess, and the numbering runs on across the whole loop
 * rather than restarting for each source segment.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using SyraNex.RevitAnalysis;

namespace SyraNex
{
    public class BoundaryProcess : Boundary
    {
        public BoundaryProcess()
        {
            
        }

        public BoundaryProcess(List<BoundarySegment> segments, Transform transform, int id, Autodesk.Revit.DB.Area area = null)
        {
	        Id = id;
            var i = 0;
            if (area != null)
	        {
		        // Runs once per loop, before any SplitAreaLine call below.
		        SimpleAna.AreaWallUitls.SetThisLevelWallList(area);
	        }

	        foreach (var segment in segments)
            {
	            if (area == null)
	            {
					var bs =Output.Object.Analysis.GetSegments(segment, transform, RootProcess.Object.Document);
					foreach (var b in bs)
					{
						Segments.Add(new SegmentProcess(b, i, false));
						i++;
					}
				}
                else
                {
					var bs = SimpleAna.AreaWallUitls.SplitAreaLine(segment, transform, area.Document);
					foreach (var b in bs)
					{
						Segments.Add(new SegmentProcess(b, i, false));
						i++;
					}
				}
            }
        }

        public BoundaryProcess(ModelCurveArray curves, int id)
        {
            Id = id;
            var i = 0;
            foreach (var segment in curves)
            {
                Segments.Add(new SegmentProcess((ModelCurve)segment, i, false));
                i++;
            }
        }


        public override void Dispose()
        {
            Output.ClearList(Segments);
            Segments = null;
            base.Dispose();
        }
    }
}
