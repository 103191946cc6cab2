/*
 * Finds which room or MEP space holds a point-located element. GetRoomsSpaces collects the room
 * category and then the MEP space category from a document. It turns each boundary into a solid
 * extruded two units up from Z 0, moves it by the given transform, and merges the results into
 * RoomElements and SpaceElements across calls. GetLoacationInSpacing then tests an element's
 * location against one of those dictionaries, first with a plan bounding box and then with a
 * vertical line through the solid, and returns the UniqueId of the match. The progress counter in
 * vwmOutput can cancel the shape building part way.
 */
using Autodesk.Revit.DB;
using Belnedex.Utilities;
using Belnedex.Utilities.RevitAPI;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SyraNex
{
    public class PositionAnalysis
    {
        /// <summary>
        /// Each room maps to its shape in the transformed frame, or to null when no shape could be
        /// built; later calls merge their entries into the same dictionary.
        /// </summary>
        public Dictionary<SpatialElement, Solid> RoomElements;
        public Dictionary<SpatialElement, Solid> SpaceElements;

        // 部屋とスペースの境界を取得
        public bool GetRoomsSpaces(Document document, Transform transform)
        {
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            ICollection<Element> roomCollection = filteredElementCollector.OfCategory(BuiltInCategory.OST_Rooms).ToElements();
            Dictionary<SpatialElement, Solid> spatialElementDictionary = GetSpatialElementBoundarys(roomCollection, SpatialElementBoundaryLocation.CoreCenter, transform); // 部屋の境界を取得
            // The first call adopts the new dictionary as is; later calls merge with Add, which
            // throws ArgumentException if a key is already present. A null result means the pass
            // was cancelled, and nothing is merged.
            if (RoomElements == null) { RoomElements = spatialElementDictionary; }
            else if (spatialElementDictionary != null) { foreach (KeyValuePair<SpatialElement, Solid> kvp in spatialElementDictionary) { RoomElements.Add(kvp.Key, kvp.Value); } }

            // Spaces are collected only when the room pass was not cancelled.
            if (spatialElementDictionary != null)
            {
                filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> spaceCollection = filteredElementCollector.OfCategory(BuiltInCategory.OST_MEPSpaces).ToElements();
                spatialElementDictionary = GetSpatialElementBoundarys(spaceCollection, SpatialElementBoundaryLocation.CoreCenter, transform); // スペースの境界を取得
                if (SpaceElements == null) { SpaceElements = spatialElementDictionary; }
                else if (spatialElementDictionary != null) { foreach (KeyValuePair<SpatialElement, Solid> kvp in spatialElementDictionary) { SpaceElements.Add(kvp.Key, kvp.Value); } }
            }
            // True means a pass was cancelled. Example: rooms finish and spaces are cancelled, so
            // RoomElements is updated, SpaceElements is not, and the method returns true.
            return spatialElementDictionary == null;
        }

        private Dictionary<SpatialElement, Solid> GetSpatialElementBoundarys(ICollection<Element> spatialElementCollection, SpatialElementBoundaryLocation boundaryType, Transform transform)
        {
            Dictionary<SpatialElement, Solid> spatialElementDictionary = new Dictionary<SpatialElement, Solid>();
            // A null transform leaves the shapes where the boundaries put them.
            if (transform == null) { transform = Transform.Identity; }
            // The counter is sized to this collection and advanced once per element below, so
            // rooms and spaces each run their own progress from 0 to N.
            vwmOutput.Object.InitCount(spatialElementCollection.Count);
            List<string> errorlist = new List<string>();
            foreach (SpatialElement spatialElement in spatialElementCollection)
            {
                // The boundary location comes from the caller, and both calls in this class pass
                // CoreCenter.
                SpatialElementBoundaryOptions spatialElementBoundaryOption = new SpatialElementBoundaryOptions();
                spatialElementBoundaryOption.SpatialElementBoundaryLocation = boundaryType;
                spatialElementBoundaryOption.StoreFreeBoundaryFaces = true;
                List<List<Curve>> loops = new List<List<Curve>>();
                // Each segment list becomes one loop of curves in boundary order, and CreateSolid
                // relies on that order to bridge gaps between consecutive ends.
                foreach (List<BoundarySegment> segmentList in spatialElement.GetBoundarySegments(spatialElementBoundaryOption))
                {
                    List<Curve> curves = new List<Curve>();
                    foreach (BoundarySegment boundarySegment in segmentList)
                    {
                        curves.Add(boundarySegment.GetCurve());
                    }
                    loops.Add(curves);
                }
                // Every loop is dropped to Z 0 and extruded 2 units along +Z, so every shape spans
                // the Z 0 to 2 band crossed by the test line in GetLoacationInSpacing.
                Solid solid = CreateSolid(loops, 0.0, XYZ.BasisZ * 2.0);
                if (null != solid)
                {
                    // Only the moved copy is kept, and the untransformed extrusion is released at
                    // once.
                    Solid transformdSolid = SolidUtils.CreateTransformed(solid, transform);
                    solid.Dispose();
                    spatialElementDictionary.Add(spatialElement, transformdSolid);
                }
                else
                { // スペースエレメント生成失敗時
                    // A null value keeps the element listed even though it has no shape;
                    // GetLoacationInSpacing skips such entries.
                    spatialElementDictionary.Add(spatialElement, null);

                    string name = spatialElement.get_Parameter(BuiltInParameter.ROOM_NAME).AsValueString();
                    Level level = spatialElement.Level;
                    if (level != null)
                    {
                        string levelName = level.get_Parameter(BuiltInParameter.DATUM_TEXT).AsValueString();
                        errorlist.Add(levelName + ":" + name);
                    }
                    else
                    {
                        errorlist.Add("未配置:" + name);
                    }
                }
                // When UpdateCount returns true the user has cancelled; the partial dictionary is
                // dropped and null is returned, which GetRoomsSpaces reads as a cancel.
                if (vwmOutput.Object.UpdateCount(System.IO.Path.GetFileNameWithoutExtension(spatialElement.Document.PathName), spatialElement.GetType().Name + " 解析用形状生成"))
                {
                    spatialElementDictionary = null;
                    break;
                }
            }
            return spatialElementDictionary;
        }

        /// <summary>
        /// Returns the UniqueId of the first volume on the element's level whose solid contains the
        /// element's plan position. It returns an empty string when no volume does, or when the
        /// element has no LocationPoint.
        /// </summary>
        public string GetLoacationInSpacing(Element element, Dictionary<SpatialElement, Solid> spatialElementDictionary, Transform transform)
        {
            string result = "";
            LocationPoint locationPoint = element.Location as LocationPoint;
            if (locationPoint != null)
            {
                if (transform == null) { transform = Transform.Identity; }
                // The point is moved into the solids' frame. Passing the same transform that
                // GetRoomsSpaces used keeps the point and the solids in one coordinate system.
                XYZ locationPointXYZ = transform.OfPoint(locationPoint.Point);
                // A vertical line from Z = -1 to Z = 3, moved by the same transform, always crosses
                // the 0 to 2 band every volume occupies.
                Line downLine = (Line)Line.CreateBound(new XYZ(locationPoint.Point.X, locationPoint.Point.Y, -1.0), new XYZ(locationPoint.Point.X, locationPoint.Point.Y, 3.0)).CreateTransformed(transform);
                // When two volumes contain the point, the one enumerated first is returned.
                List<KeyValuePair<SpatialElement, Solid>> spatialElementList = spatialElementDictionary.ToList();

                for (int i = 0; i < spatialElementList.Count; i++)
                {
                    if (null != spatialElementList[i].Value)
                    {
                        // The element's own height is never compared, because the test line
                        // ignores its Z. The level match alone decides which floor's volumes
                        // apply.
                        if (element.LevelId == spatialElementList[i].Key.Level.Id)
                        {
                            // The box corners are mapped through its Transform into model space
                            // for a cheap XY check; Z is ignored here.
                            BoundingBoxXYZ boundingBox = spatialElementList[i].Value.GetBoundingBox();
                            XYZ min = boundingBox.Transform.OfPoint(boundingBox.Min);
                            XYZ max = boundingBox.Transform.OfPoint(boundingBox.Max);

                            if (min.X <= locationPointXYZ.X && locationPointXYZ.X <= max.X &&
                            min.Y <= locationPointXYZ.Y && locationPointXYZ.Y <= max.Y)
                            {
                                // CurveSegmentsInside returns the parts of the line that lie in
                                // the solid. Any segment means the point is inside the outline,
                                // which rejects points that lie in the bounding box but outside an
                                // L-shaped room.
                                SolidCurveIntersectionOptions solidCurveIntersectionOptions = new SolidCurveIntersectionOptions();
                                solidCurveIntersectionOptions.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
                                SolidCurveIntersection solidCurveIntersection = spatialElementList[i].Value.IntersectWithCurve(downLine, solidCurveIntersectionOptions);
                                if (0 < solidCurveIntersection.SegmentCount)
                                {
                                    result = spatialElementList[i].Key.UniqueId;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds one extrusion from several loops. Each loop is closed with straight lines across
        /// gaps longer than Tolrerance and moved so its first curve starts at Z = bottom; then all
        /// loops are extruded together along direction for its length.
        /// </summary>
        private Solid CreateSolid(List<List<Curve>> curvesList, double bottom, XYZ direction)
        {
            Solid solid = null;
            List<CurveLoop> curveLoops = new List<CurveLoop>();
            foreach (List<Curve> curves in curvesList)
            {
                List<Curve> newCurves = new List<Curve>();
                foreach (Curve curve in curves)
                {
                    if (0 < newCurves.Count)
                    {
                        Curve lastCurve = newCurves.Last();
                        // Example: one segment ends at (10,0,0) and the next starts at
                        // (10,0.01,0). The 0.01 gap exceeds 0.0001, so a connecting line is
                        // inserted; if CreateBound throws, the gap stays.
                        if (Tolrerance < lastCurve.GetEndPoint(1).DistanceTo(curve.GetEndPoint(0)))
                        {
                            try { newCurves.Add(Line.CreateBound(lastCurve.GetEndPoint(1), curve.GetEndPoint(0))); } catch { }
                        }
                    }
                    newCurves.Add(curve);
                }
                // Closes the loop from the last end back to the first start in the same way.
                if (Tolrerance < newCurves.Last().GetEndPoint(1).DistanceTo(newCurves[0].GetEndPoint(0)))
                {
                    try { newCurves.Add(Line.CreateBound(newCurves.Last().GetEndPoint(1), newCurves[0].GetEndPoint(0))); } catch { }
                }
                // Example: the first curve starts at Z 12.5 and bottom is 0, so the loop moves by
                // -12.5 and lies at Z 0. Each loop uses its own first point.
                Transform tfm = Transform.CreateTranslation(XYZ.BasisZ * ((newCurves[0].GetEndPoint(0).Z * -1.0) + bottom));
                CurveLoop curveLoop = new CurveLoop();
                // If an Append throws, the loop is kept with only the curves appended before it.
                try { newCurves.ForEach(x => curveLoop.Append(x.CreateTransformed(tfm))); } catch { }
                curveLoops.Add(curveLoop);
            }
            // A direction of (0,0,2) gives a unit direction of +Z and a height of 2. Any exception
            // leaves solid null, which the caller records as a missing shape.
            try { solid = GeometryCreationUtilities.CreateExtrusionGeometry(curveLoops, direction.Normalize(), direction.GetLength()); } catch { }
            return solid;
        }

        /// <summary>
        /// Gap length in Revit internal units (feet); a gap longer than this gets a connecting
        /// line.
        /// </summary>
        private double Tolrerance = 0.0001;
    }
}
