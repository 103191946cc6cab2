/*
 * Finds rooms or spaces that overlap others at the same level elevation and shows them in one
 * dialog, together with elements that could not be checked. The constructor groups the elements by
 * their level's elevation and builds, for each one, a flat solid from its boundary plus a bounding
 * box. Execute then compares every pair inside each group, using a bounding box test before a
 * Boolean intersection, and collects the messages. Both steps advance one progress counter from
 * vwmOutput, and a cancel there sets Cancel. Execute reads the dictionaries that the constructor
 * fills.
 */
using Autodesk.Revit.DB;
using Belnedex.RevitExtensions;
using Belnedex.Utilities;
using Belnedex.Utilities.RevitAPI;
using SyraNex.RevitAnalysis;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace SyraNex
{
    public class SpatialCheck
    {
        /// <summary>
        /// Set when the progress counter reports a cancel in the constructor or in Execute, and
        /// when there are no elements.
        /// </summary>
        public bool Cancel { get; private set; }

        /// <summary>
        /// Serves both as the longest gap left unbridged between boundary curves and as the
        /// smallest intersection volume counted as an overlap.
        /// </summary>
        const double Tolrerance = 0.0001;

        /// <summary>
        /// Execute only tests this for emptiness, which happens only when the constructor received
        /// no elements.
        /// </summary>
        private Dictionary<double, List<Level>> _LevelsDictionary;

        /// <summary>
        /// Holds an element's plan solid and its model-space bounding box; both stay null when the
        /// solid can't be built.
        /// </summary>
        public class SpatialData
        {
            public SpatialElement Element;
            public Solid Solid;
            public BoundingBoxXYZ BoundingBox;
            public SpatialData(SpatialElement spatialElement)
            {
                Element = spatialElement;
                Solid = GetPlanSolid(spatialElement);
                if (null != Solid)
                {
                    BoundingBoxXYZ boundingBoxXYZ = Solid.GetBoundingBox();
                    BoundingBox = new BoundingBoxXYZ();
                    // Min and Max are local to the box's Transform, so they are mapped into model
                    // space to compare with other elements' boxes.
                    BoundingBox.Min = boundingBoxXYZ.Transform.OfPoint(boundingBoxXYZ.Min);
                    BoundingBox.Max = boundingBoxXYZ.Transform.OfPoint(boundingBoxXYZ.Max);
                }
            }
        }
        /// <summary>
        /// Only elements in the same group are compared, so different levels at exactly equal
        /// elevation are checked against each other.
        /// </summary>
        private Dictionary<double, List<SpatialData>> _SpatialList;

        private List<string> _MessageList;
        private int _SpatialCount;

        public SpatialCheck(ICollection<Element> spatialCollection, vwmOutput vwmOutput)
        {
            _LevelsDictionary = new Dictionary<double, List<Level>>();
            _SpatialList = new Dictionary<double, List<SpatialData>>();
            _MessageList = new List<string>();

            string type = OutputType();

            // The total is twice the element count because each element advances the counter once
            // here and once in Execute. Example: 5 rooms give a total of 10.
            vwmOutput.Object.InitCount((double)spatialCollection.Count * 2);
            foreach (SpatialElement spatialElement in spatialCollection)
            {
                Level level = spatialElement.Level;
                double elevation = level.Elevation;
                if (!_LevelsDictionary.ContainsKey(elevation)) { _LevelsDictionary.Add(elevation, new List<Level>()); }
                if (!_LevelsDictionary[elevation].Contains(level)) { _LevelsDictionary[elevation].Add(level); }
                if (!_SpatialList.ContainsKey(elevation)) { _SpatialList.Add(elevation, new List<SpatialData>()); }
                SpatialData spatialData = new SpatialData(spatialElement);
                _SpatialList[elevation].Add(spatialData);
                // Elements without a solid are still stored so Execute counts progress for them.
                // Their messages come first in the report.
                if (null == spatialData.Solid)
                {
                    string levelName = level.get_Parameter(BuiltInParameter.DATUM_TEXT).AsString();
                    string roomName = spatialElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
                    _MessageList.Add(levelName + ":" + roomName + " は重なりチェックができません。");
                }
                if (vwmOutput.UpdateCount(type, "重なりチェック中")) { Cancel = true; break; }
            }
        }

        /// <summary>
        /// Maps the selected area scheme to the label used in progress text and messages; any other
        /// scheme gets a generic label.
        /// </summary>
        public static string OutputType()
        {
            string result = "";
            switch (vwmSelectSpatial.Object.GetSelectedAreaScheme())
            {
                case "Rooms": result = "部屋"; break;
                case "Spaces": result = "スペース"; break;
                default: result = "出力対象のエリア"; break;
            }
            return result;
        }

        public bool Execute(vwmOutput vwmOutput)
        {
            string type = OutputType();
            if (_LevelsDictionary.Count == 0)
            {
                MessageBox.Show(vwmOutput.Window, string.Format("{0}が存在しない為、出力できません。\n{0}を作成してください。", type), SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
                Cancel = true;
            }
            else
            {
                // Groups are processed from the lowest elevation to the highest.
                foreach (double elevation in _SpatialList.Keys.OrderBy(x => x).ToList())
                {
                    List<string> title = new List<string>();
                    List<string> messages = new List<string>();
                    foreach (SpatialData sdi in _SpatialList[elevation])
                    {
                        if (null != sdi.Solid)
                        {
                            string spatialName = sdi.Element.Level.Name + " " + sdi.Element.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString() + " " + sdi.Element.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
                            List<string> cheackMessageList = new List<string>();

                            // Each pair is tested in both directions, so an overlap between A and
                            // B is listed under A and again under B.
                            foreach (SpatialData sdj in _SpatialList[elevation])
                            {
                                if (sdi.Element.Id != sdj.Element.Id)
                                {
                                    if (null != sdj.Solid)
                                    {
                                        // Only pairs that pass Analysis.IsCross on their bounding
                                        // boxes go on to the Boolean intersection.
                                        if (Analysis.IsCross(sdi.BoundingBox, sdj.BoundingBox))
                                        {
                                            Solid solid = null;
                                            try
                                            {
                                                // A thrown failure is caught and then handled like a
                                                // null result.
                                                solid = BooleanOperationsUtils.ExecuteBooleanOperation(sdi.Solid, sdj.Solid, BooleanOperationsType.Intersect);
                                            }
                                            catch { }
                                            // Every solid is one unit tall, so the intersection
                                            // volume equals the shared plan area. Walls that only
                                            // touch give nearly zero and are ignored, while 0.0002
                                            // square units of shared area exceeds 0.0001 and is
                                            // reported.
                                            if (null == solid) { cheackMessageList.Add(sdj.Element.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString() + " " + sdj.Element.get_Parameter(BuiltInParameter.ROOM_NAME).AsString() + " はチェックできません。"); }
                                            else if (Tolrerance < solid.Volume) { cheackMessageList.Add(sdj.Element.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString() + " " + sdj.Element.get_Parameter(BuiltInParameter.ROOM_NAME).AsString() + " と重なりがあります。"); }
                                            // The intersection is needed only for its volume, so
                                            // it is disposed at once.
                                            if (null != solid) { solid.Dispose(); }
                                        }
                                    }
                                }
                            }
                            // Each element with findings gets a header line of level, number and
                            // name, followed by its findings indented with a tab.
                            if (0 < cheackMessageList.Count)
                            {
                                cheackMessageList = cheackMessageList.Select(x => "\t" + x).ToList();
                                cheackMessageList.Insert(0, spatialName);
                                messages.AddRange(cheackMessageList);
                            }
                        }
                        // One counter step per element, matching the doubled total set in the
                        // constructor.
                        if (vwmOutput.UpdateCount(type, "重なりチェック中"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                    // A group's messages are kept only when the run was not cancelled, and are
                    // followed by a blank separator line.
                    if (!Cancel && 0 < messages.Count)
                    {
                        _MessageList.AddRange(title);
                        _MessageList.AddRange(messages);
                        _MessageList.Add("");
                    }
                }
            }

            // The dialog is modal over the output window and is skipped after a cancel.
            if (!Cancel && 0 < _MessageList.Count)
            {
                frmCheckMessage frmCheckMessage = new frmCheckMessage();
                vwmCheckMessage vwmCheckMessage = new vwmCheckMessage(frmCheckMessage);
                frmCheckMessage.Owner = vwmOutput.Window;
                vwmCheckMessage.TitleMessage = string.Format("{0}が重なって配置されています。またはチェックできません。", type);
                StringBuilder stringBuilder = new StringBuilder();
                foreach (string message in _MessageList) { stringBuilder.AppendLine(message); }
                vwmCheckMessage.MainMessage = stringBuilder.ToString();
                frmCheckMessage.DataContext = vwmCheckMessage;
                frmCheckMessage.ShowDialog();
            }
            // True tells the caller to stop, after either a cancel or having no elements. Finding
            // overlaps does not set it.
            return Cancel;
        }

        /// <summary>
        /// Builds each boundary loop as a one-unit extrusion and subtracts each later loop from
        /// the first, so inner loops cut holes.
        /// </summary>
        private static Solid GetPlanSolid(SpatialElement spatialElement)
        {
            Solid result = null;
            Transform tfm = Transform.Identity;
            // Curves are moved by RootProcess's transform when it is set, so the solids and boxes
            // share that frame.
            if (null != RootProcess.Object.Transform) { tfm = RootProcess.Object.Transform; }
            SpatialElementBoundaryLocation boundaryLocation = SpatialElementBoundaryLocation.Center;
            // The boundary follows the wall centre, or the wall core centre when BoundaryCore is
            // on.
            if (vwmSetBoundary.Object.BoundaryCore) { boundaryLocation = SpatialElementBoundaryLocation.CoreCenter; }
            SpatialElementBoundaryOptions spatialElementBoundaryOption = new SpatialElementBoundaryOptions();
            spatialElementBoundaryOption.SpatialElementBoundaryLocation = boundaryLocation;
            spatialElementBoundaryOption.StoreFreeBoundaryFaces = true;
            foreach (List<BoundarySegment> segmentList in spatialElement.GetBoundarySegments(spatialElementBoundaryOption))
            {
                List<Curve> curves = new List<Curve>();
                foreach (BoundarySegment boundarySegment in segmentList)
                {
                    Curve curve = boundarySegment.GetCurve();
                    curve = curve.CreateTransformed(tfm);
                    curves.Add(curve);
                }

                // Each loop becomes a unit-height extrusion at Z 0, so every element in one
                // elevation group sits in the same slab.
                Solid solid = CreateSolid(curves, 0.0, XYZ.BasisZ);
                // A single loop that can't be extruded makes the whole element unbuildable, and
                // the partial result is disposed first.
                if (null == solid)
                {
                    if (null != result) { result.Dispose(); }
                    return null;
                }
                if (null == result) { result = solid; }
                else
                {
                    // The first solid is changed in place, and each later loop's extrusion is
                    // released after its subtraction.
                    BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(result, solid, BooleanOperationsType.Difference);
                    solid.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a solid from a single loop. Gaps longer than Tolrerance are bridged between
        /// consecutive curves and from the last curve to the first, the loop is dropped to Z =
        /// bottom, and it is extruded along direction for that vector's length.
        /// </summary>
        public static Solid CreateSolid(List<Curve> curves, double bottom, XYZ direction)
        {
            Solid solid = null;
            List<Curve> newCurves = new List<Curve>();
            foreach (Curve curve in curves)
            {
                if (0 < newCurves.Count)
                {
                    Curve lastCurve = newCurves.LastOrDefault();
                    if (Tolrerance < lastCurve.GetEndPoint(1).DistanceTo(curve.GetEndPoint(0)))
                    {
                        try { newCurves.Add(Line.CreateBound(lastCurve.GetEndPoint(1), curve.GetEndPoint(0))); } catch { }
                    }
                }
                newCurves.Add(curve);
            }
            // The loop is closed only when there are curves.
            if (newCurves.Any())
            {
                Curve lastCurve = newCurves.LastOrDefault();
                if (Tolrerance < lastCurve.GetEndPoint(1).DistanceTo(newCurves[0].GetEndPoint(0)))
                {
                    try { newCurves.Add(Line.CreateBound(lastCurve.GetEndPoint(1), newCurves[0].GetEndPoint(0))); } catch { }
                }
            }
            // Inserted lines only come after the first curve, so curves[0] is also newCurves[0].
            // Example: a start at Z 30 with bottom 0 gives a shift of -30.
            Transform tfm = Transform.CreateTranslation(XYZ.BasisZ * ((curves[0].GetEndPoint(0).Z * -1.0) + bottom));
            // Any failure in building or extruding the loop returns null, which GetPlanSolid
            // treats as unbuildable.
            try
            {
                CurveLoop curveLoop = new CurveLoop();
                newCurves.ForEach(x => curveLoop.Append(x.CreateTransformed(tfm)));
                solid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>() { curveLoop }, direction.Normalize(), direction.GetLength());
            }
            catch { }
            return solid;
        }
    }
}
