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
    public partial class Ellipse : Curve
    {
        public XYZ Center { get; private set; }
        public double RadiusX { get; private set; }
        public double RadiusY { get; private set; }
        public XYZ XDirection { get; private set; }
        public XYZ YDirection { get; private set; }
        public XYZ Normal => XDirection.CrossProduct(YDirection);
        protected override XYZ PointAt(double a)
        {
            return Center + XDirection * (RadiusX * Math.Cos(a)) + YDirection * (RadiusY * Math.Sin(a));
        }
        protected override Curve Copy()
        {
            return new Ellipse { Center = Center, RadiusX = RadiusX, RadiusY = RadiusY, XDirection = XDirection, YDirection = YDirection, Start = Start, End = End, IsBound = IsBound };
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
        public override Curve CreateTransformed(Transform transform)
        {
            return new Ellipse { Center = transform.OfPoint(Center), RadiusX = RadiusX, RadiusY = RadiusY, XDirection = transform.OfVector(XDirection), YDirection = transform.OfVector(YDirection), Start = Start, End = End, IsBound = IsBound };
        }
        public override Curve CreateReversed()
        {
            return new Ellipse { Center = Center, RadiusX = RadiusX, RadiusY = RadiusY, XDirection = XDirection, YDirection = -YDirection, Start = -End, End = -Start };
        }
        public override Curve CreateOffset(double offsetDist, XYZ referenceVector)
        {
            return new Ellipse { Center = Center, RadiusX = RadiusX + offsetDist, RadiusY = RadiusY + offsetDist, XDirection = XDirection, YDirection = YDirection, Start = Start, End = End };
        }
        public override IList<XYZ> Tessellate()
        {
            var points = new List<XYZ>();
            for (int i = 0; i <= 32; i++) points.Add(Evaluate(i / 32.0, true));
            return points;
        }
    }

    public partial class Edge : GeometryObject
    {
        public Curve Curve { get; set; }
        public Curve AsCurve() { return Curve; }
        public IList<XYZ> Tessellate() { return Curve.Tessellate(); }
    }

    public partial class EdgeArray : IEnumerable
    {
        public List<Edge> Items { get; } = new();
        public int Size => Items.Count;
        public void Append(Edge edge) { Items.Add(edge); }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    public partial class EdgeArrayArray : IEnumerable
    {
        public List<EdgeArray> Items { get; } = new();
        public int Size => Items.Count;
        public void Append(EdgeArray loop) { Items.Add(loop); }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    /// <summary>
    /// A face holds its edge loops, area, normal and the mesh a test gives it; Triangulate returns that mesh.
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

    public partial class FaceArray : IEnumerable
    {
        public List<Face> Items { get; } = new();
        public int Size => Items.Count;
        public void Append(Face face) { Items.Add(face); }
        public Face get_Item(int index) { return Items[index]; }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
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

    public partial class ModelCurveArray : IEnumerable
    {
        public List<ModelCurve> Items { get; } = new();
        public int Size => Items.Count;
        public void Append(ModelCurve curve) { Items.Add(curve); }
        public void Insert(ModelCurve curve, int index) { Items.Insert(index, curve); }
        public ModelCurve this[int index] => Items[index];
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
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
            var points = this.Select(c => c.GetEndPoint(0)).ToList();
            var sum = XYZ.Zero;
            for (int i = 0; i < points.Count; i++) sum = sum + points[i].CrossProduct(points[(i + 1) % points.Count]);
            return sum.DotProduct(normal) > 0;
        }

        private XYZ Normal()
        {
            var points = this.Select(c => c.GetEndPoint(0)).ToList();
            var sum = XYZ.Zero;
            for (int i = 0; i < points.Count; i++) sum = sum + points[i].CrossProduct(points[(i + 1) % points.Count]);
            return sum.IsZeroLength() ? null : sum.Normalize();
        }
    }
}
