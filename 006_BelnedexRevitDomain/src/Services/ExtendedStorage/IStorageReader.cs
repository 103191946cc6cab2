/*
 * Reads a stored value of whatever type T the caller requests.
 */
namespace Belnedex.Revit.Domain.Services.ExtendedStorage
{
    public interface IStorageReader
    {
        T Read<T>();
    }
}
