/*
 * Finds rooms or spaces whose plan shapes overlap. The constructor turns each element into a
 * one-unit-high extruded solid of its boundary through SpatialData, GetPlanSolid and CreateSolid.
 * It groups the results by the project elevation of the element's level and notes each element
 * whose solid could not be built. Execute then intersects every pair of solids within the same
 * elevation group, collects the overlaps and failed intersections, and shows them with those notes
 * in one dialog. Both passes step the shared progress bar of vwmOutput once per element and stop
 * when it reports a cancel, which is why the constructor sizes the bar at twice the element count.
 */
using System;
using System.Collections.Generic;using System.Linq;using Autodesk.Revit.DB;
using SyraNex.RevitAnalysis;

namespace SyraNex.Features.Output
{
    public class SpatialCheck
    {
        /// <summary>
        /// Used both as the minimum intersection volume counted as an overlap and as the largest
        /// gap between curve ends that CreateSolid leaves unbridged.
        /// </summary>
        private const double Tolrerance = 0.0001;
        /// <summary>
        /// Set when the progress bar reports a cancel, or by Execute when there is nothing to
        /// check; Execute returns it.
        /// </summary>
        public bool Cancel { get; private set; }
        /// <summary>
        /// Levels keyed by exact ProjectElevation; Execute only checks whether this map is empty.
        /// </summary>
        private Dictionary<double, List<Autodesk.Revit.DB.Level>> _LevelsDictionary = new Dictionary<double, List<Autodesk.Revit.DB.Level>>();
        /// <summary>
        /// Keyed by the exact ProjectElevation of each element's level, so elements on different
        /// Level objects at the same elevation are compared with each other, while elevations
        /// differing by any amount form separate groups.
        /// </summary>
        private Dictionary<double, List<SpatialData>> _SpatialList = new Dictionary<double, List<SpatialData>>();
        /// <summary>
        /// Lines of the result dialog; the constructor adds its notes first, so they appear ahead
        /// of the overlap groups.
        /// </summary>
        private List<string> _MessageList = new List<string>();
        private int _SpatialCount;

        /// <summary>
        /// Builds every SpatialData up front, which is the costly geometry step; on a cancel it
        /// returns at once with Cancel set, and the collections then hold only the elements handled
        /// so far.
        /// </summary>
        public SpatialCheck(ICollection<Element> spatialCollection, vwmOutput vwmOutput)
        {
            var outputType = OutputType();
            vwmOutput.InitCount(spatialCollection.Count * 2);

            foreach (SpatialElement spatialElement in spatialCollection)
            {
                var level = spatialElement.Level;
                var elevation = level.ProjectElevation;

                if (!_LevelsDictionary.ContainsKey(elevation))
                {
                    _LevelsDictionary.Add(elevation, new List<Autodesk.Revit.DB.Level>());
                }
                if (!_LevelsDictionary[elevation].Contains(level))
                {
                    _LevelsDictionary[elevation].Add(level);
                }
                if (!_SpatialList.ContainsKey(elevation))
                {
                    _SpatialList.Add(elevation, new List<SpatialData>());
                }
                var currSpatialData = new SpatialData(spatialElement);
                _SpatialList[elevation].Add(currSpatialData);

                // With no solid the element stays in its group but Execute skips it, so it is
                // reported here by level name and room number.
                if (null == currSpatialData.Solid)
                {
                    var levelName = level.get_Parameter(BuiltInParameter.DATUM_TEXT).AsString();
                    var num = spatialElement.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString();
                    _MessageList.Add($"{levelName}:{num} は重なりチェックができません。");
                }
                if (vwmOutput.UpdateCount(outputType, "重なりチェック中")) { Cancel = true; return; }
            }
        }
        /// <summary>
        /// Gives the label used in messages: the area scheme values "Rooms" and "Spaces" get their
        /// own labels, and any other value, including "Spaces_NoParameter", gets the generic one.
        /// </summary>
        public static string OutputType()
        {
            string outputType = "";
            switch (vwmSelectSpatial.Object.GetSelectedAreaScheme())
            {
                case "Rooms": outputType = "部屋"; break;
                case "Spaces": outputType = "スペース"; break;
                default: outputType = "出力対象のエリア"; break;
            }
            return outputType;
        }

        public bool Execute(vwmOutput vwmOutput)
        {
            var outputType = OutputType();
            // An empty level map means the constructor saw no element, so a warning replaces the
            // check and Cancel is returned as true.
            if (_LevelsDictionary.Count == 0)
            {
                MessageBox.Show(vwmOutput.Window, $"{outputType}が存在しない為、出力できません。\n{outputType}を作成してください。", SystemData.AppName,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                Cancel = true;
                return Cancel;
            }

            // Groups are visited in ascending elevation, so the report lists lower levels first.
            foreach (var elevation in _SpatialList.Keys.OrderBy(x => x).ToList())
            {
                List<string> title = new List<string>();
                List<string> details = new List<string>();

                // Every element steps the progress bar once here, with or without a solid,
                // matching the second half of the count set in the constructor.
                foreach (SpatialData sp in _SpatialList[elevation])
                {
                    if (null != sp.Solid)
                    {
                        string tit = $"{sp.Element.Level.Name} {sp.Element.get_Parameter(BuiltInParameter.ROOM_NAME).AsString()} {sp.Element.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString()}";

                        List<string> detail = new List<string>();
                        // Each pair is tested from both sides, so an overlap of A and B is listed
                        // under A and again under B.
                        foreach (SpatialData spComp in _SpatialList[elevation])
                        {
                            if (sp.Element.Id == spComp.Element.Id) { continue; }
                            if (null == spComp.Solid) { continue; }
                            // Only pairs whose boxes Analysis.IsCross accepts reach the costly
                            // Boolean intersection.
                            if (Analysis.IsCross(sp.BoundingBox, spComp.BoundingBox))
                            {
                                Solid solid = null;
                                try
                                {
                                    solid = BooleanOperationsUtils.ExecuteBooleanOperation(sp.Solid, spComp.Solid, BooleanOperationsType.Intersect);
                                }
                                catch
                                {
                                    //計算に失敗した無視する
                                }
                                // A null result comes from the intersection throwing, so the
                                // neighbour is listed as uncheckable rather than as clear.
                                if (null == solid)
                                {
                                    detail.Add($"{spComp.Element.get_Parameter(BuiltInParameter.ROOM_NAME).AsString()} {spComp.Element.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString()} はチェックできません。");
                                }
                                else
                                {
                                    // Every solid spans Z 0 to 1, so the intersection volume
                                    // equals the overlapping plan area in internal units; an area
                                    // of 0.0001 or less counts as touching, not overlapping.
                                    if (Tolrerance < solid.Volume)
                                    {
                                        detail.Add($"{spComp.Element.get_Parameter(BuiltInParameter.ROOM_NAME).AsString()} {spComp.Element.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString()} と重なりがあります。");
                                    }
                                }
                                if (null != solid) { solid.Dispose(); }
                            }
                        }
                        // An element with no findings adds nothing; otherwise its title line comes
                        // first and each finding follows, indented by a tab.
                        if (0 < detail.Count)
                        {
                            detail = detail.Select(x => "\t" + x).ToList();
                            detail.Insert(0, tit);
                            details.AddRange(detail);
                        }
                    }
                    if (vwmOutput.UpdateCount(outputType, "重なりチェック中")) { Cancel = true; break; }
                }
                // After a cancel the group's findings are dropped; otherwise a blank line closes
                // each group.
                if (!Cancel && 0 < details.Count)
                {
                    _MessageList.AddRange(title);
                    _MessageList.AddRange(details);
                    _MessageList.Add("");
                }
            }
            // The dialog is skipped after a cancel and when neither notes nor overlaps were found.
            if (!Cancel && 0 < _MessageList.Count)
            {
                var dlg = new frmCheckMessage();
                var vm = new vwmCheckMessage(dlg);
                dlg.Owner = vwmOutput.Window;
                vm.TitleMessage = $"{outputType}が重なって配置されています。またはチェックできません。";
                var sb = new System.Text.StringBuilder();
                foreach (var item in _MessageList)
                {
                    sb.AppendLine(item);
                }
                vm.MainMessage = sb.ToString();
                dlg.DataContext = vm;
                dlg.ShowDialog();
            }
            return Cancel;
        }

        /// <summary>
        /// Builds a flat solid from the element's boundary loops, using wall center or core center
        /// as set on the boundary tab, with each later loop subtracted as a hole from the first non-null loop.
        /// </summary>
        private static Solid GetPlanSolid(SpatialElement spatialElement)
        {
            Solid retSolid = null;
            // The boundary curves are moved by RootProcess.Object.Transform when it is set, and
            // left in place by the identity otherwise.
            var trans = Autodesk.Revit.DB.Transform.Identity;
            if (null != RootProcess.Object.Transform) { trans = RootProcess.Object.Transform; }

            var boundaryLocation = SpatialElementBoundaryLocation.Center;
            // Wall center is the default; the core option on the boundary tab switches to wall
            // cores, and SelectionChanged in vwmOutput forces that option for area schemes.
            if (vwmSetBoundary.Object.BoundaryCore) { boundaryLocation = SpatialElementBoundaryLocation.CoreCenter; }

            var option = new SpatialElementBoundaryOptions();
            option.SpatialElementBoundaryLocation = boundaryLocation;
            option.StoreFreeBoundaryFaces = true;
            var boundariesCol = spatialElement.GetBoundarySegments(option);//壁芯

            foreach (var boundaries in boundariesCol)
            {
                var curves = new List<Autodesk.Revit.DB.Curve>();
                foreach (var boundary in boundaries)
                {
                    var curve = boundary.GetCurve().CreateTransformed(trans);
                    curves.Add(curve);
                }
                // Each loop is extruded one unit up (the length of XYZ.BasisZ); a loop that cannot
                // be extruded gives null through the catch in CreateSolid.
                var currSolid = CreateSolid(curves, 0, XYZ.BasisZ);
                if (null == retSolid)
                {
                    retSolid = currSolid;
                }
                else if (currSolid != null)
                {
                    // The later loop is cut out of the base solid in place, so only its own solid
                    // needs releasing afterwards.
                    BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(retSolid, currSolid, BooleanOperationsType.Difference);
                    currSolid.Dispose();
                }
            }
            return retSolid;
        }
        /// <summary>
        /// Closes a chain of curves into one loop and extrudes it from height bottom along
        /// direction, returning null when Revit rejects the loop or the extrusion.
        /// </summary>
        public static Solid CreateSolid(List<Autodesk.Revit.DB.Curve> curves, double bottom, XYZ direction)
        {
            Solid retSolid = null;
            var lines = new List<Autodesk.Revit.DB.Curve>();
            foreach (var curve in curves)
            {
                if (0 < lines.Count)
                {
                    var lastCurve = lines.LastOrDefault();
                    // Where a curve does not start within Tolrerance of the previous curve's end,
                    // a straight line bridges the gap; if Revit cannot create that line the gap
                    // stays open, and the loop built below may then fail and give null.
                    if (Tolrerance < lastCurve.GetEndPoint(1).DistanceTo(curve.GetEndPoint(0)))
                    {
                        try
                        {
                            lines.Add(Line.CreateBound(lastCurve.GetEndPoint(1), curve.GetEndPoint(0)));
                        }
                        catch
                        {
                        }
                    }
                }
                lines.Add(curve);
            }
            if (lines.Any())
            {
                var lastCurve = lines.LastOrDefault();
                // The same bridging closes the loop from the last end back to the first start.
                if (Tolrerance < lastCurve.GetEndPoint(1).DistanceTo(lines[0].GetEndPoint(0)))
                {
                    try
                    {
                        lines.Add(Line.CreateBound(lastCurve.GetEndPoint(1), lines[0].GetEndPoint(0)));
                    }
                    catch
                    {
                    }
                }
            }
            // Shifts the loop so the start of the first input curve sits at height bottom; for a
            // start Z of 12.5 and bottom 0 the shift is -12.5, so every solid from GetPlanSolid
            // spans Z 0 to 1 whatever its level.
            var translation = Autodesk.Revit.DB.Transform.CreateTranslation(XYZ.BasisZ * ((curves[0].GetEndPoint(0).Z * -1) + bottom));
            try
            {
                var profile = new CurveLoop();
                lines.ForEach(x => profile.Append(x.CreateTransformed(translation)));
                // Extrudes along the unit direction by the direction's own length; any failure
                // while building the loop or the extrusion leaves the result null.
                retSolid = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>() { profile }, direction.Normalize(), direction.GetLength());
            }
            catch
            {
            }
            return retSolid;
        }

        /// <summary>
        /// Pairs an element with its plan solid and that solid's box in model coordinates; Solid
        /// and BoundingBox are null together when no solid could be built.
        /// </summary>
        public class SpatialData
        {
            public SpatialElement Element;
            public Solid Solid;
            public BoundingBoxXYZ BoundingBox;
            public SpatialData(SpatialElement spatialElement)
            {
                Element = spatialElement;
                Solid = SpatialCheck.GetPlanSolid(spatialElement);
                if (null != Solid)
                {
                    var boundingBox = Solid.GetBoundingBox();
                    BoundingBox = new BoundingBoxXYZ();
                    // Solid.GetBoundingBox gives corners in the box's own transform, so they are
                    // mapped to model coordinates before boxes of different solids are compared.
                    BoundingBox.Min = boundingBox.Transform.OfPoint(boundingBox.Min);
                    BoundingBox.Max = boundingBox.Transform.OfPoint(boundingBox.Max);
                }
            }
        }
    }
}
