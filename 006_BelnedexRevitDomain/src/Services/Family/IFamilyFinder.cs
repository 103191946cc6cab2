/*
 * Finds a FamilyEntity either by FamilyName or by its Revit id.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Services.Family
{
    public interface IFamilyFinder
    {
        FamilyEntity FindByName(FamilyName familyName);

        FamilyEntity FindById(long revitId);
    }
}
