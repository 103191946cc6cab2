/*
 * Immutable request to place one instance: the group key, the family symbol's Revit id,
 * installation type, space and level UIDs, and its instance parameters. InstanceParameters is the
 * caller's own list, not a copy.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Dto
{
    public class PlotInstanceDto(string groupKey, long familySymbolId, InstallationType installationType, string installationSpaceUid, string installationLevelUid, IList<ParameterDto> parameterDtos)
    {
        public string GroupKey { get; } = groupKey;

        public long FamilySymbolId { get; } = familySymbolId;

        public InstallationType InstallationType { get; } = installationType;

        public string InstallationSpaceUid { get; } = installationSpaceUid;

        public string InstallationLevelUid { get; } = installationLevelUid;

        public IList<ParameterDto> InstanceParameters { get; } = parameterDtos;
    }
}
