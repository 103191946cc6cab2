using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;

/// <summary>
/// Reads placement data of family instances into domain objects.
/// </summary>
public static class RvtFamilyInstanceExt
{
    /// <summary>
    /// Revit FamilyInstance から Domain の LocationEntity を作成する
    /// </summary>
    /// <param name="rvtInstance">FamilyInstance</param>
    /// <returns>Domain LocationEntity</returns>
    public static LocationEntity GetDomainLocation(this FamilyInstance rvtInstance, Document rvtDocument)
    {
        // Level情報を取得
        var level = rvtDocument.GetElement(rvtInstance.LevelId) as Level;
        // An instance without a level, such as a face-hosted one, gets FloorEntity.Null.
        var floor = level is null ? FloorEntity.Null : new FloorEntity(level.ToElementId(), level.UniqueId, level.Name);

        // Location情報から座標を取得
        if (rvtInstance.Location is LocationPoint locationPoint)
        {
            // Coordinates are stored in millimetres. For example, an internal X of 1 ft becomes
            // 304.8 mm. Z is not carried over.
            var x = UnitUtils.ConvertFromInternalUnits(locationPoint.Point.X, UnitTypeId.Millimeters);
            var y = UnitUtils.ConvertFromInternalUnits(locationPoint.Point.Y, UnitTypeId.Millimeters);
            var xVO = new Dimension(x, DimensionUnit.Millimeter);
            var yVO = new Dimension(y, DimensionUnit.Millimeter);

            return new LocationEntity(new Coordinate(xVO, yVO), floor);
        }

        // LocationPoint以外の場合は未実装のため例外
        throw new NotImplementedException("LocationPoint 以外は未実装");
    }
}
