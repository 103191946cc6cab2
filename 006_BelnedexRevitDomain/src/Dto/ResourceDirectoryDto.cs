/*
 * Pairs a source string with an output folder; wrapping the folder in DirectoryInfo neither checks
 * nor creates that directory.
 */
namespace Belnedex.Revit.Domain.Dto
{
    public class ResourceDirectoryDto
    {
        public ResourceDirectoryDto(string source, string output)
        {
            Source = source;
            Output = new(output);
        }

        public string Source { get; }

        public DirectoryInfo Output { get; }
    }
}
