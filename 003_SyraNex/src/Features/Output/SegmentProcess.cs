/*
 * Builds one boundary segment record from a Revit boundary segment, an analysis segment, a model
 * curve, or a bare curve with a Uid. Each record keeps the source Revit curve, which is left out
 * of JSON, and an output curve made by CurveProcess; Dispose releases both.
 */
using Autodesk.Revit.DB;
using System.Text.Json.Serialization;
namespace SyraNex.Features.Output
{
	public class SegmentProcess : Segment
	{
		[JsonIgnore]
		public Autodesk.Revit.DB.Curve RevitCurve { get; set; }

		public SegmentProcess() { }

		public SegmentProcess(BoundarySegment segment, int id, bool reverse)
		{
			RevitCurve = segment.GetCurve();
			Id = id;
			var element = RootProcess.Object.Document.GetElement(segment.ElementId);
			if (element != null)
			{
				ElementID = element.UniqueId;
			}
			else
			{
				// A segment whose element id does not resolve gets an empty element id.
				ElementID = "";
			}
			Curve = new CurveProcess(segment.GetCurve(), reverse);
		}

		public SegmentProcess(SyraNex.RevitAnalysis.Segment segment, int id, bool reverse)
		{
			RevitCurve = segment.Curve;
			Id = id;
			ElementID = segment.Uid;
			Curve = new CurveProcess(segment.Curve, reverse);
		}

		public SegmentProcess(ModelCurve curve, int id, bool reverse)
		{
			RevitCurve = curve.GeometryCurve;
			Id = id;
			ElementID = curve.UniqueId;
			// The output curve comes from the location curve, while RevitCurve holds
			// GeometryCurve.
			Curve = new CurveProcess(((Autodesk.Revit.DB.LocationCurve)curve.Location).Curve, reverse);
		}

		public SegmentProcess(Autodesk.Revit.DB.Curve curve, int id, string uId, bool reverse)
		{
			RevitCurve = curve;
			Id = id;
			ElementID = uId;
			Curve = new CurveProcess(curve, reverse);
		}


		public override void Dispose()
		{
			Curve.Dispose();
			Curve = null;
			base.Dispose();
			RevitCurve.Dispose();
			RevitCurve = null;
		}
	}
}
