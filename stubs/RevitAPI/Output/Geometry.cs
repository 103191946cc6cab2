// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): additions to the core geometry
// (DB/Geometry.cs) that the SyraNex export (003 Features/Output) reads: ellipses, curve arrays, edges,
// faces and meshes, faces of solids, geometry instances, model curve arrays and planes.
// Faces hold what a test gives them. Solid booleans are refused with InvalidOperationException,
// which the callers catch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Ellipse : EllipticalCurve
    {
        private Ellipse(XYZ center, double radiusX, double radiusY, XYZ xAxis, XYZ yAxis, double start, double end)
            : base(center, radiusX, radiusY, xAxis, yAxis, start, end) { }
        public double RadiusX => AxisRadiusX;
        public double RadiusY => AxisRadiusY;
        private protected override EllipticalCurve Make(XYZ center, double radiusX, double radiusY, XYZ xAxis, XYZ yAxis, double start, double end)
        {
            return new Ellipse(center, radiusX, radiusY, xAxis, yAxis, start, end);
        }
        public override double Length
        {
            get
            {
                double l = 0;
                var p = Tessellate();
                for (int i = 1; i < p.Count; i++) l += p[i].DistanceTo(p[i - 1]);
                return l;
            }
        }
    }

    public partial class Edge : GeometryObject
    {
        public Curve Curve { get; set; }
        public Curve AsCurve() { return Curve; }
        public IList<XYZ> Tessellate() { return Curve.Tessellate(); }
    }

    /// <summary>The list behind the API's arrays and sets (stand-in only): items in the order appended.</summary>
    public abstract partial class ItemArray<T> : IEnumerable
    {
        public List<T> Items { get; } = new();
        public int Size => Items.Count;
        public void Append(T item) { Items.Add(item); }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    public partial class EdgeArray : ItemArray<Edge>
    {
    }

    public partial class EdgeArrayArray : ItemArray<EdgeArray>
    {
    }

    /// <summary>
    /// A face holds the edge loops, area and origin a test gives it.
    /// </summary>
    public partial class Face : GeometryObject
    {
        public EdgeArrayArray EdgeLoops { get; } = new EdgeArrayArray();
        public double Area { get; set; }
        public XYZ Origin { get; set; } = XYZ.Zero;
    }

    public partial class PlanarFace : Face
    {
    }

    public partial class FaceArray : ItemArray<Face>
    {
        public Face get_Item(int index) { return Items[index]; }
    }

    /// <summary>Faces and edges a test gives the solid (the core keeps its extrusion profile).</summary>
    public partial class Solid
    {
        /// <summary>Test helper: an empty solid, to be given faces and edges.</summary>
        public Solid() : this(new List<CurveLoop>(), XYZ.BasisZ, 0) { }
        public FaceArray Faces { get; } = new FaceArray();
    }

    public enum BooleanOperationsType { Union, Difference, Intersect }
    public static partial class BooleanOperationsUtils
    {
        public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType type)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The stand-in does not combine solids.");
        }
        public static void ExecuteBooleanOperationModifyingOriginalSolid(Solid original, Solid tool, BooleanOperationsType type)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The stand-in does not combine solids.");
        }
    }

    public partial class GeometryElement
    {
        /// <summary>The objects with their curves moved by the transform (other objects as they are).</summary>
        public GeometryElement GetTransformed(Transform transform)
        {
            return new GeometryElement(this.Select(x => x is Curve c ? c.CreateTransformed(transform) : x));
        }
    }

    public partial class GeometryInstance : GeometryObject
    {
        public GeometryElement SymbolGeometry { get; set; } = new GeometryElement(new GeometryObject[0]);
        public Transform Transform { get; set; } = Transform.Identity;
        public GeometryElement GetInstanceGeometry() { return SymbolGeometry.GetTransformed(Transform); }
    }

    public partial class ModelCurveArray : ItemArray<ModelCurve>
    {
        public void Insert(ModelCurve curve, int index) { Items.Insert(index, curve); }
        public ModelCurve this[int index] => Items[index];
    }

    public partial class Plane
    {
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ Normal { get; set; } = XYZ.BasisZ;
        public XYZ XVec { get; set; } = XYZ.BasisX;
        public XYZ YVec { get; set; } = XYZ.BasisY;
    }

    public partial class CurveLoop
    {
        public Curve this[int index] => this.ElementAt(index);

        /// <summary>A loop of at least three non-collinear points lies in a plane (flatness is not checked).</summary>
        public bool HasPlane() { return Normal() != null; }

        public Plane GetPlane()
        {
            var n = Normal() ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The loop has no plane.");
            var origin = this.First().GetEndPoint(0);
            var x = (this.First().GetEndPoint(1) - origin).Normalize();
            return new Plane { Origin = origin, Normal = n, XVec = x, YVec = n.CrossProduct(x) };
        }

        /// <summary>Counter-clockwise seen from the tip of the normal: the signed area about it is positive.</summary>
        public bool IsCounterclockwise(XYZ normal)
        {
            return AreaVector().DotProduct(normal) > 0;
        }

        private XYZ Normal()
        {
            var sum = AreaVector();
            return sum.IsZeroLength() ? null : sum.Normalize();
        }

        /// <summary>Twice the loop's vector area (sum of the cross products of its start points).</summary>
        private XYZ AreaVector()
        {
            var points = this.Select(c => c.GetEndPoint(0)).ToList();
            var sum = XYZ.Zero;
            for (int i = 0; i < points.Count; i++) sum = sum + points[i].CrossProduct(points[(i + 1) % points.Count]);
            return sum;
        }
    }
}
