/*
 * Immutable record returned by IDetectSymbolQuery: a spec UID, a family's Revit id, a selector
 * that picks the wanted symbol, and the parameters to set. All four are fixed at construction.
 */
using Belnedex.Revit.Domain.Services.FamilySymbol;

namespace Belnedex.Revit.Domain.Dto
{
    public class DetectFamilySymbolDto
    {
        public DetectFamilySymbolDto(string specUid, long familyId, IFamilySymbolEqualSelector symbolSelector, IEnumerable<ParameterDto> setParameters)
        {
            SpecUid = specUid;
            FamilyId = familyId;
            SymbolSelector = symbolSelector;
            Parameters = setParameters;
        }

        public string SpecUid { get; }

        public long FamilyId { get; }

        public IFamilySymbolEqualSelector SymbolSelector { get; }

        public IEnumerable<ParameterDto> Parameters { get; }
    }
}
