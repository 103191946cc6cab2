/*
 * Per-instance values keyed by Revit id, held in the caller's dictionary without copying, so
 * writes made here show up there.
 */
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Entities
{
    public class FamilyInstanceValueMap
    {
        private readonly Dictionary<long, ValueObjectBase> _map;

        public FamilyInstanceValueMap(Dictionary<long, ValueObjectBase> dict)
        {
            _map = dict ?? new();
        }

        public ValueObjectBase this[long revitId]
        {
            // A missing key returns a fresh NullVO rather than throwing, and nothing is added to
            // the map.
            get => _map.TryGetValue(revitId, out var value) ? value : new NullVO();
            set => _map[revitId] = value;
        }

        public IReadOnlyDictionary<long, ValueObjectBase> ValueMap => _map;
    }
}
