// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Members 005 Belnedex.Revit.Infrastructure.Revit calls that the core stand-in lacks.
namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space
    {
        /// <summary>True when the point lies in the space's bounding box (Element.BoundingBox, ends included);
        /// a space without one holds no point.</summary>
        public bool IsPointInSpace(Autodesk.Revit.DB.XYZ point)
        {
            var box = BoundingBox;
            if (box is null || point is null) return false;
            return point.X >= box.Min.X && point.X <= box.Max.X
                && point.Y >= box.Min.Y && point.Y <= box.Max.Y
                && point.Z >= box.Min.Z && point.Z <= box.Max.Z;
        }
    }
}
