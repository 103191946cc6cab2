/*
 * Reference surface an installation offset is measured from, as held in
 * InstallationOffsetEntity.BaseSurface.
 */
namespace Belnedex.Revit.Domain.Entities
{
    public enum BaseOffset
    {
        None, 床高, 天井高
    }
}
