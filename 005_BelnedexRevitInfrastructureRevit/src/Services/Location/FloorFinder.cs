using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Revit.Services.Location
{
    /// <summary>
    /// ドキュメントのレベルを階として返します。Uid はレベルの UniqueId
    /// </summary>
    public class FloorFinder : IFloorFinder
    {
        private readonly Document _document;

        public FloorFinder(Document document)
        {
            _document = document;
        }

        public IReadOnlyCollection<FloorEntity> FindAll()
        {
            // Every Level becomes a floor, with no filtering and no ordering by elevation.
            return new FilteredElementCollector(_document).OfClass(typeof(Level)).Cast<Level>()
                .Select(ToFloor)
                .ToList();
        }

        /// <summary>
        /// 無いときは null
        /// </summary>
        public FloorEntity Find(string uid)
        {
            // Lookup by UniqueId. A uid that names an element that is not a Level also gives null.
            var level = _document.GetElement(uid) as Level;
            return level == null ? null : ToFloor(level);
        }

        /// <summary>
        /// Internal so that SpaceFinder builds the floor of a space the same way.
        /// </summary>
        internal static FloorEntity ToFloor(Level level) => new FloorEntity(level.ToElementId(), level.UniqueId, level.Name);
    }
}
