/*
 * Lists all floors or finds one by UID.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.Location
{
    public interface IFloorFinder
    {
        IReadOnlyCollection<FloorEntity> FindAll();

        FloorEntity Find(string uid);
    }
}
