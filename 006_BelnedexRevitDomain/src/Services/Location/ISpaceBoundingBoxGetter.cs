/*
 * Supplies a space's base point and XY rectangle, the two values SpaceEntity.SetBoundaryBox takes.
 */
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Services.Location
{
    public interface ISpaceBoundingBoxGetter
    {
        Coordinate basePointXY(SpaceEntity spaceEntity);
        Rectangle GetLengthXY(SpaceEntity spaceEntity);
    }
}
