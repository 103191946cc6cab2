/*
 * Fetches a named file and returns a FileInfo for the result.
 */
namespace Belnedex.Revit.Domain.Entities
{
    public interface IFileDownloader
    {
        FileInfo Download(string fileName);
    }
}
