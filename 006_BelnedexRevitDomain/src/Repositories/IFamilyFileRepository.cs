/*
 * Looks up family files, either all of them keyed by string or one by its key.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Repositories
{
    public interface IFamilyFileRepository
    {
        IReadOnlyDictionary<string, FamilyFileInfo> FindAll();

        FamilyFileInfo Find(string key);
    }
}
