/*
 * A point and floor for placing an instance. Id is set to Guid.Empty and no member here changes
 * it; only the coordinate can change after construction, through UpdateCoordinate.
 */
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Entities
{
    public class LocationEntity
    {
        public Guid Id { get; private set; }

        public Coordinate Coordinate { get; private set; }

        public FloorEntity Floor { get; private set; }

        public LocationEntity(Coordinate coordinate, FloorEntity floor)
        {
            Id = Guid.Empty;
            Coordinate = coordinate;
            Floor = floor;
        }

        public void UpdateCoordinate(Coordinate newCoordinate)
        {
            Coordinate = newCoordinate;
        }

        public override string ToString()
        {
            return $"LocationEntity [Id={Id}, Coordinate={Coordinate}, Floor={Floor}]";
        }
    }
}
