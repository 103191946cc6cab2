// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): members of instances, types,
// definitions, links and geometry that the SyraNex export (003 Features/Output) reads. Each member
// returns what a test or the example put in, or does plain vector arithmetic.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        public Transform TotalTransform { get; set; } = Transform.Identity;
        public Transform GetTotalTransform() { return TotalTransform; }
        public Architecture.Room FromRoom { get; set; }
        public Architecture.Room ToRoom { get; set; }
        public Architecture.Room Room { get; set; }
        public Mechanical.Space Space { get; set; }
    }

    public partial class FamilySymbol
    {
        public FamilyThermalProperties ThermalProperties { get; set; }
        public FamilyThermalProperties GetThermalProperties() { return ThermalProperties; }
    }

    public partial class Category
    {
        /// <summary>The category that an element of the document carries with this built-in category.</summary>
        public static Category GetCategory(Document document, BuiltInCategory categoryId)
        {
            return document.Elements.Select(x => x.Category).FirstOrDefault(x => x != null && x.BuiltInCategory == categoryId);
        }
    }

    public partial class InternalDefinition
    {
        public bool Visible { get; set; } = true;
    }

    public partial class ExternalDefinition : Definition
    {
        public Guid GUID { get; set; }
        public bool Visible { get; set; } = true;
    }

    public partial class Element
    {
        /// <summary>Status per phase id as a test sets it; a phase not set gives New.</summary>
        public Dictionary<ElementId, ElementOnPhaseStatus> PhaseStatuses { get; } = new();
        public ElementOnPhaseStatus GetPhaseStatus(ElementId phaseId)
        {
            return PhaseStatuses.TryGetValue(phaseId, out var status) ? status : ElementOnPhaseStatus.New;
        }
    }

    public partial class RevitLinkType : ElementType
    {
        public bool IsNestedLink { get; set; }
        public bool Loaded { get; set; } = true;
        public static bool IsLoaded(Document document, ElementId typeId)
        {
            return document.GetElement(typeId) is RevitLinkType type && type.Loaded;
        }
    }

    public partial class XYZ
    {
        /// <summary>Angle (0 to 2π) from this vector to the other, counter-clockwise seen from the normal.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            XYZ a = this - normal * DotProduct(normal), b = right - normal * right.DotProduct(normal);
            double angle = Math.Atan2(normal.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }
    }

    public partial class Transform
    {
        public double Scale { get; private set; } = 1;
        public static Transform CreateRotation(XYZ axis, double angle)
        {
            XYZ Rotate(XYZ v)
            {
                var k = axis.Normalize();
                return v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            }
            return new Transform { BasisX = Rotate(XYZ.BasisX), BasisY = Rotate(XYZ.BasisY), BasisZ = Rotate(XYZ.BasisZ) };
        }
        public Transform ScaleBasis(double scale)
        {
            return new Transform { Origin = Origin, BasisX = BasisX * scale, BasisY = BasisY * scale, BasisZ = BasisZ * scale, Scale = Scale * scale };
        }
        public static Transform operator *(Transform left, Transform right) { return left.Multiply(right); }
    }

    public partial class CurveExtents
    {
        public double StartParameter { get; set; }
        public double EndParameter { get; set; }
        public double GetEndParameter(int index) { return index == 0 ? StartParameter : EndParameter; }
    }

    public partial class SolidCurveIntersection
    {
        public CurveExtents GetCurveSegmentExtents(int index)
        {
            var c = Segments[index];
            return new CurveExtents { StartParameter = c.GetEndParameter(0), EndParameter = c.GetEndParameter(1) };
        }
    }

    public static partial class SolidUtils
    {
        /// <summary>The transformed copy keeps faces and volume; profile and bounding box are moved.</summary>
        public static Solid CreateTransformed(Solid solid, Transform transform)
        {
            var clone = Clone(solid);
            clone.Profile = solid.Profile.Select(l => CurveLoop.Create(l.Select(c => c.CreateTransformed(transform)).ToList())).ToList();
            clone.BoundingBox = new BoundingBoxXYZ { Min = transform.OfPoint(solid.BoundingBox.Min), Max = transform.OfPoint(solid.BoundingBox.Max) };
            clone.Volume = solid.Volume * Math.Pow(transform.Scale, 3);
            return clone;
        }
    }

    public abstract partial class Curve
    {
        /// <summary>Offsets a line sideways by distance, to the left of its direction seen from the normal.</summary>
        public Curve CreateOffset(double offsetDist, XYZ referenceVector)
        {
            var p0 = GetEndPoint(0);
            var p1 = GetEndPoint(1);
            var side = referenceVector.CrossProduct((p1 - p0).Normalize()) * offsetDist;
            return Line.CreateBound(p0 + side, p1 + side);
        }
    }
}
