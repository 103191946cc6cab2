/*
 * Matches a family symbol entity when its Name equals the stored name, ignoring letter case; a
 * null entity never matches.
 */
using System;

namespace Belnedex.Revit.Domain.Services.FamilySymbol;

public class FamilySymbolNameEqualSelector : IFamilySymbolEqualSelector, IEquatable<Entities.FamilySymbolEntity>
{
    private readonly string _name;

    public FamilySymbolNameEqualSelector(string name)
    {
        _name = name;
    }

    public string SymbolName => _name;

    public bool Equals(Entities.FamilySymbolEntity? other)
    {
        if (other == null) return false;
        // Ordinal ignore-case comparison means "Door" matches "DOOR", with no culture-specific
        // rules applied.
        return _name.Equals(other.Name, StringComparison.OrdinalIgnoreCase);
    }
}
