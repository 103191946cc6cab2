// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Geometry: XYZ arithmetic, transforms, boxes, lines and arcs with their parameters, curve loops and
// extruded solids that hold the loops they are made from. No solid modelling: intersections of solids
// are not computed (IntersectWithCurve throws, so no SolidCurveIntersection is ever made).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class XYZ
    {
        public XYZ() : this(0, 0, 0) { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public XYZ Add(XYZ source) => new XYZ(X + source.X, Y + source.Y, Z + source.Z);
        public XYZ Subtract(XYZ source) => new XYZ(X - source.X, Y - source.Y, Z - source.Z);
        public XYZ Multiply(double value) => new XYZ(X * value, Y * value, Z * value);
        public XYZ Divide(double value) => new XYZ(X / value, Y / value, Z / value);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;
        public XYZ CrossProduct(XYZ source) => new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public XYZ Normalize() { var l = GetLength(); return l == 0 ? Zero : Divide(l); }
        public double DistanceTo(XYZ source) => Subtract(source).GetLength();
        public bool IsZeroLength() => GetLength() < 1e-9;

        /// <summary>The angle (0..2pi) from this vector to the other, turning about the normal.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            var angle = Math.Atan2(CrossProduct(right).DotProduct(normal.Normalize()), DotProduct(right));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double v) => a.Multiply(v);
        public static XYZ operator *(double v, XYZ a) => a.Multiply(v);
        public static XYZ operator /(XYZ a, double v) => a.Divide(v);

        public override string ToString() => $"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})";
    }

    /// <summary>An affine transform: point' = Origin + x BasisX + y BasisY + z BasisZ.</summary>
    public partial class Transform
    {
        private Transform(XYZ origin, XYZ x, XYZ y, XYZ z) { Origin = origin; BasisX = x; BasisY = y; BasisZ = z; }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }
        public double Scale => BasisX.GetLength();

        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public static Transform CreateTranslation(XYZ vector) => new Transform(vector, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        /// <summary>Rotation by angle (radians) about an axis through the origin.</summary>
        public static Transform CreateRotation(XYZ axis, double angle) => CreateRotationAtPoint(axis, angle, XYZ.Zero);

        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            var k = axis.Normalize();
            XYZ Rot(XYZ v) => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            var t = new Transform(XYZ.Zero, Rot(XYZ.BasisX), Rot(XYZ.BasisY), Rot(XYZ.BasisZ));
            t.Origin = origin - t.OfVector(origin);
            return t;
        }

        /// <summary>The same transform with its basis vectors scaled (the origin stays).</summary>
        public Transform ScaleBasis(double scale) => new Transform(Origin, BasisX * scale, BasisY * scale, BasisZ * scale);

        public XYZ OfVector(XYZ vector) => BasisX * vector.X + BasisY * vector.Y + BasisZ * vector.Z;
        public XYZ OfPoint(XYZ point) => Origin + OfVector(point);

        public Transform Multiply(Transform right)
            => new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));

        public static Transform operator *(Transform left, Transform right) => left.Multiply(right);
    }

    public partial class BoundingBoxXYZ
    {
        public BoundingBoxXYZ() { }
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
    }

    public partial class IntersectionResult
    {
        public IntersectionResult(XYZ point, double parameter, double distance) { XYZPoint = point; Parameter = parameter; Distance = distance; }
        public XYZ XYZPoint { get; }
        public double Parameter { get; }
        public double Distance { get; }
    }

    public abstract partial class GeometryObject
    {
    }

    public partial class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> _items;
        public GeometryElement(IEnumerable<GeometryObject> items) { _items = items.ToList(); }
        public IEnumerator<GeometryObject> GetEnumerator() => _items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum ViewDetailLevel { Undefined = 0, Coarse = 1, Medium = 2, Fine = 3 }

    public partial class Options
    {
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public View View { get; set; }
    }

    /// <summary>A bounded or unbounded curve over a parameter range.</summary>
    public abstract partial class Curve : GeometryObject
    {
        protected double Start;
        protected double End;

        public bool IsBound { get; protected set; } = true;
        public double GetEndParameter(int index) => index == 0 ? Start : End;
        public XYZ GetEndPoint(int index) => Evaluate(GetEndParameter(index), false);
        public abstract double Length { get; }

        /// <summary>Point at a raw parameter, or at a 0..1 fraction of the range when normalized.</summary>
        public XYZ Evaluate(double parameter, bool normalized)
            => PointAt(normalized ? Start + (End - Start) * parameter : parameter);

        protected abstract XYZ PointAt(double parameter);
        protected abstract Curve Copy();
        public Curve Clone() => Copy();

        public void MakeBound(double startParameter, double endParameter)
        {
            if (endParameter <= startParameter) throw new Autodesk.Revit.Exceptions.ArgumentException("The end parameter must be greater than the start.");
            Start = startParameter; End = endParameter; IsBound = true;
        }

        public abstract Curve CreateTransformed(Transform transform);
        public abstract Curve CreateReversed();
        public abstract Curve CreateOffset(double offsetDist, XYZ referenceVector);

        /// <summary>The closest point of the (bounded) curve to the point.</summary>
        public virtual IntersectionResult Project(XYZ point)
        {
            double best = Start, bestDistance = double.MaxValue;
            const int steps = 256;
            for (int i = 0; i <= steps; i++)
            {
                var t = Start + (End - Start) * i / steps;
                var d = PointAt(t).DistanceTo(point);
                if (d < bestDistance) { bestDistance = d; best = t; }
            }
            var p = PointAt(best);
            return new IntersectionResult(p, best, p.DistanceTo(point));
        }

        public virtual IList<XYZ> Tessellate()
        {
            return new List<XYZ> { GetEndPoint(0), GetEndPoint(1) };
        }
    }

    public partial class Line : Curve
    {
        private Line(XYZ origin, XYZ direction, double start, double end)
        {
            Origin = origin; Direction = direction; Start = start; End = end;
        }

        /// <summary>Origin is the first end point; the parameter is the distance from it.</summary>
        public XYZ Origin { get; }
        public XYZ Direction { get; }

        /// <summary>A bound line; ends closer than the short-curve tolerance are refused.</summary>
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            var length = endpoint1.DistanceTo(endpoint2);
            if (length < ShortCurveTolerance)
                throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("The points are too close together.");
            return new Line(endpoint1, (endpoint2 - endpoint1).Normalize(), 0, length);
        }

        /// <summary>The host program's short-curve tolerance in feet (about 0.8 mm).</summary>
        internal const double ShortCurveTolerance = 0.00256026455729167;

        public override double Length => End - Start;
        protected override XYZ PointAt(double parameter) => Origin + Direction * parameter;
        protected override Curve Copy() => new Line(Origin, Direction, Start, End) { IsBound = IsBound };

        /// <summary>Both ends go through the transform: the parameter range grows with the transform's scale.</summary>
        public override Curve CreateTransformed(Transform transform)
        {
            var direction = transform.OfVector(Direction);
            return new Line(transform.OfPoint(Origin), direction.Normalize(), Start * direction.GetLength(), End * direction.GetLength()) { IsBound = IsBound };
        }

        public override Curve CreateReversed() => CreateBound(GetEndPoint(1), GetEndPoint(0));

        public override Curve CreateOffset(double offsetDist, XYZ referenceVector)
        {
            var shift = Direction.CrossProduct(referenceVector).Normalize() * offsetDist;
            return new Line(Origin + shift, Direction, Start, End) { IsBound = IsBound };
        }

        public override IntersectionResult Project(XYZ point)
        {
            var t = (point - Origin).DotProduct(Direction);
            if (IsBound) t = Math.Max(Start, Math.Min(End, t));
            var p = PointAt(t);
            return new IntersectionResult(p, t, p.DistanceTo(point));
        }
    }

    /// <summary>An arc about a centre in the plane of two unit axes: the point at angle a is
    /// Center + x Radius cos a + y Radius sin a. Copies, transforms, reversals and offsets keep whether it is bound.</summary>
    public partial class Arc : Curve
    {
        private readonly XYZ _xAxis;
        private readonly XYZ _yAxis;

        private Arc(XYZ center, double radius, XYZ xAxis, XYZ yAxis, double start, double end, bool isBound = true)
        {
            Center = center; Radius = radius; _xAxis = xAxis.Normalize(); _yAxis = yAxis.Normalize(); Start = start; End = end; IsBound = isBound;
        }

        public XYZ Center { get; }
        public double Radius { get; }
        public XYZ Normal => _xAxis.CrossProduct(_yAxis);

        /// <summary>The arc through three points, from end0 to end1 through pointOnArc.</summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            var a = pointOnArc - end0;
            var b = end1 - end0;
            var n = a.CrossProduct(b);
            if (n.IsZeroLength()) throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("The points are collinear.");
            var center = end0 + (n.CrossProduct(a) * b.DotProduct(b) + b.CrossProduct(n) * a.DotProduct(a)) / (2 * n.DotProduct(n));
            var radius = center.DistanceTo(end0);
            var normal = n.Normalize();
            var x = (end0 - center).Normalize();
            var y = normal.CrossProduct(x);
            var endAngle = x.AngleOnPlaneTo(end1 - center, normal);
            var midAngle = x.AngleOnPlaneTo(pointOnArc - center, normal);
            if (midAngle > endAngle)
            {
                // The arc runs the other way round: flip the normal.
                normal = -normal;
                y = normal.CrossProduct(x);
                endAngle = x.AngleOnPlaneTo(end1 - center, normal);
            }
            return new Arc(center, radius, x, y, 0, endAngle);
        }

        public override double Length => Radius * (End - Start);

        protected override XYZ PointAt(double parameter)
            => Center + _xAxis * (Radius * Math.Cos(parameter)) + _yAxis * (Radius * Math.Sin(parameter));
        protected override Curve Copy() => new Arc(Center, Radius, _xAxis, _yAxis, Start, End, IsBound);

        public override Curve CreateTransformed(Transform transform)
            => new Arc(transform.OfPoint(Center), Radius * transform.Scale, transform.OfVector(_xAxis), transform.OfVector(_yAxis), Start, End, IsBound);

        public override Curve CreateReversed()
            => new Arc(Center, Radius, _xAxis, -_yAxis, 2 * Math.PI - End, 2 * Math.PI - Start, IsBound);

        /// <summary>The radius grows by the distance when the reference vector is on the normal's side, else shrinks.</summary>
        public override Curve CreateOffset(double offsetDist, XYZ referenceVector)
        {
            var shift = (Normal.DotProduct(referenceVector) >= 0 ? 1 : -1) * offsetDist;
            if (Radius + shift <= 0)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The offset collapses the curve.");
            return new Arc(Center, Radius + shift, _xAxis, _yAxis, Start, End, IsBound);
        }

        public override IList<XYZ> Tessellate()
        {
            var count = Math.Max(2, (int)Math.Ceiling((End - Start) / (Math.PI / 18)) + 1);
            return Enumerable.Range(0, count).Select(i => PointAt(Start + (End - Start) * i / (count - 1))).ToList();
        }
    }

    public partial class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> _curves = new List<Curve>();
        public CurveLoop() { }

        public static CurveLoop Create(IList<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (var c in curves) loop.Append(c);
            return loop;
        }

        /// <summary>Adds a curve; it must start where the previous one ends.</summary>
        public void Append(Curve curve)
        {
            if (_curves.Count > 0 && _curves.Last().GetEndPoint(1).DistanceTo(curve.GetEndPoint(0)) > Line.ShortCurveTolerance)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The curve does not continue the loop.");
            _curves.Add(curve);
        }

        public bool IsOpen() => _curves.Count == 0 || _curves.Last().GetEndPoint(1).DistanceTo(_curves[0].GetEndPoint(0)) > Line.ShortCurveTolerance;

        public CurveLoop CreateTransformed(Transform transform) => Create(_curves.Select(c => c.CreateTransformed(transform)).ToList());

        internal IList<XYZ> Points() => Points(_curves);

        /// <summary>The curves' tessellation points in order, each curve's last point left out (the next one starts there).</summary>
        internal static IList<XYZ> Points(IEnumerable<Curve> curves)
            => curves.SelectMany(c => { var t = c.Tessellate(); return t.Take(t.Count - 1); }).ToList();

        /// <summary>Twice the vector area of the closed polygon: the sum of the cross products of consecutive points.</summary>
        internal static XYZ AreaVector(IList<XYZ> points)
        {
            var sum = XYZ.Zero;
            for (int i = 0; i < points.Count; i++) sum = sum + points[i].CrossProduct(points[(i + 1) % points.Count]);
            return sum;
        }

        public IEnumerator<Curve> GetEnumerator() => _curves.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A solid made by extruding closed loops along a direction; it keeps the loops, direction and depth.</summary>
    public partial class Solid : GeometryObject
    {
        internal Solid(IList<CurveLoop> profile, XYZ direction, double depth)
        {
            Profile = profile.ToList();
            Direction = direction;
            Depth = depth;
        }

        internal IList<CurveLoop> Profile { get; }
        internal XYZ Direction { get; }
        internal double Depth { get; }

        private IEnumerable<XYZ> Corners()
        {
            var bottom = Profile.SelectMany(l => l.Points()).ToList();
            return bottom.Concat(bottom.Select(p => p + Direction * Depth));
        }

        /// <summary>The area of the outer loop (projected on the plane normal to the direction) times the depth.</summary>
        public double Volume => Profile.Count == 0 ? 0 : Math.Abs(SignedArea(Profile[0].Points())) * Depth
            - Profile.Skip(1).Sum(l => Math.Abs(SignedArea(l.Points()))) * Depth;

        private double SignedArea(IList<XYZ> points) => CurveLoop.AreaVector(points).DotProduct(Direction.Normalize()) / 2;

        public BoundingBoxXYZ GetBoundingBox()
        {
            var points = Corners().ToList();
            if (points.Count == 0) return new BoundingBoxXYZ();
            return new BoundingBoxXYZ
            {
                Min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)),
                Max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)),
            };
        }

        /// <summary>The centroid of the outer loop's polygon, raised by half the depth.</summary>
        public XYZ ComputeCentroid()
        {
            var pts = Profile.Count == 0 ? new List<XYZ>() : Profile[0].Points();
            if (pts.Count == 0) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The solid is empty.");
            var area = SignedArea(pts);
            XYZ c;
            if (Math.Abs(area) < 1e-12) c = pts.Aggregate(XYZ.Zero, (a, p) => a + p) / pts.Count;
            else
            {
                var n = Direction.Normalize();
                var sum = XYZ.Zero;
                for (int i = 0; i < pts.Count; i++)
                {
                    var p = pts[i]; var q = pts[(i + 1) % pts.Count];
                    sum = sum + (p + q) * (p.CrossProduct(q).DotProduct(n));
                }
                c = sum / (6 * area);
                // Keep the profile's own plane: the formula above works in the plane through the origin.
                c = c + n * (pts[0].DotProduct(n) - c.DotProduct(n));
            }
            return c + Direction * (Depth / 2);
        }

        public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
            => throw new Autodesk.Revit.Exceptions.InvalidOperationException("The stand-in does not intersect solids with curves.");
    }

    public static partial class GeometryCreationUtilities
    {
        /// <summary>Extrudes closed loops along the direction by the distance.</summary>
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            if (profileLoops is null || profileLoops.Count == 0 || profileLoops.Any(l => l.IsOpen()))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The profile loops must be closed.");
            if (extrusionDist <= 0) throw new Autodesk.Revit.Exceptions.ArgumentException("The distance must be positive.");
            return new Solid(profileLoops, extrusionDir.Normalize(), extrusionDist);
        }
    }

    public static partial class SolidUtils
    {
        public static Solid Clone(Solid solid) => new Solid(solid.Profile, solid.Direction, solid.Depth);

        public static Solid CreateTransformed(Solid solid, Transform transform)
            => new Solid(solid.Profile.Select(l => l.CreateTransformed(transform)).ToList(), transform.OfVector(solid.Direction).Normalize(), solid.Depth);
    }

    public enum SolidCurveIntersectionMode { CurveSegmentsInside = 0, CurveSegmentsOutside = 1 }

    public partial class SolidCurveIntersectionOptions
    {
        public SolidCurveIntersectionMode ResultType { get; set; } = SolidCurveIntersectionMode.CurveSegmentsInside;
    }

    /// <summary>The stand-in makes no intersections (IntersectWithCurve throws): the suite only reads them.</summary>
    public abstract partial class SolidCurveIntersection
    {
        public abstract int SegmentCount { get; }
        public abstract CurveExtents GetCurveSegmentExtents(int index);
    }

    public abstract partial class CurveExtents
    {
        public abstract double StartParameter { get; }
        public abstract double EndParameter { get; }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public partial class ArgumentsInconsistentException : ArgumentException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }
}
