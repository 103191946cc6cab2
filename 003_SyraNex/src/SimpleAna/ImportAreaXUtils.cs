using System;
using Autodesk.Revit.DB;

namespace SimpleAna
{
    /// <summary>
    /// エリア辺と壁の曲線を比べるための幾何ユーティリティ（AreaWallUitls から使われる）
    /// </summary>
    public static class ImportAreaXUtils
    {
        /// <summary>
        /// 曲線を始点の高さだけ下げて Z = 0 の平面に置く（水平な曲線を前提とする）
        /// </summary>
        public static Curve CurveToZeroPlane(Curve curve)
        {
            // Shifts by minus the start point's Z. An end at another height keeps the difference,
            // e.g. start Z 3 and end Z 5 become 0 and 2.
            return curve.CreateTransformed(Transform.CreateTranslation(XYZ.BasisZ * (curve.GetEndPoint(0).Z * -1)));
        }

        /// <summary>
        /// 曲線の種類（直線・円弧・その他）
        /// </summary>
        public static CurveType GetCurveType(Curve curve)
        {
            if (curve is Line) return CurveType.Line;
            if (curve is Arc) return CurveType.Arc;
            return CurveType.Others;
        }

        /// <summary>
        /// 直線の XY 平面上の向き（ラジアン、向きを問わず 0 以上 π 未満）
        /// </summary>
        public static double GetCurveAngle(Curve curve)
        {
            var d = curve.GetEndPoint(1) - curve.GetEndPoint(0);
            var angle = Math.Atan2(d.Y, d.X);
            // Folds the direction so that opposite lines get one angle, e.g. -π/2 becomes π/2 and
            // a line pointing to -X (π) becomes 0.
            if (angle < 0) angle += Math.PI;
            return angle >= Math.PI ? angle - Math.PI : angle;
        }

        /// <summary>
        /// 点が曲線から許容値以内にあるか
        /// </summary>
        public static bool IsPointOnCurve(Curve curve, XYZ point, double tolerance)
        {
            var result = curve.Project(point);
            // A null projection counts as not on the curve.
            return result != null && result.XYZPoint.DistanceTo(point) <= tolerance;
        }

        /// <summary>
        /// 2点が許容値以内で一致するか
        /// </summary>
        public static bool IsSamePoint(XYZ point1, XYZ point2, double tolerance)
        {
            return point1.DistanceTo(point2) <= tolerance;
        }

        /// <summary>
        /// 四角同士の交差判定（いずれかの軸で許容値より離れていなければ交差）
        /// </summary>
        public static bool IsCross(BoundingBoxXYZ box1, BoundingBoxXYZ box2, double tolerance)
            => SyraNex.RevitAnalysis.Analysis.IsCross(box1, box2, tolerance);

        /// <summary>
        /// 曲線の中点
        /// </summary>
        public static XYZ GetCurveMidPoint(Curve curve)
        {
            // Normalized parameter 0.5 is halfway along the curve.
            return curve.Evaluate(0.5, true);
        }

        /// <summary>
        /// 曲線の端点（0：始点、1：終点）
        /// </summary>
        public static XYZ GetEndPoint(Curve curve, int index)
        {
            return curve.GetEndPoint(index);
        }

        /// <summary>
        /// 曲線に沿った2点間の長さ（点は曲線に投影して測る）
        /// </summary>
        public static double GetCurvePointsLength(Curve curve, XYZ startPoint, XYZ point)
        {
            // Normalized parameters times Length, e.g. projections at 0.2 and 0.7 on a curve of
            // length 10 give 5. Abs makes the order of the two points irrelevant.
            return Math.Abs(curve.ComputeNormalizedParameter(curve.Project(point).Parameter)
                - curve.ComputeNormalizedParameter(curve.Project(startPoint).Parameter)) * curve.Length;
        }

        /// <summary>
        /// 曲線の point0 から point1 までの部分（点は曲線に投影し、point0 から point1 へ向かう）
        /// </summary>
        public static Curve GetCutCurve(Curve curve, XYZ point0, XYZ point1)
        {
            var start = curve.Project(point0);
            var end = curve.Project(point1);
            if (curve is Arc)
            {
                // The arc is rebuilt through both projections and the point at their mean raw
                // parameter, so it stays on the original circle's side of the chord.
                return Arc.Create(start.XYZPoint, end.XYZPoint, curve.Evaluate((start.Parameter + end.Parameter) / 2, false));
            }
            // Every curve that is not an Arc is cut as a straight line between the projections.
            return Line.CreateBound(start.XYZPoint, end.XYZPoint);
        }
    }
}
