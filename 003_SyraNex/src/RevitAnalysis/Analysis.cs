/*
 * Splits room, space or area boundary curves into pieces credited to the walls and columns they
 * run through, using Revit's solid-curve intersection. GetWallsColumns first fills the Walls and
 * Columns dictionaries with wrapped elements whose solids, boxes and centerlines are moved by a
 * transform, normally the level-elevation translation from GetTransform. GetSegments then handles
 * each boundary segment: wall and family-instance segments keep their element, while linked,
 * element-less and (in Area mode) model-line segments are cut against walls and, where asked,
 * columns, then merged by UnitySegment. A Segment with an empty Uid marks a piece no element has
 * claimed yet, and only such pieces are cut further. Wall.SetSolid can replace a wall's solid
 * during cutting, so that change carries over to later calls.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SyraNex.RevitAnalysis
{
//-----------------------------------------------------------------------------
//	Class Analysis
//-----------------------------------------------------------------------------
    public class Analysis
    {
        #region ----- Enum
        /// <summary>
        /// Selects how GetSegments treats model-line boundaries: only Area cuts them against walls,
        /// while None, Room and Space keep them whole with their own element. A new Analysis starts
        /// at None, the enum default.
        /// </summary>
        public enum SegmentType
        {
            None,
            Room,
            Space,
            Area,
        }

        /// <summary>
        /// How elements are chosen for cutting: Boundary uses only elements whose room-bounding
        /// flag is set, and All uses every element. None skips the column pass entirely, but for
        /// walls it acts like Boundary, since only All is tested against IsBounding.
        /// </summary>
        public enum Check
        {
            None,
            Boundary,
            All,
        }
        #endregion

        #region ----- Constant
        /// <summary>
        /// Shared slack for curve-parameter gaps, the parallel test, arc-center distance and box
        /// overlap; gaps or inside parts no longer than this are dropped rather than kept as
        /// slivers.
        /// </summary>
        public const double Tolerance = 0.01;
        #endregion

        #region ----- Member variables
        public SegmentType AnalysisType { get; set; }

        /// <summary>
        /// Keyed by element UniqueId, the same string a Segment carries in Uid, so a piece's owner
        /// can be looked up here; walls without a solid never get in.
        /// </summary>
        public Dictionary<string, Wall> Walls { get; set; }
        /// <summary>
        /// Also keyed by UniqueId; unlike walls, columns are kept even when no solid was found, and
        /// such a column has IsBounding false and no box.
        /// </summary>
        public Dictionary<string, Column> Columns { get; set; }
        #endregion

        #region ----- Initialize
        public Analysis()
        {
            this.Walls = new Dictionary<string, Wall>();
            this.Columns = new Dictionary<string, Column>();
        }
        #endregion

        #region ----- Public method
        /// <summary>
        /// 更新した壁・柱の要素をリストにする
        /// </summary>
        /// <param name="document">作業する対象のドキュメント</param>
        /// <param name="transform">移動符号</param>
        public void GetWallsColumns( Document document, Transform transform )
        {
            // Every wall in the document is wrapped, and the transform moves its solid, box and
            // centerline into the same frame as the transformed boundary curves. Dictionary.Add
            // throws on a repeated UniqueId, so a second call on the same instance fails unless
            // the dictionaries are cleared first.
            FilteredElementCollector collector = new FilteredElementCollector( document );
            foreach( Autodesk.Revit.DB.Wall revitWall in collector.OfClass( typeof( Autodesk.Revit.DB.Wall ) ).ToElements() )
            {
                Wall wall = new Wall( revitWall, transform );
                // Walls whose location is not a curve, or whose geometry has no solid of positive
                // volume, are left out here.
                if( null != wall.Solid )
                {
                    this.Walls.Add( revitWall.UniqueId, wall );
                }
            }

            // 構造柱・建築柱の抽出
            FilteredElementCollector structuralCol = new FilteredElementCollector( document );
            // Structural and architectural columns are collected separately by category, limited
            // to family instances, and then pooled into the architectural collection.
            IList<Element> structuralElements = structuralCol.OfCategory( BuiltInCategory.OST_StructuralColumns ).OfClass( typeof( FamilyInstance ) ).ToElements();
            FilteredElementCollector architecturalCol = new FilteredElementCollector( document );
            ICollection<Element> architecturalElements = architecturalCol.OfCategory( BuiltInCategory.OST_Columns ).OfClass( typeof( FamilyInstance ) ).ToElements();

            foreach( Element element in structuralElements )
            {
                architecturalElements.Add( element );
            }

            // Each pooled column is wrapped with the same transform as the walls.
            foreach( FamilyInstance revitColumn in architecturalElements )
            {
                this.Columns.Add( revitColumn.UniqueId, new Column( revitColumn, transform ) );
            }
        }

        /// <summary>
        /// 作業対象の空間から移動変換符号を用意する
        /// </summary>
        public static Transform GetTransform( SpatialElement element )
        {
            // Falls back to no movement when the element has no level or the level has no
            // elevation parameter.
            Transform transform = Transform.Identity;

            Level level = element.Document.GetElement( element.LevelId ) as Level;
            if( level != null)
            {
                // base offsetは UI 上ではメートルだが API 的にフィート
                Parameter para = level.get_Parameter( BuiltInParameter.LEVEL_ELEV ); 

                if( null != para )
                {
                    // Lifts geometry by the level elevation along Z; a level at 10 gives a
                    // translation of (0, 0, 10).
                    transform = Transform.CreateTranslation( XYZ.BasisZ * para.AsDouble() );
                }
            }

            return transform;
        }

        /// <summary>
        /// 境界線で作業する対象の情報のリストを作成
        /// </summary>
        public List<Segment> GetSegments( BoundarySegment boundarySegment, Transform transform, Document document )
        {
            // Returns the pieces of one boundary segment in curve order; a boundary element of any
            // kind not tested below leaves the list empty.
            List<Segment> segments = new List<Segment>();
            Element element = document.GetElement( boundarySegment.ElementId );
            
            if( element is Autodesk.Revit.DB.Wall )
            {
                // Wall and family-instance boundaries already name their element, so they come
                // back whole, with the curve exactly as the boundary segment gives it.
                segments.Add( new Segment( boundarySegment, document ) );
            }
            else if( element is FamilyInstance )
            {
                segments.Add( new Segment( boundarySegment, document ) );
            }
            else if( element is ModelCurve )
            {
                // Model lines are cut only for area boundaries; for rooms and spaces the line
                // itself stays the owner.
                if( SegmentType.Area == AnalysisType )
                {
                    // The curve is moved into the frame of Walls and Columns and given an empty
                    // Uid, so the cutting passes treat it as unclaimed.
                    Segment segment = new Segment( boundarySegment.GetCurve().CreateTransformed( transform ),
                                                   "" );
                    // Area lines are matched against room-bounding walls only, and columns are not
                    // checked.
                    segments = AnalysisOneSegementAllWallColumn( segment, Check.Boundary, Check.None );
                }
                else
                {
                    segments.Add( new Segment( boundarySegment, document ) );
                }
            }
            else if( element is RevitLinkInstance )
            {
                Segment segment = new Segment( boundarySegment.GetCurve().CreateTransformed( transform ),
                                               "" );
                // Boundaries coming from a linked model are matched against both room-bounding
                // walls and room-bounding columns.
                segments = AnalysisOneSegementAllWallColumn( segment, Check.Boundary, Check.Boundary );
            }
            else if( element is null) 
            {
                // ocnly location curve
                Segment segment = new Segment( boundarySegment.GetCurve().CreateTransformed( transform ),
                                               "" );
                // A segment with no element is matched against walls only, like an area line.
                segments = AnalysisOneSegementAllWallColumn( segment, Check.Boundary, Check.None );
            }

            return segments;
        }
        #endregion

        #region ----- Privaye method
        #region ----- boundary line
        /// <summary>
        /// Starts from the one unclaimed segment, lets each wall in turn cut the still-unclaimed
        /// pieces, then merges neighbours; columns get the same pass afterwards on whatever is
        /// still unclaimed. Example: a line from 0 to 10 through one wall between 3 and 5 becomes
        /// unclaimed 0–3, wall 3–5 and unclaimed 5–10, which UnitySegment merges into one piece
        /// 0–10 owned by that wall.
        /// </summary>
        private List<Segment> AnalysisOneSegementAllWallColumn( Segment segment, 
                                                                Check wallCheck, Check columnCheck )
        {
            List<Segment> segments = new List<Segment>() { segment };

            // 切れ目を壁で確認
            foreach( Wall wall in this.Walls.Values )
            {
                // Each wall sees the output of the previous one, so a piece claimed by an earlier
                // wall is not cut again by a later one.
                segments = AnalysisSegementsWall( segments, wall, wallCheck );
            }

            // Merging before the column pass means columns only see pieces no wall took.
            // UnitySegment needs a non-empty list, which holds because every cut returns at least
            // one piece.
            segments = UnitySegment( segments );

            // 切れ目を柱で確認
            if( Check.None != columnCheck )
            {
                foreach( Column column in this.Columns.Values )
                {
                    segments = AnalysisSegementsColumn( segments, column, columnCheck );
                }

                segments = UnitySegment( segments );
            }

            return segments;
        }

        /// <summary>
        /// Rebuilds the list in order: each unclaimed piece is replaced by its pieces cut against
        /// this wall, and claimed pieces pass through unchanged.
        /// </summary>
        private List<Segment> AnalysisSegementsWall( List<Segment> segments, Wall wall, 
                                                     Check wallCheck )
        {
            List<Segment> newSegments = new List<Segment>();

            for( int i = 0; i < segments.Count; i++ )
            {
                Segment segment = segments[ i ];
                if( "" == segment.Uid )
                {
                    List<Segment> lineSegments = AnalysisOneSegementWall( segment, wall, wallCheck );
                    newSegments.AddRange( lineSegments );
                }
                else
                {
                    newSegments.Add( segment );
                }
            }

            return newSegments;
        }

        /// <summary>
        /// Cuts one unclaimed curve against one wall solid and returns its pieces in parameter
        /// order: unclaimed gaps with an empty Uid and the inside parts owned by the wall. When a
        /// test fails or no inside part is kept, the result is a single unclaimed segment sharing
        /// the input curve.
        /// </summary>
        private List<Segment> AnalysisOneSegementWall( Segment segment, Wall wall,
                                                       Check wallCheck )
        {
            List<Segment> segments = new List<Segment>();

            // 同じ壁だった場合の判定がなくなっていたので不要
            if( ( Check.All == wallCheck ) || ( wall.IsBounding ) )
            {
                // Solid can be null here even though GetWallsColumns stores only walls with a
                // solid, because SetSolid below replaces it and stores null when the rebuild
                // fails; such a wall is then skipped for every later curve.
                if( null != wall.Solid )
                    // NullReferenceExceptionが出る場面があるため追加した
                {
                    // A cheap box test and a direction test run before the solid test; a curve of
                    // a kind GetBoundingBox does not handle gets no box and is never cut.
                    BoundingBoxXYZ envelopBox = GetBoundingBox( segment.Curve );
                    // IsParallel takes the wall centerline first: a straight wall cuts only
                    // boundary lines running about the same way, a curved wall only arcs with
                    // about the same center, and a wall curve of any other kind always passes.
                    if( ( null != envelopBox ) &&
                        ( IsCross( envelopBox, wall.BoundingBox ) ) && // バウンディング ボックス判定
                        ( IsParallel( wall.Curve, segment.Curve ) ) ) // curverに関する判定（ 方向ズレ判定 ）を追加
                    {
                        // CurveSegmentsInside asks for the parts of the curve lying within the
                        // solid, returned as parameter ranges on that curve.
                        SolidCurveIntersectionOptions solidCurveIntersectionOptions = new SolidCurveIntersectionOptions();
                        solidCurveIntersectionOptions.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;

                        SolidCurveIntersection intersection = null;
                        try
                        {
                            // Exceptions from the intersection are swallowed, and the null result
                            // that remains triggers the retry below.
                            intersection = wall.Solid.IntersectWithCurve( segment.Curve, solidCurveIntersectionOptions );
                        }
                        catch 
                        {
                        }

                        // On failure the wall's solid is rebuilt as a plain prism from its
                        // centerline, width and box height, and the intersection is tried once
                        // more; the rebuilt solid stays on the wall for later calls.
                        if( ( null == intersection ) &&
                            ( null != wall.SetSolid() ) ) // solidを置き換えたので条件を変えた
                        {
                            try
                            {
                                intersection = wall.Solid.IntersectWithCurve( segment.Curve, solidCurveIntersectionOptions );
                            }
                            catch
                            {
                            }
                        }

                        // Walks the inside ranges, emitting an unclaimed gap before each one and
                        // then the range itself for the wall, which expects the ranges in rising
                        // parameter order. Example: a curve from 0 to 10 with ranges 2–4 and 6–8
                        // gives unclaimed 0–2, wall 2–4, unclaimed 4–6 and wall 6–8, and the tail
                        // step then adds unclaimed 8–10.
                        if( ( null != intersection ) && ( 0 < intersection.SegmentCount ) )
                        {
                            Curve curve = null;
                            CurveExtents curveExtents = null;
                            for( int i = 0; i < intersection.SegmentCount; i++ )
                            {
                                curveExtents = intersection.GetCurveSegmentExtents( i );

                                if( 0 == i )
                                {
                                    // A leading gap is added only when the first inside range
                                    // starts more than Tolerance after the curve start, so a range
                                    // starting at 0.005 gets no gap piece.
                                    if( Tolerance < System.Math.Abs( segment.Curve.GetEndParameter( 0 ) - curveExtents.StartParameter ) )
                                    {
                                        curve = segment.Curve.Clone();
                                        curve.MakeBound( segment.Curve.GetEndParameter( 0 ), curveExtents.StartParameter );
                                        segments.Add( new Segment( curve, "" ) );
                                    }
                                }
                                else
                                {
                                    // 2つ以上壁と交差しいるところは、編集モードで変えられている可能性が高いので、
                                    // 物理的にあり得る開始位置は、終了位置以降と考えて計算。
                                    // 念のため、開始位置に誤差が出ないようにチェック
                                    Segment preSegment = segments.LastOrDefault();

                                    // preSegment is null only when the first range produced
                                    // nothing, because it began at the curve start and was no
                                    // longer than Tolerance; no gap is then added before this
                                    // range.
                                    if( null != preSegment )
                                    {
                                        double endParameter = preSegment.Curve.GetEndParameter( 1 );
                                        if( Tolerance < System.Math.Abs( endParameter - curveExtents.StartParameter ) )
                                        {
                                            curve = segment.Curve.Clone();
                                            curve.MakeBound( endParameter, curveExtents.StartParameter );
                                            segments.Add( new Segment( curve, "" ) );
                                        }
                                    }
                                }

                                // Inside ranges no longer than Tolerance are dropped, so an
                                // overlap of 0.005 leaves that part unclaimed.
                                if( Tolerance < System.Math.Abs( curveExtents.StartParameter - curveExtents.EndParameter ) )
                                {
                                    curve = segment.Curve.Clone();
                                    curve.MakeBound( curveExtents.StartParameter, curveExtents.EndParameter );
                                    segments.Add( new Segment( curve, wall.Uid ) );
                                }
                            }

                            // ボックス内だが、solidと交差しないで終わった場合
                            if( 0 < segments.Count )
                            {
                                // Adds the tail from the end of the last piece to the curve end
                                // when the two differ by more than Tolerance.
                                if( Tolerance < System.Math.Abs( segments.Last().Curve.GetEndParameter( 1 ) - segment.Curve.GetEndParameter( 1 ) ) )
                                {
                                    curve = segment.Curve.Clone();
                                    curve.MakeBound( segments.Last().Curve.GetEndParameter( 1 ), segment.Curve.GetEndParameter( 1 ) );
                                    segments.Add( new Segment( curve, "" ) );
                                }
                            }
                        }
                    }
                }
            }

            // 交差しなかった場合
            if( 0 == segments.Count )
            {
                // Covers every early exit: wall not bounding, null solid, no box, boxes apart,
                // curves not parallel, failed or empty intersection, or every range too short to
                // keep.
                segments.Add( new Segment( segment.Curve, "" ) );
            }

            return segments;
        }

        /// <summary>
        /// Same pass as AnalysisSegementsWall, but applying one column to the unclaimed pieces.
        /// </summary>
        private List<Segment> AnalysisSegementsColumn( List<Segment> segments, Column column, 
                                                       Check columnCheck )
        {
            List<Segment> newSegments = new List<Segment>();

            for( int i = 0; i < segments.Count; i++ )
            {
                Segment segment = segments[ i ];
                if( "" == segment.Uid )
                {
                    List<Segment> lineSegments = AnalysisOneSegementColumn( segment, column, columnCheck );
                    newSegments.AddRange( lineSegments );
                }
                else
                {
                    newSegments.Add( segment );
                }
            }

            return newSegments;
        }

        /// <summary>
        /// Column counterpart of AnalysisOneSegementWall with the same piece rules, but with no
        /// parallel test and no solid rebuild, so a failed intersection just leaves the curve
        /// whole.
        /// </summary>
        private List<Segment> AnalysisOneSegementColumn( Segment segment, Column column,
                                                         Check columnCheck )
        {
            List<Segment> segments = new List<Segment>();

            // 同じ壁だった場合の判定がなくなっていたので不要
            // 構造柱・建築柱
            if( ( Check.All == columnCheck ) || ( column.IsBounding ) )
            {
                // Only the box overlap decides whether the solid is tried; column shape and
                // direction are not compared.
                BoundingBoxXYZ envelopBox = GetBoundingBox( segment.Curve );
                if( ( null != envelopBox ) && IsCross( envelopBox, column.BoundingBox ) )
                {
                    SolidCurveIntersectionOptions solidCurveIntersectionOptions = new SolidCurveIntersectionOptions();
                    solidCurveIntersectionOptions.ResultType = SolidCurveIntersectionMode.CurveSegmentsInside;

                    SolidCurveIntersection intersection = null;
                    try
                    {
                        intersection = column.Solid.IntersectWithCurve( segment.Curve, solidCurveIntersectionOptions );
                    }
                    catch
                    {
                    }

                    if( ( null != intersection ) && ( 0 < intersection.SegmentCount ) )
                    {
                        Curve curve = null;
                        CurveExtents curveExtents = null;
                        for( int i = 0; i < intersection.SegmentCount; i++ )
                        {
                            curveExtents = intersection.GetCurveSegmentExtents( i );

                            if( 0 == i )
                            {
                                if( Tolerance < System.Math.Abs( segment.Curve.GetEndParameter( 0 ) - curveExtents.StartParameter ) )
                                {
                                    curve = segment.Curve.Clone();
                                    curve.MakeBound( segment.Curve.GetEndParameter( 0 ), curveExtents.StartParameter );
                                    segments.Add( new Segment( curve, "" ) );
                                }
                            }
                            else
                            {
                                // 2つ以上壁と交差しいるところは、編集モードで変えられている可能性が高いので、
                                // 物理的にあり得る開始位置は、終了位置以降と考えて計算。
                                // 念のため、開始位置に誤差が出ないようにチェック
                                Segment preSegment = segments.LastOrDefault();

                                if( null != preSegment )
                                {
                                    double endParameter = preSegment.Curve.GetEndParameter( 1 );
                                    if( Tolerance < System.Math.Abs( endParameter - curveExtents.StartParameter ) )
                                    {
                                        curve = segment.Curve.Clone();
                                        curve.MakeBound( endParameter, curveExtents.StartParameter );
                                        segments.Add( new Segment( curve, "" ) );
                                    }
                                }
                            }

                            if( Tolerance < System.Math.Abs( curveExtents.StartParameter - curveExtents.EndParameter ) )
                            {
                                curve = segment.Curve.Clone();
                                curve.MakeBound( curveExtents.StartParameter, curveExtents.EndParameter );
                                segments.Add( new Segment( curve, column.Uid ) );
                            }
                        }

                        // ボックス内だが、solidと交差しないで終わった場合
                        if( 0 < segments.Count )
                        {
                            if( Tolerance < System.Math.Abs( segments.Last().Curve.GetEndParameter( 1 ) - segment.Curve.GetEndParameter( 1 ) ) )
                            {
                                curve = segment.Curve.Clone();
                                curve.MakeBound( segments.Last().Curve.GetEndParameter( 1 ), segment.Curve.GetEndParameter( 1 ) );
                                segments.Add( new Segment( curve, "" ) );
                            }
                        }
                    }
                }
            }

            // 交差しなかった場合
            if( 0 == segments.Count )
            {
                segments.Add( new Segment( segment.Curve, "" ) );
            }

            return segments;
        }
        #endregion

        #region ----- boundingbox
        /// <summary>
        /// 対象の円弧と直線を囲う四角を作る（相手の四角とは違う形に見える場合あり）
        /// </summary>
        public BoundingBoxXYZ GetBoundingBox( Curve curve )
        {
            // Builds an axis-aligned box around the curve for the quick overlap test against a
            // wall or column box; other curve kinds return null, which makes the callers skip
            // cutting.
            BoundingBoxXYZ boundingBox = new BoundingBoxXYZ();

            if( curve is Line line)
            {
                // A line's box spans its two endpoints axis by axis; from (0,5,0) to (4,1,0) it
                // gives Min (0,1,0) and Max (4,5,0).
                XYZ p1 = line.GetEndPoint( 0 );
                XYZ p2 = line.GetEndPoint( 1 );

                boundingBox.Min = new XYZ( ( p1.X < p2.X ) ? p1.X : p2.X,
                                            ( p1.Y < p2.Y ) ? p1.Y : p2.Y,
                                            ( p1.Z < p2.Z ) ? p1.Z : p2.Z );
                boundingBox.Max = new XYZ( ( p1.X > p2.X ) ? p1.X : p2.X,
                                            ( p1.Y > p2.Y ) ? p1.Y : p2.Y,
                                            ( p1.Z > p2.Z ) ? p1.Z : p2.Z );
            }
                
            else if( curve is Arc arc )
            {
                // An arc gets the cube around its full circle, the center plus or minus the radius
                // on every axis, so the box can be much larger than the arc itself.
                boundingBox.Min = new XYZ( arc.Center.X - arc.Radius,
                                           arc.Center.Y - arc.Radius,
                                           arc.Center.Z - arc.Radius );
                boundingBox.Max = new XYZ( arc.Center.X + arc.Radius,
                                            arc.Center.Y + arc.Radius,
                                            arc.Center.Z + arc.Radius );
            }
            else
            {
                boundingBox = null;
            }

            return boundingBox;
        }

        /// <summary>
        /// 四角同士の交差判定
        /// </summary>
        public static bool IsCross( BoundingBoxXYZ box1, BoundingBoxXYZ box2, double tolerance = Tolerance )
        {
            // Boxes count as crossing unless they are apart by more than the tolerance (Tolerance
            // unless given) on some axis, so boxes that only touch, or miss by 0.005, still go on
            // to the solid test.
            bool isCross = true;

            if( box1.Max.X + tolerance < box2.Min.X )
            {
                isCross = false;
            }
            else if( box1.Max.Y + tolerance < box2.Min.Y )
            {
                isCross = false;
            }
            else if( box1.Max.Z + tolerance < box2.Min.Z )
            {
                isCross = false;
            }
            else if( box2.Max.X + tolerance < box1.Min.X )
            {
                isCross = false;
            }
            else if( box2.Max.Y + tolerance < box1.Min.Y )
            {
                isCross = false;
            }
            else if( box2.Max.Z + tolerance < box1.Min.Z )
            {
                isCross = false;
            }

            return isCross;
        }
        #endregion

        #region ----- parallel
        /// <summary>
        /// カーブ要素の判定
        /// </summary>
        /// <returns>ずれていなければ「true」</returns>
        public bool IsParallel(Curve curve1, Curve curve2)
        {
            // Returns false for a line against an arc and for an arc against a line.
            bool isParallel = false;

            // 作業対象がPolylineの時もある。
            // 線同士は平行判定
            if( curve1 is Line line )
            {
                if( curve2 is Line line2 )
                {
                    // With unit directions, the cross product's length is the sine of the angle
                    // between them, so lines within about 0.57 degrees pass, whichever way each
                    // one runs.
                    if( line.Direction.CrossProduct( line2.Direction ).GetLength() < Tolerance )
                    {
                        isParallel = true;
                    }
                }
            }
            // 円弧同士は円の中心座標に誤差があるか判定
            else if( curve1 is Arc arc )
            {
                if( curve2 is Arc arc2 )
                {
                    // Centers are compared in plan only, ignoring Z, so arcs at different heights
                    // around the same center pass.
                    XYZ center1 = new XYZ( arc.Center.X, arc.Center.Y, 0 );
                    XYZ center2 = new XYZ( arc2.Center.X, arc2.Center.Y, 0 );
                    if( center1.DistanceTo( center2 ) < Tolerance )
                    {
                        isParallel = true;
                    }
                }
            }
            else
            {
                // When the first curve is neither a line nor an arc, the check passes whatever the
                // second curve is.
                isParallel = true;
            }

            return isParallel;
        }
        #endregion

        #region ----- segment
        /// <summary>
        /// Joins neighbours in order: an unclaimed piece joins the run beside it, and the run takes
        /// the one non-empty Uid it contains; only two adjacent pieces with different non-empty
        /// Uids stay apart. Example: wall A 0–4, unclaimed 4–6 and wall B 6–10 give A 0–6 and B
        /// 6–10.
        /// </summary>
        public List<Segment> UnitySegment( List<Segment> segments )
        {
            List<Segment> newSegments = new List<Segment>();
            // Throws on an empty list; the callers always pass at least one piece.
            Segment segment = segments[ 0 ];
            
            for ( int i = 1; i < segments.Count; i++ )
            {
                if( ( "" == segment.Uid ) ||
                    ( "" == segments[ i ].Uid ) ||
                    ( segment.Uid == segments[ i ].Uid ) )
                {
                    // The current curve is extended to the next piece's end in place, not copied,
                    // so any Segment holding the same Curve object sees the new bounds. This works
                    // because every piece is cut from the same source curve and shares its
                    // parameters.
                    segment.Curve.MakeBound( segment.Curve.GetEndParameter( 0 ), segments[ i ].Curve.GetEndParameter( 1 ) );

                    if( "" != segments[ i ].Uid )
                    {
                        // A fresh Segment is needed because Uid has a private setter; it keeps the
                        // same curve, which is already extended.
                        segment = new Segment( segment.Curve, segments[ i ].Uid );
                    }
                }
                else
                {
                    // With different owners on the two sides, the finished run is stored and the
                    // next piece starts a new run.
                    newSegments.Add( segment );
                    segment = segments[ i ];
                }
            }

            newSegments.Add( segment );

            return newSegments;
        }
        #endregion

        #region ----- soild
        /// <summary>
        /// Extrudes one loop made of the given curves along direction, for a distance equal to the
        /// direction's length; the curves must join end to start in the order given.
        /// </summary>
        public static Solid CreateSolid( List<Curve> curves, XYZ direction )
        {
            Solid solid = null;
            CurveLoop curveLoop = new CurveLoop();

            try
            {
                foreach( Curve curve in curves )
                {
                    curveLoop.Append( curve );
                }

                solid = GeometryCreationUtilities.CreateExtrusionGeometry( new List<CurveLoop>() { curveLoop },
                                                                           direction.Normalize(),
                                                                           direction.GetLength() );
            }
            catch
            {
            }

            // Any failure, such as curves that do not join into a closed loop, leaves a null
            // result instead of an exception.
            return solid;
        }
        #endregion
        #endregion
    }

    //-----------------------------------------------------------------------------
    //	Class AnalysisObjectBase
    //-----------------------------------------------------------------------------
    public class AnalysisObjectBase
    {
        #region ----- Enum

        #endregion

        #region ----- Constant

        #endregion

        #region ----- Member variables
        Element _Element;
        ElementId _LinkInstanceId;

        /// <summary>
        /// Uid and Id read the wrapped element on each access; Uid is the key used in
        /// Analysis.Walls and Analysis.Columns and the owner string stored in Segment.Uid.
        /// </summary>
        public string Uid
        {
            get
            {
                return _Element.UniqueId;
            }
        }

        public ElementId Id
        {
            get
            {
                return _Element.Id;
            }
        }
        #endregion

        #region ----- Initialize
        public AnalysisObjectBase( Element element )
        {
            _Element = element;
        }
        #endregion

        #region ----- Public method

        #endregion

        #region ----- Privaye method

        #endregion

    }

    //-----------------------------------------------------------------------------
    //	Class Column
    //-----------------------------------------------------------------------------
    public class Column : AnalysisObjectBase
    {
        #region ----- Enum
        #endregion

        #region ----- Constant
        #endregion

        #region ----- Member variables
        // ソリッド
        public Solid Solid { get; private set; }
        // 四角
        public BoundingBoxXYZ BoundingBox { get; private set; }
        // 切断線
        public bool IsBounding { get; private set; }
        #endregion

        #region ----- Initialize
        /// <summary>
        /// Takes the column's coarse geometry, keeps a solid of positive volume moved by the
        /// transform, and reads the room-bounding flag and a moved box only when a solid was found.
        /// </summary>
        public Column( FamilyInstance column, Transform transform ) : base( column )
        {
            Autodesk.Revit.DB.Options geoOptions = new Autodesk.Revit.DB.Options()
                                                   {
                                                        ComputeReferences = false,
                                                        DetailLevel = ViewDetailLevel.Coarse,
                                                        IncludeNonVisibleObjects = false,
                                                   };

            // Lod600以降の柱は、ソリッドが移動されている場合がある
            GeometryElement geometryobjects = column.get_Geometry( geoOptions );
            // When several solids have positive volume, the last one replaces the earlier ones.
            foreach( GeometryObject geometryObject in geometryobjects )
            {
                if( geometryObject is Solid )
                {
                    Solid solid = geometryObject as Solid;
                    if( 0 < solid.Volume )
                    {
                        if( null != transform )
                        {
                            this.Solid = SolidUtils.CreateTransformed( solid, transform );
                        }
                        else
                        {
                            this.Solid = SolidUtils.Clone( solid );
                        }

                        // Lod600以降の柱は、Solidの作りが荒い場合があるため目視できないサイズに変更してチェック
                        XYZ point = Solid.ComputeCentroid();

                        Transform clone = Transform.Identity;
                        clone = clone.ScaleBasis( 10 );
                        clone = Transform.CreateTranslation( point ) * clone * Transform.CreateTranslation( point * -1 );

                        Solid tempSolid = SolidUtils.CreateTransformed( Solid, clone );
                        XYZ point2 = tempSolid.ComputeCentroid();
                    }
                }
            }

            if( null != Solid )
            {
                // Room bounding is true only when the parameter reads exactly 1.
                this.IsBounding = ( 1 == column.get_Parameter( BuiltInParameter.WALL_ATTR_ROOM_BOUNDING ).AsInteger() );

                // get_BoundingBox(null) gives the model box, whose corners are moved like the
                // solid; for a pure translation such as the one from GetTransform, Min stays below
                // Max.
                BoundingBoxXYZ box = column.get_BoundingBox( null );
                this.BoundingBox = new BoundingBoxXYZ();
                this.BoundingBox.Min = transform.OfPoint( box.Min );
                this.BoundingBox.Max = transform.OfPoint( box.Max );
            }
        }
        #endregion

        #region ----- Public method
        #endregion

        #region ----- Privaye method
        #endregion
    }

    //-----------------------------------------------------------------------------
    //	Class Segment
    //-----------------------------------------------------------------------------
    public class Segment
    {
        #region ----- Enum

        #endregion

        #region ----- Constant

        #endregion

        #region ----- Member variables
        public Curve Curve { get; private set; }

        /// <summary>
        /// An empty Uid marks a piece no wall or column has claimed, and only such pieces are cut
        /// further in Analysis.
        /// </summary>
        public string Uid { get; private set; } = "";
        #endregion

        #region ----- Initialize
        /// <summary>
        /// 壁・柱・ルームバウンダリ境界線
        /// </summary>
        public Segment( BoundarySegment boundarySegment, Document document )
        {
            // A boundary whose element id resolves to nothing gets an empty Uid; the curve is used
            // exactly as the boundary segment returns it, without any transform.
            Element element = document.GetElement( boundarySegment.ElementId );
            if( null != element )
            {
                this.Uid = element.UniqueId;
            }
            else
            {
                this.Uid = "";
            }

            this.Curve = boundarySegment.GetCurve();
        }

        /// <summary>
        /// 面積表境界線
        /// </summary>
        public Segment( Curve curve, string uid )
        {
            this.Curve = curve;
            this.Uid = uid;
        }
        #endregion

        #region ----- Public method

        #endregion

        #region ----- Privaye method

        #endregion
    }

    //-----------------------------------------------------------------------------
    //	Class Wall
    //-----------------------------------------------------------------------------
    public class Wall : AnalysisObjectBase
    {
        #region ----- Enum
        #endregion

        #region ----- Constant
        #endregion

        #region ----- Member variables
        // ソリッド
        public Solid Solid { get; private set; }
        // 四角
        public BoundingBoxXYZ BoundingBox { get; private set; }
        // 切断線
        public bool IsBounding { get; private set; }
        // 中心線
        public Curve Curve { get; private set; }
        // 壁の厚さ
        public double Width {  get; private set; }
        #endregion

        #region ----- Initialize
        /// <summary>
        /// Wraps a wall that has a location curve; a wall located any other way keeps every
        /// property unset, including a null Solid, so GetWallsColumns drops it.
        /// </summary>
        public Wall( Autodesk.Revit.DB.Wall wall, Transform transform ): base( wall )
        {
            LocationCurve curve = wall.Location as LocationCurve;

            if( null != curve )
            {
                Autodesk.Revit.DB.Options geoOptions = new Autodesk.Revit.DB.Options()
                {
                    ComputeReferences = false,
                    DetailLevel = ViewDetailLevel.Coarse,
                    IncludeNonVisibleObjects = false,
                };

                GeometryElement geometryobjects = wall.get_Geometry( geoOptions );
                foreach( GeometryObject geometryObject in geometryobjects )
                {
                    if( geometryObject is Solid )
                    {
                        Solid solid = geometryObject as Solid;
                        if( 0 < solid.Volume )
                        {
                            // When several solids have positive volume, the last one replaces the
                            // earlier ones.
                            this.Solid = SolidUtils.CreateTransformed( solid, transform );
                        }
                    }
                }

                // The room-bounding flag, box and width are read only when a solid exists;
                // otherwise IsBounding stays false and Width stays 0.
                if( null != Solid )
                {
                    this.IsBounding = ( 1 == wall.get_Parameter( BuiltInParameter.WALL_ATTR_ROOM_BOUNDING ).AsInteger() );

                    BoundingBoxXYZ box = wall.get_BoundingBox( null );
                    this.BoundingBox = new BoundingBoxXYZ();
                    this.BoundingBox.Min = transform.OfPoint( box.Min );
                    this.BoundingBox.Max = transform.OfPoint( box.Max );

                    this.Width = wall.Width;
                }

                // The centerline is moved even when there is no solid, and both SetSolid and
                // IsParallel rely on it.
                this.Curve = curve.Curve.CreateTransformed( transform );
            }
        }
        #endregion

        #region ----- Public method
        /// <summary>
        /// Replaces the wall solid with a straight-sided prism built from the centerline: two
        /// offsets half the width to either side, joined at their ends and extruded upward by the
        /// height of the wall box. The new solid, or null when building fails, stays in this.Solid.
        /// Example: width 0.5 and a box from Z 10 to 20 give sides 0.25 off the centerline and a
        /// 10-high extrusion starting at the centerline's height.
        /// </summary>
        public Solid SetSolid()
        {
            Curve curve1 = this.Curve.CreateOffset( this.Width * 0.5, XYZ.BasisZ );
            // The second side is reversed so the loop runs along the first side, across one end,
            // back along the second side and across the other end.
            Curve curve2 = this.Curve.CreateOffset( this.Width * -0.5, XYZ.BasisZ ).CreateReversed(); ;

            // The closing lines join the end of side one to the start of the reversed side two,
            // and the end of side two to the start of side one.
            Curve curve3 = Line.CreateBound( curve1.GetEndPoint( 1 ), curve2.GetEndPoint( 0 ) );
            Curve curve4 = Line.CreateBound( curve2.GetEndPoint( 1 ), curve1.GetEndPoint( 0 ) );

            // The extrusion goes straight up, and its length is the height of the wall's bounding
            // box.
            Solid newSolid = Analysis.CreateSolid( new List<Curve>() { curve1, curve3, curve2, curve4 },
                                                   XYZ.BasisZ * ( this.BoundingBox.Max.Z - this.BoundingBox.Min.Z ) );

            this.Solid = newSolid;
            return newSolid;
        }
        #endregion

        #region ----- Privaye method
        #endregion
    }
}
