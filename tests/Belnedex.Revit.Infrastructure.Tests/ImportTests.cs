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
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;
using Space = Autodesk.Revit.DB.Mechanical.Space;

namespace Belnedex.Revit.Infrastructure.Tests;

/// <summary>
/// A project on the Revit stand-in (a level, a 20 ft square space, the shared parameter 機器番号), a RUG folder with
/// one family file "AC_Src" (type "Base", built-in type parameter Model, shared instance parameter 機器番号),
/// a key file naming it for catalog/group AC/category 1, and the services wired as 003's factories wire them.
/// </summary>
public sealed class Site : IDisposable
{
    public static readonly Guid NumberGuid = Guid.Parse("6f1d9a52-0d55-4d4c-9b8a-1c2e3f405162");
    public static readonly Guid Catalog = Guid.Parse("0b6f5f4e-4a7e-4f47-9f0e-2a3b4c5d6e7f");
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "hd-infra-" + Guid.NewGuid().ToString("N"));
    public readonly Autodesk.Revit.ApplicationServices.Application App = new();
    public readonly Document Doc;
    public readonly Level Level;
    public readonly Space Space;

    public Site()
    {
        Directory.CreateDirectory(Path.Combine(Dir, "rug"));
        Directory.CreateDirectory(Path.Combine(Dir, "keys"));
        App.SharedParametersFilename = Path.Combine(Dir, "shared.txt");
        File.WriteAllText(App.SharedParametersFilename, string.Join("\r\n",
            "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME", "GROUP\t1\tEquipment",
            "*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\tHIDEWHENNOVALUE",
            $"PARAM\t{NumberGuid}\t機器番号\tTEXT\t\t1\t1\t\t1\t0", ""));
        Doc = new Document(App);
        using (var t = new Transaction(Doc, "setup"))
        {
            t.Start();
            Level = new Level(Doc, "1F", 0);
            Space = new Space(Doc, Level, "101", "Office", new XYZ(10, 10, 0))
            { BoundingBox = new BoundingBoxXYZ { Min = new XYZ(0, 0, 0), Max = new XYZ(20, 20, 10) }, UnboundedHeight = 9 };
            var definition = App.OpenSharedParameterFile().Groups.get_Item("Equipment").Definitions.get_Item("機器番号");
            SharedParameterElement.Create(Doc, (ExternalDefinition)definition);
            t.Commit();
        }

        // The family file: the stand-in reads no .rfa, so its content is a family document registered under the
        // paths the import reads it from (the RUG file, and the alias copy the load makes in the temp folder).
        var scratch = new Document(App);
        var family = new Family(scratch, "AC_Src", BuiltInCategory.OST_MechanicalEquipment);
        family.AddFamilyParameter("Model", SpecTypeId.String.Text, false, builtInParameter: BuiltInParameter.ALL_MODEL_MODEL);
        family.AddFamilyParameter("機器番号", SpecTypeId.String.Text, true, NumberGuid);
        new FamilySymbol(scratch, family, "Base");
        var familyDocument = scratch.EditFamily(family);
        var rfa = Path.Combine(Dir, "rug", "AC_Src.rfa");
        File.WriteAllText(rfa, "family");
        App.RegisterDocument(rfa, familyDocument);
        App.RegisterDocument(Path.Combine(Path.GetTempPath(), "AC.rfa"), familyDocument);
        File.WriteAllText(Path.Combine(Dir, "keys", Catalog + ".json"), "[{\"GroupKey\":\"AC\",\"CategoryCode\":1,\"FamilyFile\":\"AC_Src\"}]");
    }

    public string Blpr(string specParameterKey = "ALL_MODEL_MODEL", string catalog = null)
    {
        var path = Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".blpr");
        var equipment = $"{{\"GUID\":\"{Guid.NewGuid()}\",\"MachineNumber\":\"AC-1\",\"Name\":\"室内機\",\"SpecUID\":\"S1\",\"InstallationType\":2,\"SpaceGUID\":\"{Space.UniqueId}\",\"LevelGUID\":\"{Level.UniqueId}\",\"Parameters\":[{{\"Key\":\"INVALID\",\"GUID\":\"{NumberGuid}\",\"Name\":\"機器番号\",\"Value\":\"AC-1\",\"Type\":\"string\"}}]}}";
        File.WriteAllText(path, "{\"Spaces\":[],"
            + $"\"Families\":[{{\"Name\":\"AC\",\"CatalogUid\":\"{catalog ?? Catalog.ToString()}\",\"GroupKey\":\"AC\",\"CategoryCode\":1}}],"
            + $"\"Specs\":[{{\"UID\":\"S1\",\"FamilyName\":\"AC\",\"SymbolName\":\"AC-10kW\",\"Parameters\":[{{\"Key\":\"{specParameterKey}\",\"Name\":\"Model\",\"Value\":\"X-100\",\"Type\":\"string\"}}]}}],"
            + $"\"Equipments\":[{equipment}]}}");
        return path;
    }

    private FamilyFileFactory FileFactory(ParameterFactory parameterFactory)
    {
        var option = new OptionEntity(InstallationOffsetCollection.CreateDefault()) { RugFamilyDirectoryPath = Path.Combine(Dir, "rug") };
        return new FamilyFileFactory(parameterFactory, new FamilyFileKeyRepository(new NoDownloader(), new DirectoryInfo(Path.Combine(Dir, "keys"))),
            new AggregatedFamilyFileRepository(new IFamilyFileRepository[] { new RugGenericFamilyFileRepository(option) }),
            new AddFamilyParameterFinder(), new SaveProcessedFamilyUseCase(Doc));
    }

    private ParameterFactory Parameters(BIPKeyFactory keys) => new(new BuiltinParamDefinitionRepository(Doc), new SharedParamDefinitionRepository(Doc), keys);

    /// <summary>As SyraNex's ImportServiceFactory; the space parameter step (PeldaTo) is passed through.</summary>
    public ImportService Import()
    {
        var keys = new BIPKeyFactory();
        var parameterFactory = Parameters(keys);
        var families = new FamilyRepository(Doc);
        var symbols = new FamilySymbolFinder(Doc);
        return new ImportService(NullLogger<ImportService>.Instance, new RevitTransactionGroup(Doc, "import"), path => path,
            new BlprQueryContainer(keys), parameterFactory, FileFactory(parameterFactory), new LoadProcessedFamilyUseCase(Doc, families, families),
            families, symbols, new DetectNewFamilySymbolUseCase(Doc, symbols, new FamilySymbolDuplicator(Doc)),
            new SpaceFinder(Doc), new FloorFinder(Doc), new HostOffsetCalculator(new Options()), new PointsOutOfSpaceGetter(Doc),
            new PlotEquipmentUseCase(Doc), new WriteInstanceParametersUseCase(Doc));
    }

    /// <summary>As SyraNex's LoadServiceFactory.</summary>
    public Family FamilyNamed(string name) => new FilteredElementCollector(Doc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == name);

    public FamilyInstance[] Instances => new FilteredElementCollector(Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToArray();

    public void Dispose() => Directory.Delete(Dir, true);

    private sealed class NoDownloader : IFileDownloader
    {
        public FileInfo Download(string fileName) => throw new InvalidOperationException("no server in tests: " + fileName);
    }

    private sealed class Options : IOptionEntityRepository
    {
        public OptionEntity Find() => new(InstallationOffsetCollection.CreateDefault());
        public void Save(OptionEntity option) { }
    }
}

public class ImportTests
{
    [Fact]
    public void Import_loads_the_family_duplicates_the_type_places_the_equipment_and_writes_its_parameters()
    {
        using var site = new Site();

        site.Import().Import(site.Blpr());

        var family = site.FamilyNamed("AC");
        Assert.NotNull(family);
        var symbol = family.GetFamilySymbolIds().Select(id => (FamilySymbol)site.Doc.GetElement(id)).Single(s => s.Name == "AC-10kW");
        Assert.Equal("X-100", symbol.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL).AsString());
        var instance = Assert.Single(site.Instances);
        Assert.Same(symbol, instance.Symbol);
        Assert.Equal(site.Level.Id, instance.LevelId);
        var point = ((LocationPoint)instance.Location).Point;
        Assert.Equal((10.0, 10.0, 0.0), (Math.Round(point.X, 6), Math.Round(point.Y, 6), Math.Round(point.Z, 6)));
        Assert.Equal("AC-1", instance.get_Parameter(Site.NumberGuid).AsString());
    }

    [Fact]
    public void Import_rolls_everything_back_when_a_step_throws()
    {
        using var site = new Site();

        // ALL_MODEL_COST is on no element, so its definition is not found and the type step throws after the load.
        var e = Assert.Throws<InvalidOperationException>(() => site.Import().Import(site.Blpr(specParameterKey: "ALL_MODEL_COST")));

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
        File.WriteAllText(Path.Combine(site.Dir, "keys", catalog + ".json"), "[]");

        site.Import().Import(site.Blpr(catalog: catalog));

        Assert.Null(site.FamilyNamed("AC"));
        Assert.Empty(site.Instances);
    }
}
