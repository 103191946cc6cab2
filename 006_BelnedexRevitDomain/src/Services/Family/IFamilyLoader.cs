/*
 * Loads the family described by a FamilyFileInfo and returns its FamilyEntity.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.Family
{
    public interface IFamilyLoader
    {
        FamilyEntity Load(FamilyFileInfo familyFileInfo);
    }
}
