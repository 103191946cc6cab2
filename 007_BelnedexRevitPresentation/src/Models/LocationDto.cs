/*
 * Read-only row for the instance location grid, built once from already formatted values and never
 * changed afterwards.
 */
using System;
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Presentation.Models
{
    /// <summary>
    /// One row of the instance location grid.
    /// </summary>
    public class LocationDto
    {
        /// <summary>
        /// Values are stored as given with no checks; the offsets and numbers arrive as text, so
        /// any formatting or unit conversion is the caller's job.
        /// </summary>
        public LocationDto(Guid replicaUid, string machineNumber, InstallationType installationType, BaseOffset floorType,
            string floorOffest, string levelOffest, string spaceNumber, string floorNumber,
            string instanceName, string typeName, string familyName)
        {
            ReplicaUid = replicaUid;
            MachineNumber = machineNumber;
            InstallationType = installationType;
            FloorType = floorType;
            FloorOffest = floorOffest;
            LevelOffest = levelOffest;
            SpaceNumber = spaceNumber;
            FloorNumber = floorNumber;
            InstanceName = instanceName;
            TypeName = typeName;
            FamilyName = familyName;
        }

        /// <summary>
        /// Getter-only properties make each row fixed after construction; a changed location needs
        /// a new row.
        /// </summary>
        public Guid ReplicaUid { get; }
        public string MachineNumber { get; }
        public InstallationType InstallationType { get; }
        /// <summary>
        /// FloorType holds a BaseOffset value, the surface an offset is measured from, not a floor
        /// name.
        /// </summary>
        public BaseOffset FloorType { get; }
        public string FloorOffest { get; }
        public string LevelOffest { get; }
        public string SpaceNumber { get; }
        public string FloorNumber { get; }
        public string InstanceName { get; }
        public string TypeName { get; }
        public string FamilyName { get; }
    }
}
