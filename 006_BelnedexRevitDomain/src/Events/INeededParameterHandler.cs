/*
 * Takes a set of DSharedParameter values and returns a FamilyEntity.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Events
{
    public interface INeededParameterHandler
    {
        FamilyEntity Handle(object sender, ISet<DSharedParameter> neededParameters);
    }
}
