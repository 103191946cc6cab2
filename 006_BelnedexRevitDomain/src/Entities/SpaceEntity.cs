/*
 * A space with its Revit id, UID, name, floor, ceiling height and centre point, plus a
 * bounding-box base point and rectangle filled in later by SetBoundaryBox. Until that call the box
 * sits at the 2D origin with zero size.
 */
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Entities
{
    public class SpaceEntity
    {
        /// <summary>
        /// Shared empty space with id -1 on FloorEntity.Null. IsNull compares by reference, so only
        /// this instance counts.
        /// </summary>
        public static readonly SpaceEntity Null = new(-1, string.Empty, string.Empty, FloorEntity.Null, Dimension.Zero, Coordinate.OriginOf2D);

        public SpaceEntity(long revitId, string uid, string name, FloorEntity floor, Dimension ceilingHeight, Coordinate centerPoint)
        {
            RevitId = revitId;
            Uid = uid;
            Name = name;
            Floor = floor;
            CeilingHeight = ceilingHeight;
            CenterPoint = centerPoint;
        }

        public long RevitId { get; }

        public string Uid { get; }

        public string Name { get; set; }

        public FloorEntity Floor { get; }

        /// <summary>
        /// The constructor always overwrites these two initializers.
        /// </summary>
        public Dimension CeilingHeight { get; set; } = Dimension.Zero;

        public Coordinate CenterPoint { get; set; } = Coordinate.OriginOf2D;

        public Coordinate BasePoint { get; private set; } = Coordinate.OriginOf2D;

        public Rectangle Boundary { get; private set; } = new Rectangle(Dimension.Zero, Dimension.Zero);

        public void SetBoundaryBox(Coordinate basePoint, Rectangle boundary)
        {
            BasePoint = basePoint;
            Boundary = boundary;
        }

        public override string ToString() => Name;

        public bool IsNull => this == Null;
    }
}
