/*
 * Runs ImportService end to end on a StandInProject. Site writes a key file and a blpr input under
 * Dir and wires the real infrastructure services to the project's document. The tests check that a
 * failing step leaves no family or instance behind, and that a family missing from the key file is
 * skipped.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.Services.Family;
using Belnedex.Revit.Domain.Services.Import;
using Belnedex.Revit.Domain.Services.Load;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Infrastructure.Common.BlprModels;
using Belnedex.Revit.Infrastructure.Common.ClosedXML;
using Belnedex.Revit.Infrastructure.Common.Repositories;
using Belnedex.Revit.Infrastructure.Revit.Logics;
using Belnedex.Revit.Infrastructure.Revit.Services.Family;
using Belnedex.Revit.Infrastructure.Revit.Services.FamilySymbol;
using Belnedex.Revit.Infrastructure.Revit.Services.Location;
using Belnedex.Revit.Infrastructure.Revit.Services.Parameter;
using Belnedex.Revit.Infrastructure.Revit.Services.UnitOfWork;
using Belnedex.Revit.Infrastructure.Revit.UseCases;
using Belnedex.Revit.TestModel;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Belnedex.Revit.Infrastructure.Tests;

/// <summary>
/// The stand-in project with its key file in a local folder, and the services wired as 003's factories wire them.
/// </summary>
public sealed class Site : StandInProject
{
    /// <summary>
    /// The key file is named after the catalog id and sits in keys under Dir, the folder
    /// FamilyFileKeyRepository is given.
    /// </summary>
    public Site() : base("hd-infra-")
    {
        Directory.CreateDirectory(Path.Combine(Dir, "keys"));
        File.WriteAllText(Path.Combine(Dir, "keys", Catalog + ".json"), KeyFile);
    }

    /// <summary>
    /// Writes one AC-1 equipment row tied to the project's Space and Level by unique id.
    /// specParameterKey and catalog let a test break a single step.
    /// </summary>
    public string Blpr(string specParameterKey = "ALL_MODEL_MODEL", string catalog = null) =>
        WriteBlpr("", specParameterKey, catalog ?? Catalog.ToString(), Equipment("AC-1", 2, Space.UniqueId, Level.UniqueId));

    /// <summary>
    /// Keys come only from the keys folder, because NoDownloader throws. Family files come only
    /// from the Rug generic repository named in the option.
    /// </summary>
    private FamilyFileFactory FileFactory(ParameterFactory parameterFactory)
    {
        var option = new OptionEntity(InstallationOffsetCollection.CreateDefault()) { RugFamilyDirectoryPath = Rug };
        return new FamilyFileFactory(parameterFactory, new FamilyFileKeyRepository(new NoDownloader(), new DirectoryInfo(Path.Combine(Dir, "keys"))),
            new AggregatedFamilyFileRepository(new IFamilyFileRepository[] { new RugGenericFamilyFileRepository(option) }),
            new AddFamilyParameterFinder(), new SaveProcessedFamilyUseCase(Doc));
    }

    /// <summary>
    /// Both built-in and shared definitions are looked up in the same document.
    /// </summary>
    private ParameterFactory Parameters(BIPKeyFactory keys) => new(new BuiltinParamDefinitionRepository(Doc), new SharedParamDefinitionRepository(Doc), keys);

    /// <summary>As SyraNex's ImportServiceFactory; the space parameter step (PeldaTo) is passed through.</summary>
    public ImportService Import()
    {
        // The same BIPKeyFactory goes to the parameter factory and to BlprQueryContainer, so keys
        // read from the file and keys on parameters come from one factory.
        var keys = new BIPKeyFactory();
        var parameterFactory = Parameters(keys);
        var families = new FamilyRepository(Doc);
        var symbols = new FamilySymbolFinder(Doc);
        // Every use case works on the same Doc. The first test expects the "import" transaction
        // group to take back families already loaded when a later step throws.
        return new ImportService(NullLogger<ImportService>.Instance, new RevitTransactionGroup(Doc, "import"), path => path,
            new BlprQueryContainer(keys), parameterFactory, FileFactory(parameterFactory), new LoadProcessedFamilyUseCase(Doc, families, families),
            families, symbols, new DetectNewFamilySymbolUseCase(Doc, symbols, new FamilySymbolDuplicator(Doc)),
            new SpaceFinder(Doc), new FloorFinder(Doc), new HostOffsetCalculator(new Options()), new PointsOutOfSpaceGetter(Doc),
            new PlotEquipmentUseCase(Doc), new WriteInstanceParametersUseCase(Doc));
    }

    private sealed class NoDownloader : IFileDownloader
    {
        /// <summary>
        /// Any download attempt throws, so a key that is missing locally cannot be fetched.
        /// </summary>
        public FileInfo Download(string fileName) => throw new InvalidOperationException("no server in tests: " + fileName);
    }

    private sealed class Options : IOptionEntityRepository
    {
        /// <summary>
        /// Returns fresh default offsets on each Find; Save keeps nothing.
        /// </summary>
        public OptionEntity Find() => new(InstallationOffsetCollection.CreateDefault());
        public void Save(OptionEntity option) { }
    }
}

public class ImportTests
{
    [Fact]
    public void Import_rolls_everything_back_when_a_step_throws()
    {
        using var site = new Site();

        // ALL_MODEL_COST is on no element, so its definition is not found and the type step throws after the load.
        var e = Assert.Throws<InvalidOperationException>(() => site.Import().Import(site.Blpr(specParameterKey: "ALL_MODEL_COST")));

        // The outer InvalidOperationException wraps the NotSupportedException from the failing
        // step. The asserts that follow check that neither the AC nor the AC_Src family and no
        // instance remain.
        Assert.IsType<NotSupportedException>(e.InnerException);
        Assert.Null(site.FamilyNamed("AC"));
        Assert.Null(site.FamilyNamed("AC_Src"));
        Assert.Empty(site.Instances);
    }

    [Fact]
    public void Import_skips_a_family_missing_from_the_key_file_and_commits_the_rest()
    {
        using var site = new Site();
        const string catalog = "9d1c0c35-5f47-4a3e-8a8e-5a0f5d9b7c11";
        // An empty JSON array lists no family, so AC is skipped and Import must still return
        // without throwing.
        File.WriteAllText(Path.Combine(site.Dir, "keys", catalog + ".json"), "[]");

        site.Import().Import(site.Blpr(catalog: catalog));

        Assert.Null(site.FamilyNamed("AC"));
        Assert.Empty(site.Instances);
    }
}
