/*
 * Splits Revit area boundary segments into sub-segments, each tagged with the unique id of the
 * nearest wall that runs along that stretch. Initialize resolves the given walls across the host
 * and its loaded links and keeps walls and columns that have boxes; SetThisLevelWallList narrows
 * the walls to those spanning an area's level; SplitAreaLine then projects each overlapping wall
 * onto the boundary curve, merges short or column-covered pieces and pieces with matching wall
 * types, and emits the curve pieces. All of this state sits in static fields, so Initialize must
 * run first and SetThisLevelWallList before each area's segments. Finished segments are cached so
 * a boundary edge met again, even in the opposite direction, reuses the earlier split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace SimpleAna
{
    public class AreaWallUitls
    {
        /// <summary>
        /// Pieces shorter than this, in the curve's length units, are not kept as their own segment
        /// but are merged into a neighbour; isCrossCurveWall also uses it to decide whether to run
        /// the bounding-box pre-check.
        /// </summary>
        private const double IGNORE_WIDTH = 1.14829;

        /// <summary>
        /// Every wall resolved by Initialize, with its supplied box and location curve; filtered
        /// per level into thisLevelWallInfoList.
        /// </summary>
        static List<AnaWall> allWallInfoList;
        /// <summary>
        /// Walls whose box spans the current area's level; null until SetThisLevelWallList runs, so
        /// SplitAreaLine depends on that call.
        /// </summary>
        static List<AnaWall> thisLevelWallInfoList;
        /// <summary>
        /// Cache of split boundary segments keyed by the BoundarySegment object, holding the
        /// emitted corner points; cleared only by Initialize, so it persists across areas.
        /// </summary>
        static Dictionary<BoundarySegment, List<SortedPointInfoWall>> doneSegmentDic;
        /// <summary>
        /// Columns with a bounding box, checked when a stretch of boundary has no wall alongside
        /// it.
        /// </summary>
        static List<AnaColumn> columnList;

        /// <summary>
        /// ドキュメントの壁取得
        /// </summary>
        /// <param name="walls"></param>
        /// <param name="columns"></param>
        /// <param name="dbDoc"></param>
        public static void Initialize(Dictionary<string, SyraNex.RevitAnalysis.Wall> walls, Dictionary<string, SyraNex.RevitAnalysis.Column> columns, Document dbDoc)
        {
            // Host document comes first in this list, so a unique id found in the host wins over
            // the same id in a link.
            var revitDocumentCollection = GetLinkDocumentCollection(dbDoc);//連携Doc取得
            doneSegmentDic = new Dictionary<BoundarySegment, List<SortedPointInfoWall>>();
            allWallInfoList = new List<AnaWall>();
            foreach (var wall in walls)
            {
                // Entries whose key resolves to no element, or to an element that is not a Wall,
                // are dropped silently.
                var ele = getEleByGUID(wall.Key,revitDocumentCollection) as Wall;
                // Walls without a box or curve cannot be tested for overlap later, so they are
                // left out.
                if (wall.Value.BoundingBox != null && ele != null && wall.Value.Curve != null)
                {
                    allWallInfoList.Add(new AnaWall(ele, wall.Key,wall.Value.BoundingBox ,wall.Value.Curve));
                }
            }

            // Only the box is kept for columns because checkColumnCross needs nothing else.
            columnList = new List<AnaColumn>();
            foreach (var column in columns)
            {
                if (column.Value.BoundingBox != null)
                {
                    columnList.Add(new AnaColumn(column.Key, column.Value.BoundingBox));
                }

            }
        }




        /// <summary>
        /// Returns the pieces of one boundary segment in the transformed curve's direction; on any
        /// exception the whole transformed curve comes back as a single piece with an empty
        /// material id, and nothing is cached.
        /// </summary>
        public static List<SyraNex.RevitAnalysis.Segment> SplitAreaLine(BoundarySegment segment, Transform transform, Document dbDoc)
        {
            try
            {
                var splitedSegment = new List<SyraNex.RevitAnalysis.Segment>();


                // Everything below, including the cache entry, works on the curve after the
                // transform, while the cache lookup compares untransformed curves.
                var curve = segment.GetCurve().CreateTransformed(transform);

                //短いものを無視する
                if (curve.Length <= dbDoc.Application.ShortCurveTolerance)
                {
                    // Curves at or below Revit's short-curve tolerance are returned whole with an
                    // empty material id and are not cached.
                    splitedSegment.Add(new SyraNex.RevitAnalysis.Segment(curve, ""));
                    return splitedSegment;
                }


                //前処理済みのArea辺
                var doneSegment = getDoneAreaLineInfo(segment, curve);
                // A cache hit skips wall matching entirely and only re-cuts the current curve at
                // the stored points.
                if (doneSegment != null)
                {
                    return doneSegment;
                }





                //線上にあるコーナー情報を取得する
                var wallcornerpoints = attachWalls(thisLevelWallInfoList, curve);

                var dens = 0;
                // cornerPointList queues short or column-crossing points seen before any long
                // point; wallCornerPointList collects the points that start an emitted piece.
                var cornerPointList = new List<SortedPointInfoWall>();
                var wallCornerPointList = new List<SortedPointInfoWall>();
                SortedPointInfoWall lastCornerPoint = null;
                SortedPointInfoWall doneCornerPoint = null;


                //壁のコーナー
                dens = 0;
                // Worked example on a 10-unit curve with points at 0, 0.5, 4 and 10 (lengths 0.5,
                // 3.5, 6, 0): point 0 is short and queued; point 0.5 is long, so it takes start 0
                // and length 4 and is emitted; point 4 is merged into it if its nearest wall type
                // matches, otherwise emitted; point 10 ends the list.
                foreach (var point in wallcornerpoints)
                {
                    dens++;
                    if (dens == wallcornerpoints.Count)
                    {
                        //最後のコーナー
                        if (cornerPointList.Count == 0)
                        {
                            // The end point is only added here when no short points are still
                            // queued; otherwise the block after the loop adds it.
                            wallCornerPointList.Add(point);
                        }
                        continue;
                    }

                    //一定幅以下のコーナー
                    //小梁の下端と重なっているコーナー
                    if (point.Length < IGNORE_WIDTH || point.IsColumnCross)
                    {
                        // Once a long point exists, later short points just extend it, so they
                        // never reach the queue again.
                        if (lastCornerPoint != null)
                        {
                            lastCornerPoint.Length += point.Length;
                        }
                        else
                        {
                            cornerPointList.Add(point);
                        }
                        continue;
                    }
                    else
                    {
                        //一定幅以上長さがあるコーナー
                        lastCornerPoint = point;
                        // Short points queued before the first long point are folded into it,
                        // moving its start back to the first queued point so no stretch of curve
                        // is lost.
                        if (cornerPointList.Count > 0)
                        {
                            lastCornerPoint.ThisPoint = cornerPointList[0].ThisPoint;
                            foreach (var cor in cornerPointList)
                            {
                                lastCornerPoint.Length += cor.Length;
                            }
                            cornerPointList.Clear();
                        }

                        //前処理済のコーナー情報に追加
                        if (doneCornerPoint != null)
                        {
                            //同じ壁材のコーナーの場合、
                            if (isSameWallMaterialList(lastCornerPoint.WallPointList, doneCornerPoint.WallPointList))
                            {
                                // Same wall type as the previous emitted piece, so the two pieces
                                // become one and this point is not emitted.
                                doneCornerPoint.Length += lastCornerPoint.Length;

                                //コーナーの壁情報を詳細に変更する
                                foreach (var da in doneCornerPoint.WallPointList)
                                {

                                    // For each wall of the kept piece, swap in a wall of the same
                                    // type from the merged piece if it lies closer to the
                                    // boundary, so the nearest wall wins.
                                    var distance = da.DistanceBetween;
                                    Wall wallele = null;
                                    foreach (var db in lastCornerPoint.WallPointList)
                                    {
                                        if (da.CurveWall.WallType.UniqueId == db.CurveWall.WallType.UniqueId)
                                        {
                                            //同じタイプの壁
                                            if (distance > db.DistanceBetween)
                                            {
                                                wallele = db.CurveWall;
                                                distance = db.DistanceBetween;
                                            }
                                        }
                                    }
                                    if (wallele != null)
                                    {
                                        da.CurveWall = wallele;
                                        da.DistanceBetween = distance;
                                    }
                                }
                                continue;
                            }
                            else
                            {
                                wallCornerPointList.Add(lastCornerPoint);
                                doneCornerPoint = lastCornerPoint;
                            }
                        }
                        else
                        {
                            wallCornerPointList.Add(lastCornerPoint);
                            doneCornerPoint = lastCornerPoint;
                        }
                    }




                }



                //残りのコーナー情報確認、
                if (cornerPointList.Count > 0)
                {
                    // The queue is only non-empty here when every point before the end was short,
                    // so the whole curve becomes a single piece from the first point to the last.
                    SortedPointInfoWall sp = null;
                    var distance = double.MaxValue;
                    foreach (var cornerpoint in cornerPointList)
                    {
                        if (sp == null)
                        {
                            sp = cornerpoint;
                        }
                        foreach (var wp in cornerpoint.WallPointList)
                        {
                            if (wp.DistanceBetween < distance)
                            {
                                distance = wp.DistanceBetween;
                                sp = cornerpoint;
                            }
                        }
                    }
                    wallcornerpoints[0].WallPointList = sp.WallPointList;
                    wallcornerpoints[0].Length = wallcornerpoints[wallcornerpoints.Count - 1].Distance;
                    wallCornerPointList.Add(wallcornerpoints[0]);
                    wallCornerPointList.Add(wallcornerpoints[wallcornerpoints.Count - 1]);
                }

                //コーナー情報からArea辺を作成
                dens = 0;
                // Each emitted point pairs with the next one to make a piece; the last emitted
                // point only closes the previous piece.
                foreach (var point in wallCornerPointList)
                {
                    if (dens < wallCornerPointList.Count - 1)
                    {
                        //Segment curve
                        var lineCurve = ImportAreaXUtils.GetCutCurve(curve, point.ThisPoint, wallCornerPointList[dens + 1].ThisPoint);

                        //Segment 材料Type
                        var materialID = "";
                        if (point.WallPointList.Count > 0)
                        {
                            // The material id is the unique id of the wall element nearest the
                            // boundary, not of its wall type.
                            materialID = point.WallPointList.OrderBy(e => e.DistanceBetween).FirstOrDefault().CurveWall.UniqueId;
                        }

                        var segInfo = new SyraNex.RevitAnalysis.Segment(lineCurve, materialID);
                        splitedSegment.Add(segInfo);

                    }
                    dens++;
                }

                //完了Area辺情報を保存
                doneSegmentDic.Add(segment, wallCornerPointList);

                // Caching happens only on success, after the pieces are built.
                return splitedSegment;
            }catch(Exception) 
            {
                // Any failure falls back to one unsplit piece so the caller still gets the full
                // boundary.
                return new List<SyraNex.RevitAnalysis.Segment>() { new SyraNex.RevitAnalysis.Segment(segment.GetCurve().CreateTransformed(transform), "") };
            }

        }

        /// <summary>
        /// 親Curveに対し壁を紐づける
        /// </summary>
        /// <param name="wallList"></param>
        /// <param name="areaCurve"></param>
        /// <returns></returns>
        private static List<SortedPointInfoWall> attachWalls(List<AnaWall> wallList, Curve areaCurve)
        {
            //z座標を０にそろえる
            var areaCurveZeroPlane = ImportAreaXUtils.CurveToZeroPlane(areaCurve);

            // Walls that overlap the boundary, each with the two projections of its end points
            // onto the boundary and its offset from it.
            var wallUnionPoints = new List<WallElementPointsInfo>();
            WallElementPointsInfo wp = null;

            //壁交点取得
            foreach (var wall in wallList)
            {
                List<XYZ> crossPoints = null;
                var distance = double.MaxValue;
                // The 200/304.8 tolerance is 200 mm in Revit's internal feet; only a positive
                // result (99) counts as overlap.
                var iscross = isCrossCurveWall(areaCurve, wall, ref crossPoints, ref distance, 200 / 304.8);//曲線が交差している
                if (iscross > 0)
                {
                    wp = new WallElementPointsInfo();
                    wp.CrossPoints = crossPoints;
                    wp.CurveWall = wall.RevitWall;
                    wp.DistanceBetween = distance;
                    wallUnionPoints.Add(wp);
                }
            }

            // Sorting by offset makes the nearest wall come first wherever lists are later scanned
            // in order.
            wallUnionPoints = wallUnionPoints.OrderBy(wall => wall.DistanceBetween).ToList();

            //交点を使って曲線の切断位置情報を作成する
            var pointInfoList = CreatSortedPoints(areaCurveZeroPlane, wallUnionPoints);

            //コーナーごとに繋がっているコーナー情報を追加する
            var lastPointinfo = new SortedPointInfoWall(new XYZ(), 0);
            // lastPointinfo carries the walls active after the previous point, so each point
            // starts from the walls still running into it.
            var indei = 0;
            foreach (var spw in pointInfoList)
            {
                if (indei < pointInfoList.Count - 1)
                {
                    // Length is the distance along the curve to the next point; the final point
                    // keeps 0.
                    spw.Length = pointInfoList[indei + 1].Distance - spw.Distance;
                }
                // Walls running through this point stay active unless this point is one of their
                // ends.
                spw.WallPointList.AddRange(lastPointinfo.WallPointList);
                foreach (var wallpoint in wallUnionPoints)
                {
                    XYZ unionpoint = null;
                    foreach (var cp in wallpoint.CrossPoints)
                    {
                        // Points were deduplicated at 0.003, so the same tolerance finds which
                        // wall ends fall on this point.
                        if (ImportAreaXUtils.IsSamePoint(spw.ThisPoint, cp, 0.003))
                        {
                            unionpoint = cp;
                            break;
                        }
                    }
                    if (unionpoint != null)
                    {
                        // Each wall has two cross points: removing the first match leaves one, so
                        // the wall is added as starting here; removing the second leaves none, so
                        // it is dropped as ending here. This consumes CrossPoints, so the lists
                        // cannot be reused.
                        wallpoint.CrossPoints.Remove(unionpoint);
                        if (wallpoint.CrossPoints.Count == 0)
                        {
                            spw.WallPointList.Remove(wallpoint);
                        }
                        else
                        {
                            spw.WallPointList.Add(wallpoint);
                        }
                    }
                }

                // A stretch with no wall beside it is checked against column boxes; a hit marks it
                // so SplitAreaLine treats it like a short piece and merges it.
                if(indei < pointInfoList.Count - 1 && spw.WallPointList.Count == 0) 
                {
                    //コーナーと次のコーナーが壁交点の間にない
                    //コーナーと次のコーナーが小梁下部と交差している場合
                    var endCornerCurve = ImportAreaXUtils.GetCutCurve(areaCurve, spw.ThisPoint, pointInfoList[indei + 1].ThisPoint);
                    spw.IsColumnCross = checkColumnCross(endCornerCurve, columnList);
                }
                
                // The list is copied, not shared, so later changes to spw do not alter the carried
                // set.
                lastPointinfo.WallPointList.Clear();
                lastPointinfo.WallPointList.AddRange(spw.WallPointList);
                indei++;
            }

            return pointInfoList;
        }
        /// <summary>
        /// Maps each wall in the document to its own bounding box, skipping walls that have none.
        /// </summary>
        private static Dictionary<Wall, BoundingBoxXYZ> getAllWallDic(Document dbDoc)
        {
            var allWalls = GetDocumentWallCollection(dbDoc);
            var dic = new Dictionary<Wall, BoundingBoxXYZ>();
            foreach (var wall in allWalls)
            {
                var box = wall.get_BoundingBox(null);
                if (box != null)
                {
                    dic.Add(wall, box);
                }
            }
            return dic;
        }

        /// <summary>
        /// Rebuilds the per-level wall list from allWallInfoList; call it after Initialize and
        /// before splitting that area's segments.
        /// </summary>
        public static void SetThisLevelWallList(Area area)
        {
            thisLevelWallInfoList = new List<AnaWall>();

            var level = area.Level;


            // The level elevation is taken as ProjectElevation.
            var levelz = level.ProjectElevation;
            // 0.1/304.8 is 0.1 mm in feet, so the test is taken just above the level elevation.
            var baisu = 0.1 / 304.8;

            foreach (var wall in allWallInfoList)
            {
                var box = wall.BBox;
                // A wall whose base sits exactly at the level is kept, while one that ends exactly
                // at the level is not, because the box top must be above level plus the offset.
                if (box.Min.Z <= levelz + baisu && box.Max.Z > levelz + baisu)
                {
                    thisLevelWallInfoList.Add(wall);
                }
            }

        }




        /// <summary>
        /// Returns null when no cached segment matches; otherwise re-cuts the current curve at the
        /// cached points.
        /// </summary>
        private static List<SyraNex.RevitAnalysis.Segment> getDoneAreaLineInfo(BoundarySegment segment, Curve transformedCurve)
        {
            // Matching uses the untransformed curves of both segments, flattened to Z = 0.
            var areaCurve = segment.GetCurve();
            var areaCurveZeroPlane = ImportAreaXUtils.CurveToZeroPlane(areaCurve);

            List<XYZ> crossPoints = null;
            List<SortedPointInfoWall> donePointInfoList = null;
            //前処理済みのArea辺
            var distance = 0.0;
            foreach (var donepointinfo in doneSegmentDic)
            {
                var seg = donepointinfo.Key;
                // Only cached segments bounded by the same element are compared, which keeps the
                // curve tests few.
                if (donepointinfo.Key.ElementId.Value == segment.ElementId.Value)
                {
                    var donepointinfoCurveZeroPlane = ImportAreaXUtils.CurveToZeroPlane(seg.GetCurve());
                    // isSameCurve accepts either end order, so a cached edge running the other way
                    // still matches.
                    if (isSameCurve(areaCurveZeroPlane, donepointinfoCurveZeroPlane, ref crossPoints, ref distance, 0.001) > 0)
                    {
                        donePointInfoList = donepointinfo.Value;
                        break;
                    }
                }
            }


            // No match means the caller must do the full wall analysis.
            if (donePointInfoList == null)
            {
                return null;
            }

            var splitedSegment = new List<SyraNex.RevitAnalysis.Segment>();
            //回転方向が一致しているか
            var reversed = !ImportAreaXUtils.IsSamePoint(donePointInfoList[0].ThisPoint, ImportAreaXUtils.CurveToZeroPlane(transformedCurve).GetEndPoint(0), 0.003);

            // Reversed is true when the cached first point is not at the current curve's start,
            // meaning the stored order runs backwards along this curve.
            var dens = 0;
            foreach (var point in donePointInfoList)
            {
                // When reversed, each piece is cut from the next point back to this one and
                // inserted at the front, so the result still follows the current curve's
                // direction; the wall id still comes from the earlier stored point.
                if (dens < donePointInfoList.Count - 1)
                {
                    //回転方向が一致している場合は順序通り
                    //回転方向が逆の場合は、壁材のみ取得する
                    var point0 = reversed ? donePointInfoList[dens + 1].ThisPoint : point.ThisPoint;//point0を壁情報取得の基準とする
                    var point1 = reversed ? point.ThisPoint : donePointInfoList[dens + 1].ThisPoint;//point1を+Length方向のLineになる

                    //Segment curve
                    var lineCurve = ImportAreaXUtils.GetCutCurve(transformedCurve, point0, point1);

                    //Segment 材料Type
                    var materialID = "";
                    // Same nearest-wall rule as SplitAreaLine, so cached and fresh pieces carry
                    // ids the same way.
                    if (point.WallPointList.Count > 0)
                    {
                        materialID = point.WallPointList.OrderBy(e => e.DistanceBetween).FirstOrDefault().CurveWall.UniqueId;
                    }

                    var segInfo = new SyraNex.RevitAnalysis.Segment(lineCurve, materialID);


                    if (reversed)
                    {
                        splitedSegment.Insert(0, segInfo);
                    }
                    else
                    {
                        splitedSegment.Add(segInfo);
                    }
                }
                dens++;
            }

            return splitedSegment;



        }


        /// <summary>
        /// Compares by wall type unique id, not by wall element; two empty lists count as equal, an
        /// empty and a non-empty list do not.
        /// </summary>
        private static bool isSameWallMaterialList(List<WallElementPointsInfo> listA, List<WallElementPointsInfo> listB)
        {
            // A match between the nearest walls of each list is enough to treat the lists as
            // equal, even if other members differ.
            var wa = listA.OrderBy(wall => wall.DistanceBetween).FirstOrDefault();
            var wb = listB.OrderBy(wall => wall.DistanceBetween).FirstOrDefault();
            if (wa != null && wb != null && wa.CurveWall.WallType.UniqueId == wb.CurveWall.WallType.UniqueId)
            {
                return true;
            }



            // Failing that, both lists must hold the same wall types with the same counts, checked
            // below as a multiset.
            if (listA.Count != listB.Count)
            {
                return false;
            }

            // Copies are made so removing matched entries does not change the callers' lists.
            var One = new List<WallElementPointsInfo>(listA);
            var Two = new List<WallElementPointsInfo>(listB);


            foreach (var wa1 in One)
            {
                WallElementPointsInfo sameWall = null;
                foreach (var wb1 in Two)
                {
                    // Each matched wall in the second list is removed so a single wall cannot
                    // match twice.
                    if (wa1.CurveWall.WallType.UniqueId == wb1.CurveWall.WallType.UniqueId)
                    {
                        sameWall = wb1;
                        break;
                    }
                }
                if (sameWall == null)
                {
                    return false;
                }
                else
                {
                    Two.Remove(sameWall);
                }
            }

            // With equal counts and every item matched this is always empty; it is kept as a final
            // check.
            if (Two.Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Wall elements of the walls category in the given document only; linked documents are not
        /// searched.
        /// </summary>
        public static List<Wall> GetDocumentWallCollection(Document dbDoc)
        {
            return new FilteredElementCollector(dbDoc)
                .OfCategory(BuiltInCategory.OST_Walls)
                .OfClass(typeof(Wall))
                .Cast<Wall>()
                .Select(outerWall => outerWall).ToList();

        }

        /// <summary>
        /// Structural column family instances in the given document.
        /// </summary>
        public static List<FamilyInstance> GetDocumentStructuralColumnCollection(Document dbDoc)
        {
            return new FilteredElementCollector(dbDoc)
                .OfCategory(BuiltInCategory.OST_StructuralColumns)
                .OfClass(typeof(FamilyInstance))
                .Cast<FamilyInstance>()
                .Select(structuralColumn => structuralColumn).ToList();
        }

        /// <summary>
        /// Returns a positive code when the wall runs along the boundary curve, negative codes
        /// otherwise; crossPoints and distanceir are filled only on overlap.
        /// </summary>
        private static int isCrossCurveWall(Curve areaCurve,AnaWall wall, ref List<XYZ> crossPoints, ref double distanceir ,double tolerance = 200 / 304.8)
        {
            crossPoints = new List<XYZ>();


            // The box pre-check is skipped for short curves, so those always go on to the full
            // curve test.
            if (areaCurve.Length > IGNORE_WIDTH)
            {
                var wallBBox = wall.BBox;
                var areaBBOx = getBoundingBox(areaCurve);

                if (!ImportAreaXUtils.IsCross(wallBBox, areaBBOx, 0.1))
                {
                    return -99;
                }
            }



            // Both curves are flattened to Z = 0 so walls on different heights of the same level
            // can still line up.
            var areaCurveZeroPlane = ImportAreaXUtils.CurveToZeroPlane(areaCurve);
            var wallcurveZeroPlane = ImportAreaXUtils.CurveToZeroPlane(wall.WallCurve);

            return isCrossCurve(areaCurveZeroPlane, wallcurveZeroPlane, ref crossPoints, ref distanceir, tolerance);
        }

        /// <summary>
        /// Returns 99 with the two wall end projections on the area curve when the curves share a
        /// stretch; each negative code names the reason for rejection.
        /// </summary>
        private static int isCrossCurve(Curve areaCurveZeroPlane, Curve wallCurveZeroPlane, ref List<XYZ> crossPoints, ref double distanceir, double tolerance = 200 / 304.8)
        {
            crossPoints = new List<XYZ>();

            //曲線タイプ確認
            if (ImportAreaXUtils.GetCurveType(areaCurveZeroPlane) != ImportAreaXUtils.GetCurveType(wallCurveZeroPlane))
            {
                return -90;//曲線のタイプが異なる
            }

            //曲線方向確認
            if (ImportAreaXUtils.GetCurveType(areaCurveZeroPlane) == CurveType.Line
                && ImportAreaXUtils.GetCurveType(wallCurveZeroPlane) == CurveType.Line)
            {
                // 10 degrees in radians (10/360 × 2π ≈ 0.1745); lines whose angles differ by more
                // than this are rejected.
                var hantei = 10.0 / 360.0 * System.Math.PI * 2;
                if (System.Math.Abs(ImportAreaXUtils.GetCurveAngle(areaCurveZeroPlane) - ImportAreaXUtils.GetCurveAngle(wallCurveZeroPlane)) > hantei)
                {
                    return -88; //曲面曲線の方向は反対
                }
            }


            //点が線上にあるか判定				
            var areaStartPoint = areaCurveZeroPlane.GetEndPoint(0);
            var areaEndPoint = areaCurveZeroPlane.GetEndPoint(1);
            var wallStartpoint = wallCurveZeroPlane.GetEndPoint(0);
            var wallEndpoint = wallCurveZeroPlane.GetEndPoint(1);

            // Each end point of either curve is tested against the other curve, giving four flags.
            var StartpointonLine = ImportAreaXUtils.IsPointOnCurve(wallCurveZeroPlane, areaStartPoint, tolerance);
            var EndpointonLine = ImportAreaXUtils.IsPointOnCurve(wallCurveZeroPlane, areaEndPoint, tolerance);
            var AreaStartpointonLine = ImportAreaXUtils.IsPointOnCurve(areaCurveZeroPlane, wallStartpoint, tolerance);
            var AreaEndpointonLine = ImportAreaXUtils.IsPointOnCurve(areaCurveZeroPlane, wallEndpoint, tolerance);

            // No end point of either curve lies on the other, so they do not overlap.
            if (!StartpointonLine && !EndpointonLine && !AreaStartpointonLine && !AreaEndpointonLine)
            {
                return -80; //点が曲線上にない
            }

            var SameStartPoint = ImportAreaXUtils.IsSamePoint(areaStartPoint, wallStartpoint, tolerance) ||
                                ImportAreaXUtils.IsSamePoint(areaStartPoint, wallEndpoint, tolerance);
            var SameEndPoint = ImportAreaXUtils.IsSamePoint(areaEndPoint, wallStartpoint, tolerance) ||
                                ImportAreaXUtils.IsSamePoint(areaEndPoint, wallEndpoint, tolerance);

            // Exactly one end point on the other curve means the curves only meet at a point.
            if ((StartpointonLine && !EndpointonLine && !AreaStartpointonLine && !AreaEndpointonLine) ||
                (!StartpointonLine && EndpointonLine && !AreaStartpointonLine && !AreaEndpointonLine) ||
                (!StartpointonLine && !EndpointonLine && AreaStartpointonLine && !AreaEndpointonLine) ||
                (!StartpointonLine && !EndpointonLine && !AreaStartpointonLine && AreaEndpointonLine))
            {
                return -60;//両線が共通点のみ
            }

            //重なる長さ計算
            var projectAreaStart = areaCurveZeroPlane.Project(wallStartpoint).XYZPoint;
            var projectAreaEnd = areaCurveZeroPlane.Project(wallEndpoint).XYZPoint;
            // Both wall ends project to the same point on the area curve, so the overlap has no
            // length.
            if (ImportAreaXUtils.IsSamePoint(projectAreaStart, projectAreaEnd, 0.003))
            {
                return -40;//点が線に接している
            }

            // The offset is measured at the middle of the overlap. Example: area line
            // (0,0)–(10,0), wall (2,0.3)–(6,0.3): projections are (2,0) and (6,0), midpoint (4,0),
            // which lands at (4,0.3) on the wall, giving distanceir 0.3.
            var wallMidpoint = wallCurveZeroPlane.Project((projectAreaStart + projectAreaEnd) / 2).XYZPoint;
            var areaMidpoint = areaCurveZeroPlane.Project((projectAreaStart + projectAreaEnd) / 2).XYZPoint;
            distanceir = wallMidpoint.DistanceTo(areaMidpoint);


            //共通点があること
            if (SameStartPoint)
            {
                //両端点が重なっている場合は線間の距離でも判定
                if (SameEndPoint && distanceir > tolerance)
                {
                    return -50;//点同士が重なるだけではない
                }
            }



            // The cross points are the projections of the wall's ends, not the area curve's ends,
            // so a wall longer than the boundary still yields points on the boundary.
            crossPoints.Add(projectAreaStart);
            crossPoints.Add(projectAreaEnd);

            return 99; //交差すると判断

        }

        /// <summary>
        /// Stricter match than isCrossCurve: same type, same length, the same ends in either order
        /// and the same midpoint, all within the tolerance.
        /// </summary>
        private static int isSameCurve(Curve areaCurveZeroPlane, Curve wallCurveZeroPlane, ref List<XYZ> crossPoints, ref double distanceir, double tolerance = 0.001)
        {
            crossPoints = new List<XYZ>();

            //曲線タイプ確認
            if (ImportAreaXUtils.GetCurveType(areaCurveZeroPlane) != ImportAreaXUtils.GetCurveType(wallCurveZeroPlane))
            {
                return -90;//曲線のタイプが異なる
            }

            //曲線の長さを確認
            if (System.Math.Abs(areaCurveZeroPlane.Length - wallCurveZeroPlane.Length) > tolerance)
            {
                return -89;//曲線の長さが異なる
            }


            //点が線上にあるか判定				
            var areaStartPoint = areaCurveZeroPlane.GetEndPoint(0);
            var areaEndPoint = areaCurveZeroPlane.GetEndPoint(1);
            var wallStartpoint = wallCurveZeroPlane.GetEndPoint(0);
            var wallEndpoint = wallCurveZeroPlane.GetEndPoint(1);

            // Four end comparisons allow the curves to run in the same or opposite direction.
            var sameStaWall = ImportAreaXUtils.IsSamePoint(areaStartPoint, wallStartpoint, tolerance);
            var sameStaend = ImportAreaXUtils.IsSamePoint(areaStartPoint, wallEndpoint, tolerance);
            var sameEndWall = ImportAreaXUtils.IsSamePoint(areaEndPoint, wallStartpoint, tolerance);
            var sameEndend = ImportAreaXUtils.IsSamePoint(areaEndPoint, wallEndpoint, tolerance);

            if (!(sameStaWall && sameEndend) && !(sameStaend && sameEndWall))
            {
                return -88;//同じ長さだけども端点が違う
            }

            //中点を判定する
            var areaMidPoint = ImportAreaXUtils.GetCurveMidPoint(areaCurveZeroPlane);
            var wallMidPoint = ImportAreaXUtils.GetCurveMidPoint(wallCurveZeroPlane);
            // The midpoint check separates curves with shared ends but different shapes, such as
            // two arcs bulging opposite ways.
            if (!ImportAreaXUtils.IsSamePoint(areaMidPoint, wallMidPoint, tolerance))
            {
                return -87;
            }


            // crossPoints is filled here but getDoneAreaLineInfo only uses the return code.
            crossPoints.Add(areaStartPoint);
            crossPoints.Add(areaEndPoint);
            return 99; //全部一致すると判断

        }


        /// <summary>
        /// True on the first column whose box overlaps the curve's box within 0.1; null column
        /// boxes are skipped.
        /// </summary>
        private static bool checkColumnCross(Curve curve, List<AnaColumn> columnList)
        {
            var box = getBoundingBox(curve);
            foreach (var column in columnList)
            {
                var columnBox = column.BBox;
                if (columnBox != null)
                {
                    if (ImportAreaXUtils.IsCross(box, columnBox, 0.1))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds an axis-aligned box; only arcs need tessellation, since their bulge can reach
        /// past both end points.
        /// </summary>
        private static BoundingBoxXYZ getBoundingBox(Curve curve)
        {
            var box = new BoundingBoxXYZ();

            if (curve is Arc)
            {
                var points = curve.Tessellate();
                box.Min = new XYZ(points.Select(p => p.X).Min(), points.Select(p => p.Y).Min(), points.Select(p => p.Z).Min());
                box.Max = new XYZ(points.Select(p => p.X).Max(), points.Select(p => p.Y).Max(), points.Select(p => p.Z).Max());
                return box;
            }

            // For other curve types the box spans only the two end points, which is exact for
            // lines.
            var sp = curve.GetEndPoint(0);
            var ep = curve.GetEndPoint(1);
            box.Min = new XYZ(sp.X < ep.X ? sp.X : ep.X,
                                             sp.Y < ep.Y ? sp.Y : ep.Y,
                                             sp.Z < ep.Z ? sp.Z : ep.Z);
            box.Max = new XYZ(sp.X > ep.X ? sp.X : ep.X,
                                             sp.Y > ep.Y ? sp.Y : ep.Y,
                                             sp.Z > ep.Z ? sp.Z : ep.Z);
            return box;
        }


        /// <summary>
        /// Start and end are added first, so a wall cross point landing on either end is dropped as
        /// a duplicate and the ends keep their positions.
        /// </summary>
        private static List<SortedPointInfoWall> CreatSortedPoints(Curve curve, List<WallElementPointsInfo> wpList)
        {
            var sortedPointList = new List<SortedPointInfoWall>();
            var curveStartpoint = ImportAreaXUtils.GetEndPoint(curve, 0);
            var curveEndpoint = ImportAreaXUtils.GetEndPoint(curve, 1);

            //始点を追加
            createSortedPoint(curve, curveStartpoint, curveStartpoint, sortedPointList);
            //終点を追加
            createSortedPoint(curve, curveStartpoint, curveEndpoint, sortedPointList);

            // Every wall contributes its two cross points; near-duplicates from different walls
            // collapse into one point.
            foreach (var wp in wpList)
            {
                foreach (var point in wp.CrossPoints)
                {
                    createSortedPoint(curve, curveStartpoint, point, sortedPointList);
                }
            }

            // Ordering by distance from the start gives the order of points along the curve.
            return sortedPointList.OrderBy(e => e.Distance).ToList();
        }

        private static void createSortedPoint(Curve curve, XYZ startpoint, XYZ addpoint, List<SortedPointInfoWall> sortedPointList)
        {
            // Distance is measured along the curve from its start, so the start point gets 0.
            var length = ImportAreaXUtils.GetCurvePointsLength(curve, startpoint, addpoint);
            addSortedPoint(addpoint, length, sortedPointList);
        }



        private static void addSortedPoint(XYZ point, double distance, List<SortedPointInfoWall> sortedPointList)
        {
            var add = true;
            if (sortedPointList.Count > 0)
            {
                foreach (var sdp in sortedPointList)
                {
                    // First-in wins: a point within 0.003 of an existing one is not added.
                    if (ImportAreaXUtils.IsSamePoint(sdp.ThisPoint, point, 0.003))
                    {
                        add = false;
                        break;
                    }
                }
            }

            if (add)
            {
                sortedPointList.Add(new SortedPointInfoWall(point, distance));
            }
        }

        /// <summary>
        /// One wall's overlap with a boundary curve; CrossPoints is consumed as attachWalls walks
        /// the points.
        /// </summary>
        private class WallElementPointsInfo
        {

            /// <summary>
            /// The two wall end projections on the boundary curve.
            /// </summary>
            public List<XYZ> CrossPoints;
            public Wall CurveWall;
            /// <summary>
            /// Offset between the wall and the boundary at the middle of the overlap; lower means
            /// nearer.
            /// </summary>
            public double DistanceBetween;
        }

        /// <summary>
        /// A point on a boundary curve and the stretch from it to the next point.
        /// </summary>
        private class SortedPointInfoWall
        {
            public XYZ ThisPoint;
            /// <summary>
            /// Distance from the curve start, used for ordering.
            /// </summary>
            public double Distance;
            /// <summary>
            /// Length to the next point; grows when neighbouring pieces are merged into it.
            /// </summary>
            public double Length;
            /// <summary>
            /// Walls running alongside the stretch that starts at this point.
            /// </summary>
            public List<WallElementPointsInfo> WallPointList;
            public bool IsColumnCross;//小梁下部の上面と交差-手で伸ばした必要あり

            public SortedPointInfoWall(XYZ thisPoint, double distance)
            {
                ThisPoint = thisPoint;
                Distance = distance;
                Length = 0;
                WallPointList = new List<WallElementPointsInfo>();
                IsColumnCross = false;
            }
        }

        /// <summary>
        /// A resolved wall with the box and curve supplied to Initialize, not ones read from the
        /// element.
        /// </summary>
        private class AnaWall
        {
            public Wall RevitWall;
            public string GUID;
            public BoundingBoxXYZ BBox;
            public Curve WallCurve;

            public AnaWall(Wall revitwall, string guid, BoundingBoxXYZ bbox, Curve wallcurve)
            {
                RevitWall = revitwall;
                GUID = guid;
                BBox = bbox;
                WallCurve = wallcurve;
            }

        }
        /// <summary>
        /// A column reduced to its supplied box for overlap tests.
        /// </summary>
        private class AnaColumn
        {
            public string GUID;
            public BoundingBoxXYZ BBox;
            public AnaColumn(string guid, BoundingBoxXYZ bbox)
            {
                GUID = guid;
                BBox = bbox;
            }
        }



        /// <summary>
        /// Searches the documents in order and returns the first element found, or null when none
        /// has this unique id.
        /// </summary>
        private static Element getEleByGUID(string guid, List<Document> revitDocumentCollection)
        {
            Element ele = null;
            foreach (var doc in revitDocumentCollection)
            {
                ele = doc.GetElement(guid);
                if (ele != null)
                {
                    return ele;
                }
            }
            return ele;
        }

        /// <summary>
        /// 連携ドキュメントの抽出処理を行います
        /// </summary>
        /// <param name="revitDocument">Revitドキュメント</param>
        /// <returns>指定したRevitドキュメントに属する連携ドキュメントのリストを返します</returns>
        private static List<Document> GetLinkDocumentCollection(Document revitDocument)
        {
            // Every link instance in the host, loaded or not; filtering happens below.
            var linkCollector = new FilteredElementCollector(revitDocument).OfClass(typeof(RevitLinkInstance));
            var linkElements = linkCollector.ToElements();
            var linkInstances = linkElements.Cast<RevitLinkInstance>().Select(linkInstance => linkInstance);

            // Host first so its elements win in getEleByGUID.
            var revitDocumentCollection = new List<Document> { revitDocument };

            //読み込まれている連携ドキュメントのタイプを取得
            revitDocumentCollection.AddRange(linkInstances.Where(e => e.Document != null && RevitLinkType.IsLoaded(revitDocument, e.GetTypeId()) && !((RevitLinkType)revitDocument.GetElement(e.GetTypeId())).IsNestedLink).Select(x => x.GetLinkDocument()).ToList());

            // Only links whose type is loaded and not nested are added, so nested links are not
            // searched separately.
            return revitDocumentCollection;
        }
    }




}
