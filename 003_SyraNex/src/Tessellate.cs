using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace SyraNex
{
    public class Tessellate
    {
        /// <summary>
        /// 直線の分割
        /// </summary>
        /// <param name="line">直線情報</param>
        /// <returns>分割点のリスト</returns>
        public static List<XYZ> LineTessellate(Line line)
        {
            // A line needs no splitting; its two endpoints are the full list.
            var result = new List<XYZ>()
            {
                line.GetEndPoint(0),
                line.GetEndPoint(1)
            };
            return result;
        }

        /// <summary>
        /// 円弧の分割
        /// </summary>
        /// <param name="arc">円弧情報</param>
        /// <returns>分割点のリスト</returns>
        public static List<XYZ> ArcTessellate(Arc arc)
        {
            double max = 500;
            // TessellateMax is the maximum segment length in millimetres; a missing, unparsable or
            // non-positive value falls back to 500.
            if (!double.TryParse(SystemData.ConfigParam("TessellateMax"), out max) || max <= 0) max = 500;

            // mmをfeetに変換
            max = (max / 1000) * 3.28084;

            var arcDiv = arc.Length / max;
            // Rounds the segment count up, e.g. a 10 ft arc with a 500 mm (about 1.64 ft) maximum
            // gives 6.1, which becomes 7 segments.
            if(System.Math.Floor(arcDiv) != arcDiv) arcDiv ++;
            arcDiv = System.Math.Floor(arcDiv);
            var startParam = arc.GetEndParameter(0);
            var endParam = arc.GetEndParameter(1);
            // Keeps the parameter span positive when the end parameter wraps past 2π.
            if (endParam < startParam) endParam += 2 * System.Math.PI;
            var div = (endParam - startParam) / arcDiv;
            var result = new List<XYZ>();
            var loc = startParam;
            // The end point is normally not added by the loop, because loc stops below endParam.
            while (loc < endParam)
            {
                result.Add(arc.Evaluate(loc, false));
                loc += div;
            }

            // The end point is appended if only the start point was sampled or the last sample lies
            // more than 0.1 ft from it; floating drift can also produce an extra point.
            if (result.Count == 1 || arc.GetEndPoint(1).DistanceTo(result[result.Count - 1]) > 0.1)
                result.Add(arc.Evaluate(loc, false));

            return result;
        }

        /// <summary>
        /// その他(Ellipse、NurbSpline)の分割
        /// </summary>
        /// <param name="curve">曲線情報</param>
        /// <returns>分割点のリスト</returns>
        public static List<XYZ> OtherTessellate(Autodesk.Revit.DB.Curve curve)
        {
            double max = 500;
            if (!double.TryParse(SystemData.ConfigParam("TessellateMax"), out max) || max <= 0) max = 500;

            // mmをfeetに変換
            max = (max / 1000) * 3.28084;

            var startParam = curve.GetEndParameter(0);
            var endParam = curve.GetEndParameter(1);
            // As for arcs, the count uses the curve length; the parameter span is then divided evenly,
            // so for non-arclength parameterisations the real segment length can differ from
            // TessellateMax.
            var arcDiv = curve.Length / max;
            if (System.Math.Floor(arcDiv) != arcDiv) arcDiv++;
            arcDiv = System.Math.Floor(arcDiv);
            var div = (endParam - startParam) / arcDiv;
            var result = new List<XYZ>();
            var loc = startParam;
            while (loc < endParam)
            {
                result.Add(curve.Evaluate(loc, false));
                loc += div;
            }

            if (curve.GetEndPoint(1).DistanceTo(result[result.Count - 1]) > 0.1)
                result.Add(curve.Evaluate(loc, false));

            return result;
        }
    }
}
