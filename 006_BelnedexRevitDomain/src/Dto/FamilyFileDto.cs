/*
 * Immutable key set for a family file: the family name plus the catalog UID, group key and
 * category code, the same three values IFamilyFileFinder.Find takes.
 */
namespace Belnedex.Revit.Domain.Dto
{
    public class FamilyFileDto
    {
        public FamilyFileDto(string familyName, Guid catalogUid, string groupKey, int categoryCode)
        {
            FamilyName = familyName;
            CatalogUid = catalogUid;
            GroupKey = groupKey;
            CategoryCode = categoryCode;
        }

        public string FamilyName { get; }
        public Guid CatalogUid { get; }
        public string GroupKey { get; }
        public int CategoryCode { get; }
    }
}
