/*
 * Ties one placed instance to its id, Revit id, family symbol, location and per-instance values.
 * GetParametersView returns the same FamilySymbolEntity object, so edits through it reach every
 * instance sharing that symbol.
 */
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Entities
{
    public class FamilyInstanceEntity
    {
        public FamilyInstanceEntity(
            Guid id,
            DElementId revitId,
            FamilySymbolEntity familySymbol,
            LocationEntity location,
            FamilyInstanceValueMap valueMap)
        {
            Id = id;
            RevitId = revitId;
            FamilySymbol = familySymbol;
            Location = location;
            // A null map becomes an empty one, because FamilyInstanceValueMap swaps a null
            // dictionary for a new empty one.
            InstanceValueMap = valueMap ?? new FamilyInstanceValueMap(null!); // 強制的にからに
        }

        public Guid Id { get; }

        public DElementId RevitId { get; set; }

        public FamilySymbolEntity FamilySymbol { get; set; }

        public LocationEntity Location { get; set; }

        public FamilyInstanceValueMap InstanceValueMap { get; set; }

        public FamilySymbolEntity GetParametersView() => FamilySymbol;
    }
}
