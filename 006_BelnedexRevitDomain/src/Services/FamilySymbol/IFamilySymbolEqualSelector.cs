/*
 * Matches symbols through IEquatable<FamilySymbolEntity>.Equals and exposes the SymbolName it
 * seeks.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.FamilySymbol
{
    public interface IFamilySymbolEqualSelector : IEquatable<FamilySymbolEntity>
    {
        string SymbolName { get; }
    }
}
