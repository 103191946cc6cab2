/*
 * Exercises the SyraNex commands' import, family load, resource download, option and instance-list
 * jobs end to end, building the same services and view models the commands do, each over a fresh
 * Site disposed afterwards. The import test runs once directly on the service and once through
 * BlprViewModel; both must write the space parameters, load only family AC with its type
 * duplicated, and place a single instance. The other tests cover several behaviours: a family load
 * places nothing, and family and resource files come from the resource source into the resource
 * directory. Options must also survive a save and reload, and equipment rows are listed with their
 * rooms and levels.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Infrastructure.Common.BlprModels;
using Belnedex.Revit.Infrastructure.Revit.Logics;
using Belnedex.Revit.Infrastructure.Revit.Services.Location;
using Belnedex.Revit.Presentation.ViewModels;
using Microsoft.Extensions.Logging.Abstractions;
using SyraNex.Features.BlprImport;
using SyraNex.Features.FamilyImport;
using SyraNex.Features.FamilyLoad;
using SyraNex.Features.Option;
using SyraNex.Features.ResourceDownload;
using Xunit;

namespace SyraNex.Import.Tests
{
    /// <summary>The jobs of the import and family commands, through the objects each command builds.</summary>
    public class ImportTests
    {
        /// <summary>
        /// Both rows check the same end state, so a difference between the direct call and the
        /// dialog path shows up as one failing row.
        /// </summary>
        [Theory]
        [InlineData(false)] // BlprImportCommand: the service from ImportServiceFactory
        [InlineData(true)]  // BlprImportDialogCommand: the same service behind the dialog's view model
        public void Import_writes_space_parameters_loads_the_family_duplicates_the_type_and_places_the_equipment(bool throughDialog)
        {
            using var site = new Site();
            var service = ImportServiceFactory.Create(NullLoggerFactory.Instance, site.App, site.Doc);

            if (throughDialog)
            {
                var viewModel = new BlprViewModel(service, new SysemDataOptionRepository());
                string message = null;
                viewModel.ShowMessage += m => message = m;
                // The dialog shows the RUG folder from the saved options, expected to be the
                // site's rug folder.
                Assert.Equal(site.Rug, viewModel.RugFamilyDirectoryPath);
                // Import stays disabled until a file is chosen.
                Assert.False(viewModel.BlprImportCommand.CanExecute(null));
                Site.ChooseFile(viewModel, site.Blpr());
                viewModel.BlprImportCommand.Execute(null);
                Assert.Equal("インポートが完了しました。", message);
            }
            else
            {
                service.Import(site.Blpr());
            }

            Assert.Equal("会議室", site.Space.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
            // AC-2's space and level are not in the document: only AC-1 is placed.
            site.AssertAC1Placed();
            // The family's key file came from the resource source into the resource directory.
            Assert.True(File.Exists(Path.Combine(Application.ResourceDirectory.Output.FullName, Site.Catalog + ".json")));
        }

        [Fact]
        public void FamilyLoad_loads_the_processed_family_without_placing_anything()
        {
            using var site = new Site();

            // Loading from a .blpr must bring in family AC with its library type Base, place no
            // instance and leave the space name Office unchanged.
            LoadServiceFactory.Create(NullLoggerFactory.Instance, site.App, site.Doc).LoadFamily(site.Blpr());

            Assert.Equal(new[] { "AC" }, site.FamilyNames);
            var family = site.FamilyNamed("AC");
            Assert.Contains(family.GetFamilySymbolIds(), id => site.Doc.GetElement(id).Name == "Base");
            Assert.Empty(site.Instances);
            Assert.Equal("Office", site.Space.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
        }

        [Fact]
        public void FamilyFiles_fetch_a_dummy_family_from_the_resource_source_into_the_version_folder()
        {
            using var site = new Site();
            // The source keeps families under a folder named by the Revit version number; the
            // fetched copy is expected under the same folder in the resource output.
            var served = Path.Combine(site.Source, site.App.VersionNumber, "DummyAC.rfa");
            Directory.CreateDirectory(Path.GetDirectoryName(served));
            File.WriteAllText(served, "dummy");
            var repository = FamilyFileRepositoryProvider.GetRepository();

            var file = repository.Find("DummyAC");

            var fetched = Path.Combine(Application.ResourceDirectory.Output.FullName, site.App.VersionNumber, "DummyAC.rfa");
            Assert.Equal(fetched, file.FileInfo.FullName);
            Assert.Equal("dummy", File.ReadAllText(fetched));
            // A family already in the RUG folder is found there rather than fetched.
            Assert.Equal(site.Rug, repository.Find("AC_Src").FileInfo.DirectoryName);
            // Neither here nor at the source: none, and nothing left in the folder.
            Assert.Null(repository.Find("NoSuchFamily"));
            // The version folder holds only the fetched DummyAC file, so the failed lookup left no
            // file behind.
            Assert.Equal(new[] { fetched }, Directory.GetFiles(Path.GetDirectoryName(fetched)));
        }

        /// <summary>
        /// Rows: a normal source, a source without the file, and a blank source; a null error means
        /// the download must succeed with content "list".
        /// </summary>
        [Theory]
        [InlineData(false, false, null)]
        [InlineData(false, true, "ローカル設定で出力します")]     // not at the source
        [InlineData(true, false, "アドレスが設定されていません")]  // no source set
        public void ResourceDownload_fetches_the_listed_file_into_the_resource_directory_or_reports_why_not(bool blankSource, bool missing, string error)
        {
            using var site = new Site(blankSource);
            if (missing) File.Delete(Path.Combine(site.Source, "ParameterList.txt"));
            // As ResourceDownloadCommand builds them.
            var viewModel = new ResourceViewModel(Application.WebConfig.ResourceFileDto, new FtpServerFileDownloader(Application.ResourceDirectory));

            Assert.Contains("ParameterList.txt", viewModel.ResourceFileNames);
            if (error == null)
            {
                viewModel.ParameterListCommand.Execute(null);
                Assert.Equal(Path.Combine(Application.ResourceDirectory.Output.FullName, "ParameterList.txt"), viewModel.ParameterListFilePath);
                Assert.Equal("list", File.ReadAllText(viewModel.ParameterListFilePath));
            }
            else
            {
                // Failures surface from the command as InvalidOperationException carrying the
                // reason, and the path stays empty.
                var e = Assert.Throws<InvalidOperationException>(() => viewModel.ParameterListCommand.Execute(null));
                Assert.Contains(error, e.Message);
                Assert.Equal(string.Empty, viewModel.ParameterListFilePath);
            }
        }

        [Fact]
        public void OptionRepository_round_trips_each_option_through_the_user_config()
        {
            using var site = new Site();
            var repository = new SysemDataOptionRepository();
            var offsets = InstallationOffsetCollection.CreateDefault().List.ToList();
            // Changing the first offset's value and base surface makes the round trip check more
            // than the defaults.
            offsets[0].Value = -450;
            offsets[0].BaseSurface = BaseOffset.床高;
            var saved = new OptionEntity(InstallationOffsetCollection.Create(offsets))
            {
                TessellateMax = 250.5m,
                UnitFilePath = site.UnitFile,
                IgnoreColumn = true,
                RugFamilyDirectoryPath = site.Dir,
                StartingUpdateChecked = false,
            };

            repository.Save(saved);
            new SystemData(IntPtr.Zero); // read back from the file
            var found = repository.Find();

            // Compares all scalar options as one tuple, and the offsets by type, base surface and
            // value in order.
            Assert.Equal((250.5m, site.UnitFile, true, site.Dir, false),
                (found.TessellateMax, found.UnitFilePath, found.IgnoreColumn, found.RugFamilyDirectoryPath, found.StartingUpdateChecked));
            Assert.Equal(saved.OffsetList.Select(o => (o.InstallationType, o.BaseSurface, o.Value)),
                found.OffsetList.Select(o => (o.InstallationType, o.BaseSurface, o.Value)));
        }

        [Fact]
        public void InstanceLocation_lists_the_equipment_with_the_rooms_and_levels_of_the_document()
        {
            using var site = new Site();
            // As FamilyInstanceListCommand builds it.
            var options = new SysemDataOptionRepository();
            var viewModel = new InstanceLocationViewModel(new BlprQueryContainer(new BIPKeyFactory()), new HostOffsetCalculator(options),
                new SpaceFinder(site.Doc), new FloorFinder(site.Doc), options);

            Site.ChooseFile(viewModel, site.Blpr());
            viewModel.UpdateGridCommand.Execute(null);

            // Rows follow the .blpr order. AC-2 keeps the raw space and level identifiers because
            // the document has neither.
            Assert.Equal(new[]
            {
                ("AC-1", InstallationType.床置, "Office", "1F", BaseOffset.床高, "0", "AC-10kW", "AC"),
                ("AC-2", InstallationType.None, "no-such-space", "no-such-level", BaseOffset.天井高, "0", "AC-10kW", "AC"),   // no type: offset as ceiling-penetrate
            }, viewModel.InstanceList.Select(r => (r.MachineNumber, r.InstallationType, r.SpaceNumber, r.FloorNumber, r.FloorType, r.FloorOffest, r.TypeName, r.FamilyName)));
        }
    }
}
