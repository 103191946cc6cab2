/*
 * Lists all spaces or finds one by UID.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.Location
{
    public interface ISpaceFinder
    {
        IReadOnlyCollection<SpaceEntity> FindAll();

        SpaceEntity Find(string uid);
    }
}
