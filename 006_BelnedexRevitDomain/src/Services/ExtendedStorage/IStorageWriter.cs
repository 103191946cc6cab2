/*
 * Writes a value of type T; it is the counterpart of IStorageReader.Read.
 */
namespace Belnedex.Revit.Domain.Services.ExtendedStorage
{
    public interface IStorageWriter
    {
        void Write<T>(T value);
    }
}
