// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): additions to the core geometry
// (DB/Geometry.cs) that the SyraNex export (003 Features/Output) reads: curve arrays, faces of solids,
// model curve arrays, the planes of curve loops and geometry instances. Ellipses and edges are never
// made (the export only tests for them). Faces hold what a test gives them. Solid booleans are refused
// with InvalidOperationException, which the callers catch.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>The stand-in makes no ellipses and no edges: the suite only tests for them and reads them.</summary>
    public abstract partial class Ellipse : Curve
    {
        public abstract XYZ Normal { get; }
    }

    public abstract partial class Edge : GeometryObject
    {
        public abstract Curve AsCurve();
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
    }

    /// <summary>Faces and edges a test gives the solid (the core keeps its extrusion profile).</summary>
    public partial class Solid
    {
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

    /// <summary>A family instance's geometry as the host gives it for an instance that is not cut or joined:
    /// its type's geometry, placed by the instance's transform.</summary>
    public partial class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement _symbolGeometry;
        private readonly Transform _transform;

        /// <summary>Test helper: the type's geometry and the instance's transform (identity when null).</summary>
        public GeometryInstance(IEnumerable<GeometryObject> symbolGeometry, Transform transform = null)
        {
            _symbolGeometry = new GeometryElement(symbolGeometry);
            _transform = transform ?? Transform.Identity;
        }

        public GeometryElement GetInstanceGeometry() => _symbolGeometry.GetTransformed(_transform);
    }

    public partial class ModelCurveArray : ItemArray<ModelCurve>
    {
        public void Insert(ModelCurve curve, int index) { Items.Insert(index, curve); }
        public ModelCurve this[int index] => Items[index];
    }

    public partial class Plane
    {
        internal Plane(XYZ normal) { Normal = normal; }
        public XYZ Normal { get; }
    }

    public partial class CurveLoop
    {
        /// <summary>A loop of at least three non-collinear points lies in a plane (flatness is not checked).</summary>
        public bool HasPlane() { return Normal() != null; }

        public Plane GetPlane()
        {
            return new Plane(Normal() ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The loop has no plane."));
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
        private XYZ AreaVector() => AreaVector(this.Select(c => c.GetEndPoint(0)).ToList());
    }
}
