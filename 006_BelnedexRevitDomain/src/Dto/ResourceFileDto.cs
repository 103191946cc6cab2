/*
 * Immutable set of resource file names: the parameter list file and three dummy family names for
 * AC outdoor, AC indoor and VFan units.
 */
namespace Belnedex.Revit.Domain.Dto
{
    public class ResourceFileDto
    {
        public ResourceFileDto(string parameterList, string dummyAcOutdoorFamily, string dummyAcIndoorFamily, string dummyVFanFamily)
        {
            ParameterListFileName = parameterList;
            DummyAcOutdoorFamilyName = dummyAcOutdoorFamily;
            DummyAcIndoorFamilyName = dummyAcIndoorFamily;
            DummyVFanFamilyName = dummyVFanFamily;
        }

        public string ParameterListFileName { get; }

        public string DummyAcOutdoorFamilyName { get; }

        public string DummyAcIndoorFamilyName { get; }

        public string DummyVFanFamilyName { get; }
    }
}
