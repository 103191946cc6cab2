/*
 * Finds which Revit room or MEP space contains a point-placed element. GetRoomsSpaces reads rooms,
 * then spaces, from a document and turns each boundary into a prism 2 internal units tall. It
 * moves each prism by the given transform and adds it to RoomElements or SpaceElements.
 * GetLoacationInSpacing then passes a vertical line through an element's transformed placement
 * point and returns the UniqueId of the first stored solid on the same level that the line enters.
 * UpdateCount on vwmOutputBase.Object returning true stops a pass early.
 */
using Autodesk.Revit.DB;
using System.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace SyraNex.Features.Output;

/// <summary>
/// 方位情報分析
/// </summary>
public class PositionAnalysis
{
    /// <summary>
    /// Gaps between consecutive curve ends longer than this are bridged with a line in CreateSolid;
    /// shorter gaps are left as they are.
    /// </summary>
    private double Tolrerance = 0.0001d;


    #region 図形作成

    /// <summary>
    /// Stays null until a room pass completes; entries whose solid could not be built have null
    /// values.
    /// </summary>
    public Dictionary<SpatialElement, Solid> RoomElements;
    public Dictionary<SpatialElement, Solid> SpaceElements;
    /// <summary>
    /// Returns true when a pass was stopped; spaces are read only after the room pass completes.
    /// Later calls merge with Dictionary.Add, which throws if an element is already a key, for
    /// example on a second call with the same document.
    /// </summary>
    public bool GetRoomsSpaces(Document document, Autodesk.Revit.DB.Transform transform)
    {
        FilteredElementCollector collector = new FilteredElementCollector(document);
        ICollection<Element> rooms = collector.OfCategory(BuiltInCategory.OST_Rooms).ToElements();
        Dictionary<SpatialElement, Solid> dic = GetSpatialElementBoundarys(rooms, SpatialElementBoundaryLocation.Finish, transform);
        if (RoomElements == null)
        {
            // The first result is taken as is; on later calls its entries are copied into the
            // existing dictionary.
            RoomElements = dic;
        }
        else if (dic != null)
        {
            foreach (var pair in dic)
            {
                RoomElements.Add(pair.Key, pair.Value);
            }
        }

        if (dic != null)
        {
            FilteredElementCollector spaceCollector = new FilteredElementCollector(document);
            ICollection<Element> spaces = spaceCollector.OfCategory(BuiltInCategory.OST_MEPSpaces).ToElements();
            // Reuses dic, so the return value reflects the space pass once it has run.
            dic = GetSpatialElementBoundarys(spaces, SpatialElementBoundaryLocation.Finish, transform);
            if (SpaceElements == null)
            {
                SpaceElements = dic;
            }
            else if (dic != null)
            {
                foreach (var pair in dic)
                {
                    SpaceElements.Add(pair.Key, pair.Value);
                }
            }
        }

        return dic == null;
    }

    /// <summary>
    /// Returns one entry per element in the collection, mapped to its transformed prism or to null.
    /// Returns null instead of a dictionary if UpdateCount asks to stop.
    /// </summary>
    private Dictionary<SpatialElement, Solid> GetSpatialElementBoundarys(ICollection<Element> spatialElementCollection, SpatialElementBoundaryLocation boundaryType, Autodesk.Revit.DB.Transform transform)
    {
        Dictionary<SpatialElement, Solid> dic = new Dictionary<SpatialElement, Solid>();

        if (transform == null)
        {
            transform = Autodesk.Revit.DB.Transform.Identity;
        }
        // The element count is passed before the loop, and UpdateCount is called once per element
        // below.
        vwmOutputBase.Object.InitCount(spatialElementCollection.Count);

        List<string> elevations = new List<string>();
        // The foreach casts each Element to SpatialElement, so the collection must hold only
        // spatial elements.
        foreach (SpatialElement spatialElement in spatialElementCollection)
        {
            // 領域を取得
            SpatialElementBoundaryOptions options = new SpatialElementBoundaryOptions();
            options.SpatialElementBoundaryLocation = boundaryType;    // 境界の位置を指定
            options.StoreFreeBoundaryFaces = true;

            // Revit types are written out in full because this namespace also declares Curve and
            // Transform.
            List<List<Autodesk.Revit.DB.Curve>> curvesList = new List<List<Autodesk.Revit.DB.Curve>>();
            List<IList<BoundarySegment>> boundarys = spatialElement.GetBoundarySegments(options).ToList();
            foreach (IList<BoundarySegment> boundary in boundarys)
            {
                List<Autodesk.Revit.DB.Curve> curves = new List<Autodesk.Revit.DB.Curve>();
                foreach (BoundarySegment segment in boundary)
                {
                    curves.Add(segment.GetCurve());
                }

                curvesList.Add(curves);
            }

            // 領域からモデル作成
            Solid solid = CreateSolid(curvesList, 0, XYZ.BasisZ * 2);
            // CreateSolid flattens each loop to z = 0 and extrudes it 2 units along +Z; the prism
            // is then moved by the transform.
            if (null != solid)
            {
                Solid transformSolid = SolidUtils.CreateTransformed(solid, transform);
                // Only the transformed copy is stored, so the untransformed solid is released
                // here.
                solid.Dispose();
                dic.Add(spatialElement, transformSolid);
            }
            else
            {
                // A null entry still records the element; GetLoacationInSpacing skips null values.
                dic.Add(spatialElement, null);

                string elevation = spatialElement.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET).AsValueString();
                Autodesk.Revit.DB.Level level = spatialElement.Level;
                if (level != null)
                {
                    string levelName = level.get_Parameter(BuiltInParameter.LEVEL_NAME).AsValueString();
                    elevations.Add(String.Empty + levelName + ":" + elevation);
                }
                else
                {
                    elevations.Add("未配置:" + elevation);
                }
            }

            // A true result discards everything built so far and makes the method return null.
            if (vwmOutputBase.Object.UpdateCount(Path.GetFileNameWithoutExtension(spatialElement.Document.PathName), spatialElement.GetType().Name + " 解析用形状生成"))
            {
                dic = null;
                break;
            }

        }

        return dic;
    }

    public string GetLoacationInSpacing(Element element, Dictionary<SpatialElement, Solid> spatialElementDictionary, Autodesk.Revit.DB.Transform transform)
    {
        string uuid = "";
        // Elements placed by a curve, or not placed at all, return an empty string.
        if (element.Location is LocationPoint locationPoint)
        {
            if (transform == null)
            {
                transform = Autodesk.Revit.DB.Transform.Identity;
            }
            XYZ point = transform.OfPoint(locationPoint.Point);
            // Vertical probe through the placement point. Its z range covers the 0–2 prism height
            // as moved by the transform, so only the plan position decides the result.
            Line ln = Line.CreateBound(new XYZ(point.X, point.Y, transform.Origin.Z - 1), new XYZ(point.X, point.Y, transform.Origin.Z + 3));

            // Entries are tested in dictionary enumeration order, and the first hit wins.
            List<KeyValuePair<SpatialElement, Solid>> list = spatialElementDictionary.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                if (null != list[i].Value)
                {
                    // Only solids whose element is on the same level as this element are tested.
                    if (element.LevelId == list[i].Key.Level.Id)
                    {
                        // A cheap plan-view box check comes before the costly intersection. With a
                        // box spanning X 0 to 10, a point at X 12 is skipped at once.
                        BoundingBoxXYZ min_max = list[i].Value.GetBoundingBox();
                        XYZ min = min_max.Transform.OfPoint(min_max.Min);
                        XYZ max = min_max.Transform.OfPoint(min_max.Max);
                        if (min.X <= point.X && point.X <= max.X &&
                            min.Y <= point.Y && point.Y <= max.Y)
                        {
                            SolidCurveIntersectionOptions opt = new SolidCurveIntersectionOptions();
                            opt.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;
                            // CurveSegmentsInside returns the pieces of the line inside the solid,
                            // so any segment means the point lies within the outline.
                            SolidCurveIntersection output = list[i].Value.IntersectWithCurve(ln, opt);
                            if (0 < output.SegmentCount)
                            {
                                uuid = list[i].Key.UniqueId;
                                break;
                            }
                        }
                    }
                }
            }
        }

        return uuid;
    }


    /// <summary>
    /// Builds one CurveLoop per boundary and extrudes them all together; returns null if the
    /// extrusion throws.
    /// </summary>
    private Solid CreateSolid(List<List<Autodesk.Revit.DB.Curve>> curvesList, double bottom, XYZ direction)
    {
        Solid solid = null;
        List<CurveLoop> curveLoops = new List<CurveLoop>();
        foreach (List<Autodesk.Revit.DB.Curve> curves in curvesList)
        {
            List<Autodesk.Revit.DB.Curve> list = new List<Autodesk.Revit.DB.Curve>();
            foreach (Autodesk.Revit.DB.Curve curve in curves)
            {
                if (0 < list.Count)
                {
                    Autodesk.Revit.DB.Curve c = list.Last();
                    // Bridges a gap larger than Tolrerance with a straight line; if
                    // Line.CreateBound throws, the gap is left open.
                    if (Tolrerance < c.GetEndPoint(1).DistanceTo(curve.GetEndPoint(0)))
                    {
                        try
                        {
                            list.Add(Line.CreateBound(c.GetEndPoint(1), curve.GetEndPoint(0)));
                        }
                        catch
                        {

                        }
                    }
                }

                list.Add(curve);
            }

            // Closes the loop from the last end back to the first start. Each boundary must hold
            // at least one curve, since Last() on an empty list throws outside any try.
            if (Tolrerance < list.Last().GetEndPoint(1).DistanceTo(list[0].GetEndPoint(0)))
            {
                try
                {

                    list.Add(Line.CreateBound(list.Last().GetEndPoint(1), list[0].GetEndPoint(0)));
                }
                catch
                {

                }
            }
            // Moves the loop so its first start point sits at height bottom. With a start z of
            // 12.5 and bottom 0, the shift is −12.5.
            Autodesk.Revit.DB.Transform trans = Autodesk.Revit.DB.Transform.CreateTranslation(XYZ.BasisZ * (list[0].GetEndPoint(0).Z * -1 + bottom));
            CurveLoop cvLp = new CurveLoop();
            try
            {

                // If Append throws, the loop keeps only the curves appended before the failure.
                list.ForEach(x => { cvLp.Append(x.CreateTransformed(trans)); });
            }
            catch
            {

            }

            curveLoops.Add(cvLp);
        }
        try
        {
            // The extrusion height is the length of direction, which is 2 for XYZ.BasisZ * 2.
            solid = GeometryCreationUtilities.CreateExtrusionGeometry(curveLoops, direction.Normalize(), direction.GetLength());

        }
        catch
        {

        }

        return solid;
    }
    #endregion


}
