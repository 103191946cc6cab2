/*
 * Maps a catalog UID, group key and category code to a string.
 */
namespace Belnedex.Revit.Domain.Services.Family
{
    public interface IFamilyFileFinder
    {
        string Find(Guid catalogUid, string groupKey, int categoryCode);
    }
}
