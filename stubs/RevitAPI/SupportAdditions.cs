// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Members that 003's analysis code (SimpleAna) calls, added to the partial stand-in types.
namespace Autodesk.Revit.DB
{
    public abstract partial class Curve
    {
        /// <summary>A raw parameter as a 0..1 fraction of the curve's parameter range.</summary>
        public double ComputeNormalizedParameter(double rawParameter) => (rawParameter - Start) / (End - Start);
    }
}
