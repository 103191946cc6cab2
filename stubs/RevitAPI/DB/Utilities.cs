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
        public static string GetLabelFor(BuiltInParameter builtInParameter) => builtInParameter.ToString();

        public static string GetLabelFor(BuiltInCategory builtInCategory)
        {
            var name = builtInCategory.ToString();
            return name.StartsWith("OST_") ? name.Substring(4) : name;
        }

        public static string GetLabelForSpec(ForgeTypeId specTypeId) => LastPart(specTypeId);
        public static string GetLabelForGroup(ForgeTypeId groupTypeId) => LastPart(groupTypeId);
        public static string GetLabelForUnit(ForgeTypeId unitTypeId) => LastPart(unitTypeId);
        public static string GetLabelForBuiltInParameter(ForgeTypeId parameterTypeId) => LastPart(parameterTypeId);

        private static string LastPart(ForgeTypeId id)
        {
            var text = id?.TypeId ?? string.Empty;
            var colon = text.LastIndexOf(':');
            if (colon >= 0) text = text.Substring(colon + 1);
            var dash = text.IndexOf('-');
            return dash >= 0 ? text.Substring(0, dash) : text;
        }
    }

    public static partial class ElementTransformUtils
    {
        /// <summary>Moves the element's location point or curve. Needs an open transaction.</summary>
        public static void MoveElement(Document document, ElementId elementId, XYZ translation)
        {
            document.EnsureModifiable();
            var element = document.GetElement(elementId) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("No such element.");
            var old = element.Location;
            element.Location = old switch
            {
                LocationPoint p => new LocationPoint(p.Point + translation, p.Rotation),
                LocationCurve c => new LocationCurve(c.Curve.CreateTransformed(Transform.CreateTranslation(translation))),
                _ => throw new Autodesk.Revit.Exceptions.InvalidOperationException("The element has no location to move."),
            };
            document.Record(() => element.Location = old);
        }

        /// <summary>Rotates the element's location point about the (vertical) axis. Needs an open transaction.</summary>
        public static void RotateElement(Document document, ElementId elementId, Line axis, double angle)
        {
            document.EnsureModifiable();
            var element = document.GetElement(elementId) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("No such element.");
            var old = element.Location;
            var t = Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin);
            element.Location = old switch
            {
                LocationPoint p => new LocationPoint(t.OfPoint(p.Point), p.Rotation + angle),
                LocationCurve c => new LocationCurve(c.Curve.CreateTransformed(t)),
                _ => throw new Autodesk.Revit.Exceptions.InvalidOperationException("The element has no location to rotate."),
            };
            document.Record(() => element.Location = old);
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
                var pts = loop.SelectMany(s => { var t = s.GetCurve().Tessellate(); return t.Take(t.Count - 1); }).ToList();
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

namespace Autodesk.Revit.DB.Architecture
{
    public partial class Room
    {
        public bool IsPointInRoom(XYZ point) => Contains(point, UnboundedHeight);
    }
}
