/*
 * Finds a family's symbols: all of them, one by Revit id, one by selector, any one, or the closest
 * match along with how well it matched. MatchLevel runs from Unknown (0) to Perfect (4) in
 * declaration order.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.FamilySymbol
{
    public enum MatchLevel
    {
        Unknown, NotMatch, FamilyTypeOnly, NameMatch, Perfect
    }

    public interface IFamilySymbolFinder
    {
        IReadOnlyCollection<FamilySymbolEntity> FindAll(FamilyEntity family);

        FamilySymbolEntity FindById(long revitId);

        FamilySymbolEntity Find(FamilyEntity family, IFamilySymbolEqualSelector selector);

        FamilySymbolEntity FindAny(FamilyEntity family);

        FamilySymbolEntity FindClosest(FamilyEntity family, IFamilySymbolEqualSelector selector, out MatchLevel matchLevel);
    }
}
