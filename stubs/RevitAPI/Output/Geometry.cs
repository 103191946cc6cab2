// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): curves, faces, edges, solids,
// geometry elements, bounding boxes and transforms, as the SyraNex export (003 Features/Output)
// reads them. Lines and arcs do their own arithmetic; faces and solids hold what a test gives them.
// It is not a CAD kernel: solid booleans and solid/curve intersections are refused with
// InvalidOperationException, which the callers catch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class GeometryObject
    {
        public ElementId GraphicsStyleId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class Transform
    {
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;
        public static Transform Identity => new Transform();
        public static Transform CreateTranslation(XYZ vector) { return new Transform { Origin = vector }; }
        public bool IsIdentity => Origin.IsZeroLength() && BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);
        public XYZ OfVector(XYZ v) { return BasisX * v.X + BasisY * v.Y + BasisZ * v.Z; }
        public XYZ OfPoint(XYZ p) { return Origin + OfVector(p); }
        public Transform Multiply(Transform right)
        {
            return new Transform { Origin = OfPoint(right.Origin), BasisX = OfVector(right.BasisX), BasisY = OfVector(right.BasisY), BasisZ = OfVector(right.BasisZ) };
        }
        public Transform Inverse
        {
            get
            {
                // Rigid transforms only: the inverse rotation is the transpose.
                XYZ bx = new XYZ(BasisX.X, BasisY.X, BasisZ.X), by = new XYZ(BasisX.Y, BasisY.Y, BasisZ.Y), bz = new XYZ(BasisX.Z, BasisY.Z, BasisZ.Z);
                var t = new Transform { BasisX = bx, BasisY = by, BasisZ = bz };
                t.Origin = -t.OfVector(Origin);
                return t;
            }
        }
    }

    public partial class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
    }

    public partial class IntersectionResult
    {
        public XYZ XYZPoint { get; set; }
        public double Parameter { get; set; }
        public double Distance { get; set; }
    }

    public abstract partial class Curve : GeometryObject
    {
        public bool IsBound { get; protected set; } = true;
        public abstract XYZ GetEndPoint(int index);
        public abstract double GetEndParameter(int index);
        public abstract XYZ Evaluate(double parameter, bool normalized);
        public abstract Curve CreateTransformed(Transform transform);
        public abstract double Length { get; }
        public virtual double ApproximateLength => Length;
        public Curve Clone() { return CreateTransformed(Transform.Identity); }
        public void MakeBound(double start, double end) { SetBounds(start, end); IsBound = true; }
        protected abstract void SetBounds(double start, double end);
        public abstract Curve CreateReversed();
        public virtual IList<XYZ> Tessellate() { return new List<XYZ> { GetEndPoint(0), GetEndPoint(1) }; }
        public IntersectionResult Project(XYZ point)
        {
            // Nearest of a fine sampling along the curve.
            IntersectionResult best = null;
            for (int i = 0; i <= 200; i++)
            {
                double t = i / 200.0;
                var p = Evaluate(t, true);
                var d = p.DistanceTo(point);
                if (best == null || d < best.Distance)
                {
                    best = new IntersectionResult { XYZPoint = p, Distance = d, Parameter = GetEndParameter(0) + t * (GetEndParameter(1) - GetEndParameter(0)) };
                }
            }
            return best;
        }
        public double Distance(XYZ point) { return Project(point).Distance; }
    }

    public partial class Line : Curve
    {
        private XYZ origin;
        private XYZ direction;
        private double start;
        private double end;
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            var length = endpoint1.DistanceTo(endpoint2);
            return new Line { origin = endpoint1, direction = (endpoint2 - endpoint1).Normalize(), start = 0, end = length };
        }
        public static Line CreateUnbound(XYZ origin, XYZ direction)
        {
            return new Line { origin = origin, direction = direction.Normalize(), start = 0, end = 0, IsBound = false };
        }
        public XYZ Origin => origin;
        public XYZ Direction => direction;
        public override XYZ GetEndPoint(int index) { return origin + direction * (index == 0 ? start : end); }
        public override double GetEndParameter(int index) { return index == 0 ? start : end; }
        public override XYZ Evaluate(double parameter, bool normalized) { return origin + direction * (normalized ? start + parameter * (end - start) : parameter); }
        public override double Length => Math.Abs(end - start);
        protected override void SetBounds(double s, double e) { start = s; end = e; }
        public override Curve CreateTransformed(Transform transform)
        {
            return new Line { origin = transform.OfPoint(origin), direction = transform.OfVector(direction), start = start, end = end, IsBound = IsBound };
        }
        public override Curve CreateReversed() { return CreateBound(GetEndPoint(1), GetEndPoint(0)); }
    }

    /// <summary>Circular arc: center, radius, X/Y directions of its plane and the angle range.</summary>
    public partial class Arc : Curve
    {
        private double start;
        private double end;
        public XYZ Center { get; private set; }
        public double Radius { get; private set; }
        public XYZ XDirection { get; private set; }
        public XYZ YDirection { get; private set; }
        public XYZ Normal => XDirection.CrossProduct(YDirection);
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis)
        {
            return new Arc { Center = center, Radius = radius, start = startAngle, end = endAngle, XDirection = xAxis.Normalize(), YDirection = yAxis.Normalize() };
        }
        public override XYZ GetEndPoint(int index) { return Evaluate(index == 0 ? start : end, false); }
        public override double GetEndParameter(int index) { return index == 0 ? start : end; }
        public override XYZ Evaluate(double parameter, bool normalized)
        {
            double a = normalized ? start + parameter * (end - start) : parameter;
            return Center + XDirection * (Radius * Math.Cos(a)) + YDirection * (Radius * Math.Sin(a));
        }
        public override double Length => Math.Abs(end - start) * Radius;
        protected override void SetBounds(double s, double e) { start = s; end = e; }
        public override Curve CreateTransformed(Transform transform)
        {
            return new Arc { Center = transform.OfPoint(Center), Radius = Radius, start = start, end = end, XDirection = transform.OfVector(XDirection), YDirection = transform.OfVector(YDirection), IsBound = IsBound };
        }
        public override Curve CreateReversed()
        {
            return new Arc { Center = Center, Radius = Radius, start = -end, end = -start, XDirection = XDirection, YDirection = -YDirection };
        }
        public override IList<XYZ> Tessellate()
        {
            var points = new List<XYZ>();
            for (int i = 0; i <= 16; i++) points.Add(Evaluate(i / 16.0, true));
            return points;
        }
    }

    public partial class Ellipse : Curve
    {
        private double start;
        private double end;
        public XYZ Center { get; private set; }
        public double RadiusX { get; private set; }
        public double RadiusY { get; private set; }
        public XYZ XDirection { get; private set; }
        public XYZ YDirection { get; private set; }
        public static Ellipse CreateCurve(XYZ center, double xRadius, double yRadius, XYZ xAxis, XYZ yAxis, double startParameter, double endParameter)
        {
            return new Ellipse { Center = center, RadiusX = xRadius, RadiusY = yRadius, XDirection = xAxis.Normalize(), YDirection = yAxis.Normalize(), start = startParameter, end = endParameter };
        }
        public override XYZ GetEndPoint(int index) { return Evaluate(index == 0 ? start : end, false); }
        public override double GetEndParameter(int index) { return index == 0 ? start : end; }
        public override XYZ Evaluate(double parameter, bool normalized)
        {
            double a = normalized ? start + parameter * (end - start) : parameter;
            return Center + XDirection * (RadiusX * Math.Cos(a)) + YDirection * (RadiusY * Math.Sin(a));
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
        protected override void SetBounds(double s, double e) { start = s; end = e; }
        public override Curve CreateTransformed(Transform transform)
        {
            return new Ellipse { Center = transform.OfPoint(Center), RadiusX = RadiusX, RadiusY = RadiusY, XDirection = transform.OfVector(XDirection), YDirection = transform.OfVector(YDirection), start = start, end = end, IsBound = IsBound };
        }
        public override Curve CreateReversed()
        {
            return new Ellipse { Center = Center, RadiusX = RadiusX, RadiusY = RadiusY, XDirection = XDirection, YDirection = -YDirection, start = -end, end = -start };
        }
        public override IList<XYZ> Tessellate()
        {
            var points = new List<XYZ>();
            for (int i = 0; i <= 32; i++) points.Add(Evaluate(i / 32.0, true));
            return points;
        }
    }

    public partial class CurveArray : IEnumerable
    {
        public List<Curve> Items { get; } = new();
        public int Size => Items.Count;
        public void Append(Curve curve) { Items.Add(curve); }
        public Curve get_Item(int index) { return Items[index]; }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    public partial class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new();
        public static CurveLoop Create(IList<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (var c in curves) loop.Append(c);
            return loop;
        }
        public void Append(Curve curve) { curves.Add(curve); }
        public bool IsOpen() { return curves.Count == 0 || !curves[0].GetEndPoint(0).IsAlmostEqualTo(curves[curves.Count - 1].GetEndPoint(1), 1e-6); }
        public double GetExactLength() { return curves.Sum(x => x.Length); }
        public IEnumerator<Curve> GetEnumerator() { return curves.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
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

    public partial class Mesh : GeometryObject
    {
        public List<XYZ> Vertices { get; } = new();
    }

    /// <summary>
    /// A face holds its edge loops, area, normal and the mesh a test gives it; Triangulate returns that mesh.
    /// </summary>
    public partial class Face : GeometryObject
    {
        public EdgeArrayArray EdgeLoops { get; } = new EdgeArrayArray();
        public double Area { get; set; }
        public XYZ FaceNormal { get; set; } = XYZ.BasisZ;
        public XYZ Origin { get; set; } = XYZ.Zero;
        public ElementId MaterialElementId { get; set; } = ElementId.InvalidElementId;
        public Mesh Mesh { get; set; } = new Mesh();
        public Mesh Triangulate() { return Mesh; }
        public Mesh Triangulate(double levelOfDetail) { return Mesh; }
        public XYZ ComputeNormal(UV point) { return FaceNormal; }
        public IList<CurveLoop> GetEdgesAsCurveLoops()
        {
            return EdgeLoops.Items.Select(l => CurveLoop.Create(l.Items.Select(e => e.Curve).ToList())).ToList();
        }
    }

    public partial class PlanarFace : Face
    {
        public XYZ XVector { get; set; } = XYZ.BasisX;
        public XYZ YVector { get; set; } = XYZ.BasisY;
    }

    public partial class UV
    {
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
    }

    public partial class FaceArray : IEnumerable
    {
        public List<Face> Items { get; } = new();
        public int Size => Items.Count;
        public void Append(Face face) { Items.Add(face); }
        public Face get_Item(int index) { return Items[index]; }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    /// <summary>
    /// A solid holds its faces and edges, volume and surface area; an extrusion also keeps its profile.
    /// </summary>
    public partial class Solid : GeometryObject, IDisposable
    {
        public FaceArray Faces { get; } = new FaceArray();
        public EdgeArray Edges { get; } = new EdgeArray();
        public double Volume { get; set; }
        public double SurfaceArea { get; set; }
        public IList<CurveLoop> Profile { get; set; } = new List<CurveLoop>();
        public XYZ ExtrusionDirection { get; set; }
        public double ExtrusionDistance { get; set; }
        public BoundingBoxXYZ BoundingBox { get; set; } = new BoundingBoxXYZ();
        public BoundingBoxXYZ GetBoundingBox() { return BoundingBox; }
        public XYZ ComputeCentroid() { return (BoundingBox.Min + BoundingBox.Max) / 2; }
        public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException();
        }
        public void Dispose() { }
    }

    public enum SolidCurveIntersectionMode { CurveSegmentsInside, CurveSegmentsOutside }
    public partial class SolidCurveIntersectionOptions
    {
        public SolidCurveIntersectionMode ResultType { get; set; }
    }
    public partial class SolidCurveIntersection
    {
        public List<Curve> Segments { get; } = new();
        public int SegmentCount => Segments.Count;
        public Curve GetCurveSegment(int index) { return Segments[index]; }
    }

    public static partial class SolidUtils
    {
        public static Solid Clone(Solid solid)
        {
            var clone = new Solid { Volume = solid.Volume, SurfaceArea = solid.SurfaceArea, Profile = solid.Profile, ExtrusionDirection = solid.ExtrusionDirection, ExtrusionDistance = solid.ExtrusionDistance, BoundingBox = solid.BoundingBox };
            clone.Faces.Items.AddRange(solid.Faces.Items);
            clone.Edges.Items.AddRange(solid.Edges.Items);
            return clone;
        }
    }

    public enum BooleanOperationsType { Union, Difference, Intersect }
    public static partial class BooleanOperationsUtils
    {
        public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType type)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException();
        }
        public static void ExecuteBooleanOperationModifyingOriginalSolid(Solid original, Solid tool, BooleanOperationsType type)
        {
            throw new Autodesk.Revit.Exceptions.InvalidOperationException();
        }
    }

    public static partial class GeometryCreationUtilities
    {
        /// <summary>Keeps the profile, direction and distance; the volume is profile area (by the shoelace rule on its points) times distance.</summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            var points = profileLoops.SelectMany(l => l.Select(c => c.GetEndPoint(0))).ToList();
            if (points.Count == 0) throw new Autodesk.Revit.Exceptions.ArgumentException();
            double area = 0;
            foreach (var loop in profileLoops)
            {
                var p = loop.Select(c => c.GetEndPoint(0)).ToList();
                double a = 0;
                for (int i = 0; i < p.Count; i++) a += p[i].X * p[(i + 1) % p.Count].Y - p[(i + 1) % p.Count].X * p[i].Y;
                area += Math.Abs(a) / 2;
            }
            var top = points.Select(x => x + extrusionDir * extrusionDist).ToList();
            var all = points.Concat(top).ToList();
            return new Solid
            {
                Profile = profileLoops, ExtrusionDirection = extrusionDir, ExtrusionDistance = extrusionDist, Volume = area * extrusionDist,
                BoundingBox = new BoundingBoxXYZ { Min = new XYZ(all.Min(x => x.X), all.Min(x => x.Y), all.Min(x => x.Z)), Max = new XYZ(all.Max(x => x.X), all.Max(x => x.Y), all.Max(x => x.Z)) },
            };
        }
    }

    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }
    public partial class Options
    {
        public ViewDetailLevel DetailLevel { get; set; }
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
    }

    public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        public List<GeometryObject> Objects { get; } = new();
        public GeometryElement GetTransformed(Transform transform) { return this; }
        public IEnumerator<GeometryObject> GetEnumerator() { return Objects.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public partial class GeometryInstance : GeometryObject
    {
        public GeometryElement SymbolGeometry { get; set; } = new GeometryElement();
        public Transform Transform { get; set; } = Transform.Identity;
        public GeometryElement GetInstanceGeometry() { return SymbolGeometry; }
        public GeometryElement GetSymbolGeometry() { return SymbolGeometry; }
    }

    public partial class Element
    {
        /// <summary>Geometry a test gives the element; the same for every Options.</summary>
        public GeometryElement Geometry { get; set; }
        public GeometryElement get_Geometry(Options options) { return Geometry; }
        /// <summary>The model bounding box (the view argument is not looked at).</summary>
        public BoundingBoxXYZ BoundingBox { get; set; }
        public BoundingBoxXYZ get_BoundingBox(View view) { return BoundingBox; }
    }

    public partial class View : Element { }

    public partial class CurveElement : Element
    {
        public Curve GeometryCurve { get; set; }
    }
    public partial class ModelCurve : CurveElement { }
    public partial class ModelCurveArray : IEnumerable
    {
        public List<ModelCurve> Items { get; } = new();
        public int Size => Items.Count;
        public void Append(ModelCurve curve) { Items.Add(curve); }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    public partial class Plane
    {
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ Normal { get; set; } = XYZ.BasisZ;
        public XYZ XVec { get; set; } = XYZ.BasisX;
        public XYZ YVec { get; set; } = XYZ.BasisY;
    }
}
