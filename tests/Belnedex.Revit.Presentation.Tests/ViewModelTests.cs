/*
 * Tests the presentation view models against small hand-written fakes of their repositories,
 * downloader and use cases. All fakes share one temporary folder per test instance, and Dispose
 * deletes that folder with its contents. The option tests check two outcomes of OkCommand: on
 * valid input it stores a new OptionEntity and raises RequestClose, and on bad input it raises
 * ShowMessage and leaves the stored entity in place. The resource test checks where the parameter
 * list lands, and that a failing download propagates and leaves the path empty. The family test
 * checks that loading the selected family saves it through the save use case and then loads the
 * saved copy.
 */
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Presentation.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Belnedex.Revit.Presentation.Tests
{
    public class ViewModelTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named folder
        /// under the temp path.
        /// </summary>
        private readonly DirectoryInfo _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "presentation-tests-" + Guid.NewGuid()));

        public void Dispose() => _dir.Delete(true);

        /// <summary>
        /// In-memory repository: Find returns whatever Save last stored, so a test can compare
        /// references to see whether the view model stored a new entity.
        /// </summary>
        private class OptionRepository : IOptionEntityRepository
        {
            public OptionEntity Stored;
            public OptionEntity Find() => Stored;
            public void Save(OptionEntity option) => Stored = option;
        }

        /// <summary>
        /// Writes an empty Units.sys so the unit file path names an existing file. It then seeds
        /// the repository with the default offsets, TessellateMax 1000 and the temp folder as the
        /// family directory.
        /// </summary>
        private OptionRepository NewOptionRepository()
        {
            var unitFile = Path.Combine(_dir.FullName, "Units.sys");
            File.WriteAllText(unitFile, "");
            return new OptionRepository
            {
                Stored = new OptionEntity(InstallationOffsetCollection.CreateDefault())
                {
                    TessellateMax = 1000m,
                    UnitFilePath = unitFile,
                    RugFamilyDirectoryPath = _dir.FullName,
                },
            };
        }

        [Fact]
        public void OptionViewModel_LoadsAndSavesThroughRepository()
        {
            var repository = NewOptionRepository();
            var loaded = repository.Stored;
            var viewModel = new OptionViewModel(repository);
            bool closed = false;
            viewModel.RequestClose += () => closed = true;

            Assert.Equal(loaded.UnitFilePath, viewModel.UnitFilePath);
            Assert.Equal(_dir.FullName, viewModel.RugFamilyDirectoryPath);
            // TessellateMax is bound as text; the saved entity must hold the decimal 250.5 parsed
            // from "250.5".
            viewModel.TessellateMax = "250.5";
            viewModel.IgnoreColumn = true;
            // Edits the offset row in place through OffsetList; the saved entity must carry -450
            // for that installation type.
            viewModel.OffsetList.First(x => x.InstallationType == InstallationType.天吊).Value = -450;
            viewModel.OkCommand.Execute(null);

            Assert.True(closed);
            // The saved entity is a different object from the one loaded, so OK stores a new
            // entity.
            Assert.NotSame(loaded, repository.Stored);
            Assert.Equal(250.5m, repository.Stored.TessellateMax);
            Assert.True(repository.Stored.IgnoreColumn);
            Assert.Equal(-450m, repository.Stored.OffsetList.First(x => x.InstallationType == InstallationType.天吊).Value);
        }

        /// <summary>
        /// Three failing inputs: text that is not a number, a negative number, and a valid number
        /// paired with a unit file that does not exist. Each must produce a message, keep the
        /// dialog open and leave the same stored entity in place.
        /// </summary>
        [Theory]
        [InlineData("abc", false)]
        [InlineData("-1", false)]
        [InlineData("10", true)]
        public void OptionViewModel_ReportsBadValueAndKeepsSavedOption(string tessellateMax, bool removeUnitFile)
        {
            var repository = NewOptionRepository();
            var loaded = repository.Stored;
            var viewModel = new OptionViewModel(repository);
            string message = null;
            bool closed = false;
            viewModel.ShowMessage += m => message = m;
            viewModel.RequestClose += () => closed = true;

            viewModel.TessellateMax = tessellateMax;
            if (removeUnitFile) viewModel.UnitFilePath = Path.Combine(_dir.FullName, "missing.sys");
            viewModel.OkCommand.Execute(null);

            Assert.False(string.IsNullOrEmpty(message));
            Assert.False(closed);
            Assert.Same(loaded, repository.Stored);
        }

        /// <summary>
        /// Writes a file with the requested name and the content "list" into the given folder and
        /// returns it; "missing.xlsx" throws instead.
        /// </summary>
        private class Downloader : IFileDownloader
        {
            private readonly DirectoryInfo _output;
            public Downloader(DirectoryInfo output) => _output = output;
            public FileInfo Download(string fileName)
            {
                if (fileName == "missing.xlsx") throw new InvalidOperationException("not found");
                var info = new FileInfo(Path.Combine(_output.FullName, fileName));
                File.WriteAllText(info.FullName, "list");
                return info;
            }
        }

        [Fact]
        public void ResourceViewModel_ListsResourcesAndDownloadsParameterList()
        {
            var dto = new ResourceFileDto("ParameterList.xlsx", "AcOutdoor.rfa", "AcIndoor.rfa", "VFan.rfa");
            var viewModel = new ResourceViewModel(dto, new Downloader(_dir));

            // ResourceFileNames keeps the order the DTO was built with, parameter list first.
            Assert.Equal(new[] { "ParameterList.xlsx", "AcOutdoor.rfa", "AcIndoor.rfa", "VFan.rfa" }, viewModel.ResourceFileNames);
            viewModel.ParameterListCommand.Execute(null);

            Assert.Equal(Path.Combine(_dir.FullName, "ParameterList.xlsx"), viewModel.ParameterListFilePath);
            Assert.True(File.Exists(viewModel.ParameterListFilePath));

            // The command does not catch the downloader's exception, and ParameterListFilePath
            // stays the empty string.
            var failing = new ResourceViewModel(new ResourceFileDto("missing.xlsx", "", "", ""), new Downloader(_dir));
            Assert.Throws<InvalidOperationException>(() => failing.ParameterListCommand.Execute(null));
            Assert.Equal(string.Empty, failing.ParameterListFilePath);
        }

        /// <summary>
        /// Repository keyed by alias; Find returns null for an unknown key.
        /// </summary>
        private class FamilyFiles : IFamilyFileRepository
        {
            public Dictionary<string, FamilyFileInfo> Files = new Dictionary<string, FamilyFileInfo>();
            public IReadOnlyDictionary<string, FamilyFileInfo> FindAll() => Files;
            public FamilyFileInfo Find(string key) => Files.TryGetValue(key, out var file) ? file : null;
        }

        /// <summary>
        /// Records each call, then copies the file next to itself as &lt;name&gt;_processed.rfa,
        /// overwriting any earlier copy, so the load step receives a real file distinct from the
        /// source.
        /// </summary>
        private class SaveUseCase : ISaveProcessedFamilyUseCase
        {
            public List<(FamilyFileInfo File, int ParameterCount, string Name)> Calls = new List<(FamilyFileInfo, int, string)>();
            public FamilyFileInfo Execute(FamilyFileInfo familyFileInfo, IEnumerable<DParameter> setParameters, string saveFileName)
            {
                Calls.Add((familyFileInfo, setParameters.Count(), saveFileName));
                var saved = Path.Combine(familyFileInfo.FileInfo.DirectoryName, saveFileName + "_processed.rfa");
                File.Copy(familyFileInfo.FileInfo.FullName, saved, true);
                return FamilyFileInfo.Create(saved);
            }
        }

        /// <summary>
        /// Each call returns an entity with id 101, 102 and so on by call count, named by the alias
        /// of the file it received.
        /// </summary>
        private class LoadUseCase : ILoadProcessedFamilyUseCase
        {
            public List<FamilyFileInfo> Loaded = new List<FamilyFileInfo>();
            public FamilyEntity Execute(FamilyFileInfo familyFileInfo)
            {
                Loaded.Add(familyFileInfo);
                return new FamilyEntity(DElementId.Create(100 + Loaded.Count), FamilyName.Create(familyFileInfo.Alias));
            }
        }

        [Fact]
        public void RevitFamilyViewModel_ListsAndImportsSelectedFamily()
        {
            var repository = new FamilyFiles();
            foreach (var name in new[] { "AcIndoor", "VFan" })
            {
                var path = Path.Combine(_dir.FullName, name + ".rfa");
                File.WriteAllText(path, name);
                repository.Files.Add(name, FamilyFileInfo.Create(path));
            }
            var save = new SaveUseCase();
            var load = new LoadUseCase();
            var viewModel = new RevitFamilyViewModel(repository, save, load, NewOptionRepository());
            string message = null;
            viewModel.ShowMessage += m => message = m;

            Assert.Equal(new[] { "AcIndoor", "VFan" }, viewModel.FamilyList.Select(x => x.Alias));
            // Nothing is selected yet, so loading is disabled.
            Assert.False(viewModel.LoadCommand.CanExecute(null));

            viewModel.SelectedFamily = viewModel.FamilyList[1];
            Assert.True(viewModel.LoadCommand.CanExecute(null));
            viewModel.LoadCommand.Execute(null);

            // Selecting VFan (index 1) must lead to exactly one save call. That call carries the
            // repository's own VFan info, zero set parameters and the alias as save name. The load
            // then receives the _processed copy, whose alias the test expects to still be VFan.
            Assert.Equal((repository.Files["VFan"], 0, "VFan"), save.Calls.Single());
            var loaded = load.Loaded.Single();
            Assert.Equal("VFan_processed.rfa", loaded.FileInfo.Name);
            Assert.Equal("VFan", loaded.Alias);
            Assert.Contains("VFan", message);
        }
    }
}
