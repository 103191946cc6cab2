using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using SyraNex.Features.Option;
using Space = Autodesk.Revit.DB.Mechanical.Space;

namespace SyraNex.Import.Tests
{
    /// <summary>
    /// The add-in started as OnStartup starts it (SystemData, web config, resource directory), with the user's data
    /// folder, the resource source folder and the RUG family folder of the test's own; and a project on the Revit
    /// stand-in: a level, a space, the shared parameter 機器番号, and the family file "AC_Src" (type "Base") that
    /// the key file in the resource source names for catalog/group AC/category 1.
    /// </summary>
    public sealed class Site : IDisposable
    {
        public static readonly Guid NumberGuid = Guid.Parse("6f1d9a52-0d55-4d4c-9b8a-1c2e3f405162");
        public static readonly Guid Catalog = Guid.Parse("0b6f5f4e-4a7e-4f47-9f0e-2a3b4c5d6e7f");
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "syranex-import-" + Guid.NewGuid().ToString("N"));
        public readonly Autodesk.Revit.ApplicationServices.Application App = new Autodesk.Revit.ApplicationServices.Application();
        public readonly Document Doc;
        public readonly Level Level;
        public readonly Space Space;

        public string Source => Path.Combine(Dir, "source");
        public string Rug => Path.Combine(Dir, "rug");
        public string UnitFile => Path.Combine(Dir, "Units.sys");

        public Site(bool blankSource = false)
        {
            Directory.CreateDirectory(Source);
            Directory.CreateDirectory(Rug);
            File.WriteAllText(UnitFile, "");
            File.WriteAllText(Path.Combine(Source, Catalog + ".json"), "[{\"GroupKey\":\"AC\",\"CategoryCode\":1,\"FamilyFile\":\"AC_Src\"}]");
            File.WriteAllText(Path.Combine(Source, "ParameterList.txt"), "list");

            // The user's data folder (local application data) is the test's own.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Dir, "data"));
            File.WriteAllText(Path.Combine(SystemData.ExecutePath, "Config", "SyraNexEnv.config"),
                "<configuration><appSettings><add key='ResourceSource' value='" + (blankSource ? "" : Source) + "' />" +
                "<add key='ParameterListFileName' value='ParameterList.txt' /></appSettings></configuration>");
            new SystemData(IntPtr.Zero);
            Application.LoadWebConfig();
            Application.CreateResourceDirectory();
            new SysemDataOptionRepository().Save(new OptionEntity(InstallationOffsetCollection.CreateDefault())
            {
                TessellateMax = 1000m,
                UnitFilePath = UnitFile,
                RugFamilyDirectoryPath = Rug,
            });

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

            // The stand-in reads no .rfa: the family file's content is a family document registered under the paths the
            // import reads it from (the RUG file, and the copy under the family's name the load makes in the temp folder).
            var scratch = new Document(App);
            var family = new Family(scratch, "AC_Src", BuiltInCategory.OST_MechanicalEquipment);
            family.AddFamilyParameter("Model", SpecTypeId.String.Text, false, builtInParameter: BuiltInParameter.ALL_MODEL_MODEL);
            family.AddFamilyParameter("機器番号", SpecTypeId.String.Text, true, NumberGuid);
            new FamilySymbol(scratch, family, "Base");
            var familyDocument = scratch.EditFamily(family);
            var rfa = Path.Combine(Rug, "AC_Src.rfa");
            File.WriteAllText(rfa, "family");
            App.RegisterDocument(rfa, familyDocument);
            App.RegisterDocument(Path.Combine(Path.GetTempPath(), "AC.rfa"), familyDocument);
        }

        /// <summary>
        /// A .blpr: the space's name, the family AC, its type AC-10kW (Model X-100), the equipment AC-1 (floor-standing)
        /// in the space, and AC-2 (ceiling-hung) in a space and on a level the document does not hold.
        /// </summary>
        public string Blpr()
        {
            var path = Path.Combine(Dir, "plan.blpr");
            string Equipment(string number, int installationType, string space, string level) =>
                $"{{\"GUID\":\"{Guid.NewGuid()}\",\"MachineNumber\":\"{number}\",\"Name\":\"室内機\",\"SpecUID\":\"S1\",\"InstallationType\":{installationType}," +
                $"\"SpaceGUID\":\"{space}\",\"LevelGUID\":\"{level}\",\"Parameters\":[{{\"Key\":\"INVALID\",\"GUID\":\"{NumberGuid}\",\"Name\":\"機器番号\",\"Value\":\"{number}\",\"Type\":\"string\"}}]}}";
            File.WriteAllText(path, "{"
                + $"\"Spaces\":[{{\"GUID\":\"{Space.UniqueId}\",\"Parameters\":[{{\"Key\":\"ROOM_NAME\",\"GUID\":\"\",\"Name\":\"室名\",\"Value\":\"会議室\",\"Type\":\"string\",\"Unit\":\"\"}}]}}],"
                + $"\"Families\":[{{\"Name\":\"AC\",\"CatalogUid\":\"{Catalog}\",\"GroupKey\":\"AC\",\"CategoryCode\":1}}],"
                + "\"Specs\":[{\"UID\":\"S1\",\"FamilyName\":\"AC\",\"SymbolName\":\"AC-10kW\",\"Parameters\":[{\"Key\":\"ALL_MODEL_MODEL\",\"Name\":\"Model\",\"Value\":\"X-100\",\"Type\":\"string\"}]}],"
                + $"\"Equipments\":[{Equipment("AC-1", 2, Space.UniqueId, Level.UniqueId)},{Equipment("AC-2", 0, "no-such-space", "no-such-level")}]}}");
            return path;
        }

        public Family FamilyNamed(string name) => new FilteredElementCollector(Doc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == name);

        public FamilyInstance[] Instances => new FilteredElementCollector(Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToArray();

        /// <summary>
        /// The view models' path setter also asks WPF's CommandManager to requery, which Mono lacks (PresentationCore):
        /// the tests set the field that setter sets, as a chosen file would.
        /// </summary>
        public static void ChooseFile(object viewModel, string path) =>
            viewModel.GetType().GetField("_selectedBlprFilePath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(viewModel, path);

        public void Dispose()
        {
            Directory.Delete(Dir, true);
            File.Delete(Path.Combine(Path.GetTempPath(), Catalog + ".json")); // the key file as the import downloads it
        }
    }
}
