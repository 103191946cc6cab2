/*
 * A floor's Revit id, UID and name, plus a shared Null floor with id -1.
 */
namespace Belnedex.Revit.Domain.Entities
{
    public class FloorEntity
    {
        public static readonly FloorEntity Null = new(-1, string.Empty, string.Empty);

        public FloorEntity(long revitId, string uid, string name)
        {
            RevitId = revitId;
            Uid = uid;
            Name = name;
        }

        public long RevitId { get; }

        public string Uid { get; }

        public string Name { get; set; }

        public override string ToString() => Name;

        /// <summary>
        /// This is a reference comparison: only the Null instance itself counts, not a new floor
        /// built with the same values.
        /// </summary>
        public bool IsNull => this == Null;
    }
}
