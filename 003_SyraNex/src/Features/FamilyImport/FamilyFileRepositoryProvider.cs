/*
 * Combines two family file sources into one AggregatedFamilyFileRepository: a dummy one keyed by
 * the Revit version number and resource directory, and a generic one built from the saved option
 * settings.
 */
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Infrastructure.Common.Repositories;
using SyraNex.Features.Option;
using SyraNex.Features.ResourceDownload;

namespace SyraNex.Features.FamilyImport;

internal static class FamilyFileRepositoryProvider
{
    internal static IFamilyFileRepository GetRepository()
    {
        var downloader = new FtpServerFileDownloader(Application.ResourceDirectory);
        var repository = new SysemDataOptionRepository();
        // Find reads the stored option entity that configures the generic repository.
        var file = repository.Find();
        
        return new AggregatedFamilyFileRepository(new IFamilyFileRepository[]
        {
            new DummyFamilyFileRepository(Application.RevitVersionNumber, Application.ResourceDirectory, downloader),
            new RugGenericFamilyFileRepository(file)
        });
    }
}
