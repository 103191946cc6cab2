using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using System.Collections.Generic;
using System.Linq;
using Space = Autodesk.Revit.DB.Mechanical.Space;

namespace Belnedex.Revit.Infrastructure.Revit.Services.Location
{
    /// <summary>
    /// ドキュメントのスペースを返します。Uid は UniqueId、天井高は UnboundedHeight、中心はスペースの位置、
    /// 範囲はバウンディングボックス（いずれも mm）
    /// </summary>
    public class SpaceFinder : ISpaceFinder
    {
        private readonly Document _document;

        public SpaceFinder(Document document)
        {
            _document = document;
        }

        public IReadOnlyCollection<SpaceEntity> FindAll()
        {
            // OfType keeps only Space elements of the category.
            return new FilteredElementCollector(_document).OfCategory(BuiltInCategory.OST_MEPSpaces).OfType<Space>()
                .Select(ToSpace)
                .ToList();
        }

        /// <summary>
        /// 無いときは null
        /// </summary>
        public SpaceEntity Find(string uid)
        {
            var space = _document.GetElement(uid) as Space;
            return space == null ? null : ToSpace(space);
        }

        private SpaceEntity ToSpace(Space space)
        {
            // A space with no level gets FloorEntity.Null, never null.
            var floor = space.Level == null ? FloorEntity.Null : FloorFinder.ToFloor(space.Level);
            var center = space.Location is LocationPoint point ? ToCoordinate(point.Point) : Coordinate.OriginOf2D;
            var entity = new SpaceEntity(space.ToElementId(), space.UniqueId, space.Name, floor, ToDimension(space.UnboundedHeight), center);

            // Model-space bounding box (null view). When Revit gives none, the entity keeps no
            // boundary box.
            var box = space.get_BoundingBox(null);
            if (box != null)
            {
                // Origin is Min and the size is Max minus Min in X and Y, in mm. Z is dropped.
                entity.SetBoundaryBox(ToCoordinate(box.Min),
                    new Belnedex.Revit.Domain.Dto.Rectangle(ToDimension(box.Max.X - box.Min.X), ToDimension(box.Max.Y - box.Min.Y)));
            }
            return entity;
        }

        private static Coordinate ToCoordinate(XYZ point) => new Coordinate(ToDimension(point.X), ToDimension(point.Y));

        private static Dimension ToDimension(double internalValue)
            => new Dimension(UnitUtils.ConvertFromInternalUnits(internalValue, UnitTypeId.Millimeters), DimensionUnit.Millimeter);
    }
}
