/*
 * Groups one family symbol with the locations to place it at and the per-location value maps. The
 * constructor drops null locations, then requires a symbol and at least one remaining location.
 * Zip pairs the locations with the maps by index.
 */
namespace Belnedex.Revit.Domain.Entities
{
    public class FamilySymbolPlotGroup
    {
        public FamilySymbolPlotGroup(
            FamilySymbolEntity symbol,
            IReadOnlyList<LocationEntity> locations,
            IReadOnlyList<FamilyInstanceValueMap> instanceValueMap)
        {
            // Filtering runs before validation, so a list holding only nulls counts as empty and
            // is rejected.
            locations = RemoveNullLocations(locations);
            ValidationCheck(symbol, locations);

            Symbol = symbol;
            Locations = locations;
            InstanceValueMap = instanceValueMap ?? [];
        }

        public FamilySymbolEntity Symbol { get; }

        public IReadOnlyList<LocationEntity> Locations { get; }

        public IReadOnlyList<FamilyInstanceValueMap> InstanceValueMap { get; set; }

        private static IReadOnlyList<LocationEntity> RemoveNullLocations(IReadOnlyList<LocationEntity> locations)
        {
            if (locations is null) return new List<LocationEntity>();
            return locations.Where(x => x != null).ToList();
        }

        public IEnumerable<(LocationEntity location, FamilyInstanceValueMap valueMap)> Zip()
        {
            // Pairing stops at the shorter list: three locations with two maps give two pairs, and
            // a null map list gives none.
            return Locations.Zip(InstanceValueMap, (location, valueMap) => (location, valueMap));
        }

        private void ValidationCheck(FamilySymbolEntity symbol, IReadOnlyList<LocationEntity> locations)
        {
            if (symbol is null)
            {
                throw new ArgumentException("必須のシンボルがヌルで渡された.", nameof(symbol));
            }

            if (locations is null || locations.Count == 0)
            {
                throw new ArgumentException("プロットに必要な位置情報がない.", nameof(locations));
            }
        }
    }
}
