/*
 * Tests whether a coordinate lies inside a given space.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Services.Location
{
    public interface IPointsOutofSpaceGetter
    {
        bool IsPointInSpace(Coordinate coordinate, SpaceEntity space);
    }
}
