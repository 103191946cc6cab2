/*
 * Lets an implementer drop whatever it has cached.
 */
namespace Belnedex.Revit.Domain.Repositories
{
    public interface ICacheClearable
    {
        void ClearCache();
    }
}
