// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Labels, element moves and point-in-space tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>User-visible labels. The stand-in has no localised names: a built-in parameter's label is
    /// its enum name, a category's is its name without "OST_", an id's is its last path part.</summary>
    public static partial class LabelUtils
    {
        public static string GetLabelForSpec(ForgeTypeId specTypeId) => LastPart(specTypeId);

        private static string LastPart(ForgeTypeId id)
        {
            var text = id?.TypeId ?? string.Empty;
            var colon = text.LastIndexOf(':');
            if (colon >= 0) text = text.Substring(colon + 1);
            var dash = text.IndexOf('-');
            return dash >= 0 ? text.Substring(0, dash) : text;
        }
    }

    public partial class SpatialElement
    {
        /// <summary>Inside the outer boundary loop (and outside the inner ones) in plan, and between the level
        /// and the level plus UnboundedHeight (when a height is set).</summary>
        internal bool Contains(XYZ point, double unboundedHeight)
        {
            if (point is null || BoundaryLoops.Count == 0) return false;
            var level = Level;
            if (level is not null && unboundedHeight > 0)
            {
                if (point.Z < level.Elevation - 1e-9 || point.Z > level.Elevation + unboundedHeight + 1e-9) return false;
            }
            bool InLoop(IList<BoundarySegment> loop)
            {
                var pts = CurveLoop.Points(loop.Select(s => s.GetCurve()));
                bool inside = false;
                for (int i = 0, j = pts.Count - 1; i < pts.Count; j = i++)
                {
                    if ((pts[i].Y > point.Y) != (pts[j].Y > point.Y)
                        && point.X < (pts[j].X - pts[i].X) * (point.Y - pts[i].Y) / (pts[j].Y - pts[i].Y) + pts[i].X)
                        inside = !inside;
                }
                return inside;
            }
            return InLoop(BoundaryLoops[0]) && !BoundaryLoops.Skip(1).Any(InLoop);
        }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space
    {
        public bool IsPointInSpace(XYZ point) => Contains(point, UnboundedHeight);
    }
}
