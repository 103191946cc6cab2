/*
 * Read-only snapshot of one instance as listed by IEqInstanceQuery.GetAll: its Guid, machine
 * number, installation type, space and floor UIDs, and its instance, symbol and family names.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Dto
{
    public class EqInstanceDto
    {
        public EqInstanceDto(Guid guid, string machineNumber, InstallationType installationType, string spaceUid, string floorUid, string instanceName, string symbolName, string familyName)
        {
            Guid = guid;
            MachineNumber = machineNumber;
            InstallationType = installationType;
            SpaceUid = spaceUid;
            FloorUid = floorUid;
            InstanceName = instanceName;
            SymbolName = symbolName;
            FamilyName = familyName;
        }

        /// <summary>
        /// The constructor assigns every property, so these Empty initializers never survive, and a
        /// null string argument stays null.
        /// </summary>
        public Guid Guid { get; } = Guid.Empty;

        public string MachineNumber { get; } = string.Empty;

        public InstallationType InstallationType { get; }

        public string SpaceUid { get; } = string.Empty;

        public string FloorUid { get; } = string.Empty;

        public string InstanceName { get; } = string.Empty;

        public string SymbolName { get; } = string.Empty;

        public string FamilyName { get; } = string.Empty;
    }
}
