using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Domain.ValueObjects;
using Space = Autodesk.Revit.DB.Mechanical.Space;

namespace Belnedex.Revit.Infrastructure.Revit.Services.Location
{
    /// <summary>
    /// 点（mm の XY）がスペースの中にあるかを Revit のスペースに問います。高さはスペースの位置の高さ
    /// </summary>
    public class PointsOutOfSpaceGetter : IPointsOutofSpaceGetter
    {
        private readonly Document _document;

        public PointsOutOfSpaceGetter(Document document)
        {
            _document = document;
        }

        public bool IsPointInSpace(Coordinate coordinate, SpaceEntity space)
        {
            // A missing element, or one that is not a Space, counts as outside.
            if (_document.GetElement(new ElementId(space.RevitId)) is not Space rvtSpace) return false;

            // Z is the space's location point height, or 0 in internal units when it has none.
            var z = rvtSpace.Location is LocationPoint point ? point.Point.Z : 0.0;
            // X and Y go from mm to internal feet, e.g. 304.8 mm becomes 1.0.
            var xyz = new XYZ(
                UnitUtils.ConvertToInternalUnits(coordinate.X.InMillimeters, UnitTypeId.Millimeters),
                UnitUtils.ConvertToInternalUnits(coordinate.Y.InMillimeters, UnitTypeId.Millimeters),
                z);
            return rvtSpace.IsPointInSpace(xyz);
        }
    }
}
