/*
 * Converts Revit room or area boundary segments, or a set of model curves, into an ordered list of
 * SegmentProcess entries. Each constructor walks its input once and numbers entries with one
 * running index, so ids run 0, 1, 2 in add order across all input. Unbound arcs and ellipses are
 * split into two bound halves that share one element id. Dispose clears the segment list before
 * the base type's Dispose.
 */
using Autodesk.Revit.DB;
using ElreTor;
using System.Linq;

namespace SyraNex.Features.Output
{
	public class BoundaryProcess : Boundary
	{
		public BoundaryProcess() { }

		/// <summary>
		/// With no area, segments are resolved through Output.Object.Analysis.GetSegments. With an
		/// area, the area's level walls are set once before the loop, and each segment then goes
		/// through SplitAreaLine instead. Every entry here is made with reverse false.
		/// </summary>
		public BoundaryProcess(IList<BoundarySegment> segments, Autodesk.Revit.DB.Transform transform, int id, Autodesk.Revit.DB.Area area = null)
		{
			Id = id;
			var index = 0;
			if(area != null)
			{
				SimpleAna.AreaWallUitls.SetThisLevelWallList(area);
			}
			foreach (var segment in segments)
			{
				if(area == null)
				{
					//すでにUidの一致する境界線情報への再保存を回避
					var segmentUids = new List<string>();
					// The Uid list is rebuilt for each boundary segment, so repeated Uids are
					// dropped only among the pieces that one segment yields.
					foreach (var analysis in Output.Object.Analysis.GetSegments(segment, transform, RootProcess.Object.Document))
					{
						if(segmentUids.Contains(analysis.Uid) == false)
						{
							//円弧と楕円の場合は切る
							var curve = analysis.Curve;
							if (curve is Autodesk.Revit.DB.Arc || curve is Autodesk.Revit.DB.Ellipse)
							{
								if (curve.IsBound == false)
								{
									var tempCurve = curve.Clone();
									// Example: an unbound arc with one Uid becomes two entries,
									// one over parameters 0 to π and one over π to 2π, taking the
									// next two ids, say 3 and 4; the Uid is then recorded so later
									// pieces with it are skipped.
									tempCurve.MakeBound(0, Math.PI);
									Segments.Add(new SegmentProcess(tempCurve, index, analysis.Uid, false));
									index++;
									var tempCurve2 = curve.Clone();
									tempCurve2.MakeBound(Math.PI, Math.PI * 2.0);
									Segments.Add(new SegmentProcess(tempCurve2, index, analysis.Uid, false));
									index++;
									segmentUids.Add(analysis.Uid);
									continue;
								}
							}
							Segments.Add(new SegmentProcess(analysis, index, false));
							index++;
							segmentUids.Add(analysis.Uid);
						}
					}
				}
				else
				{
					//すでにUidの一致する境界線情報への再保存を回避
					var segmentUids = new List<string>();
					foreach (var analysis in SimpleAna.AreaWallUitls.SplitAreaLine(segment, transform, area.Document))
					{
						if(segmentUids.Contains(analysis.Uid) == false)
						{
							//円弧と楕円の場合は切る
							var curve = analysis.Curve;
							if (curve is Autodesk.Revit.DB.Arc || curve is Autodesk.Revit.DB.Ellipse)
							{
								if (curve.IsBound == false)
								{
									var tempCurve = curve.Clone();
									tempCurve.MakeBound(0, Math.PI);
									Segments.Add(new SegmentProcess(tempCurve, index, analysis.Uid, false));
									index++;
									var tempCurve2 = curve.Clone();
									tempCurve2.MakeBound(Math.PI, Math.PI * 2.0);
									Segments.Add(new SegmentProcess(tempCurve2, index, analysis.Uid, false));
									index++;
									segmentUids.Add(analysis.Uid);
									continue;
								}
							}
							Segments.Add(new SegmentProcess(analysis, index, false));
							index++;
							segmentUids.Add(analysis.Uid);
						}
					}
				}
			}
		}

		/// <summary>
		/// Here duplicates are checked across the whole array. Bound curves go through the
		/// ModelCurve overload of SegmentProcess, split halves use clones of GeometryCurve, and
		/// both pass reverse on.
		/// </summary>
		public BoundaryProcess(Autodesk.Revit.DB.ModelCurveArray curves, int id, bool reverse)
		{
			Id = id;
			var index = 0;
			//すでにUidの一致する境界線情報への再保存を回避
			var segmentUids = new List<string>();
			foreach (Autodesk.Revit.DB.ModelCurve segment in curves)
			{
				if(segmentUids.Contains(segment.UniqueId) == false)
				{
					//円弧と楕円の場合は切る
					var curve = segment.GeometryCurve;
					if (curve is Autodesk.Revit.DB.Arc || curve is Autodesk.Revit.DB.Ellipse)
					{
						if (curve.IsBound == false)
						{
							var tempCurve = curve.Clone();
							tempCurve.MakeBound(0, Math.PI);
							Segments.Add(new SegmentProcess(tempCurve, index, segment.UniqueId, reverse));
							index++;
							var tempCurve2 = curve.Clone();
							tempCurve2.MakeBound(Math.PI, Math.PI * 2.0);
							Segments.Add(new SegmentProcess(tempCurve2, index, segment.UniqueId, reverse));
							index++;
							segmentUids.Add(segment.UniqueId);
							continue;
						}
					}
					Segments.Add(new SegmentProcess(segment, index, reverse));
					index++;
					segmentUids.Add(segment.UniqueId);
				}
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
