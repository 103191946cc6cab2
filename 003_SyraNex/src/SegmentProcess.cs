/*
 * Wraps one boundary piece as an exported segment: its id, the UniqueId of the element that
 * produced it, and a CurveProcess built from its curve. Three constructors accept a Revit boundary
 * segment, an analysis segment or a model curve. The raw Revit curve is kept in RevitCurve, hidden
 * from serialisation, and is disposed together with the exported curve.
 */
using System.Web.Script.Serialization;
using Autodesk.Revit.DB;
using SyraNex.RevitAnalysis;

namespace SyraNex
{
    public class SegmentProcess : Segment
    {
        [ScriptIgnore]
        public Autodesk.Revit.DB.Curve RevitCurve { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SegmentProcess()
        {
        }

        public SegmentProcess(BoundarySegment segment, int id, bool reverse)
        {
            RevitCurve = segment.GetCurve();
            Id = id;
            var element = RootProcess.Object.Document.GetElement(segment.ElementId);
            // A segment with no bounding element in the document gets an empty ElementID.
            if (element != null)
                ElementID = element.UniqueId;
            else
                ElementID = "";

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

            Curve = new CurveProcess(((LocationCurve)curve.Location).Curve, reverse);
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
