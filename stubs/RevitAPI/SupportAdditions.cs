// Revit API stand-in (Autodesk.Revit.DB): members that 003's analysis code (RevitAnalysis, SimpleAna) calls,
// added to the partial stand-in types.
namespace Autodesk.Revit.DB
{
    public partial class Transform
    {
        /// <summary>The transform with its basis vectors scaled; the origin stays.</summary>
        public Transform ScaleBasis(double scale) => new Transform(Origin, BasisX * scale, BasisY * scale, BasisZ * scale);
    }

    public abstract partial class Curve
    {
        /// <summary>A raw parameter as a 0..1 fraction of the curve's parameter range.</summary>
        public double ComputeNormalizedParameter(double rawParameter) => (rawParameter - Start) / (End - Start);
    }
}
