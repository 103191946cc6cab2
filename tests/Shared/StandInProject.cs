using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Space = Autodesk.Revit.DB.Mechanical.Space;

namespace Belnedex.Revit.TestModel
{
    /// <summary>
    /// The project both import suites build on the Revit stand-in: a level, a 20 ft square space, the shared parameter
    /// 機器番号, and in the RUG folder the family file "AC_Src" (type "Base", built-in type parameter Model, shared
    /// instance parameter 機器番号) that a key file names for catalog/group AC/category 1.
    /// </summary>
    public abstract class StandInProject : IDisposable
    {
        public static readonly Guid NumberGuid = Guid.Parse("6f1d9a52-0d55-4d4c-9b8a-1c2e3f405162");
        public static readonly Guid Catalog = Guid.Parse("0b6f5f4e-4a7e-4f47-9f0e-2a3b4c5d6e7f");
        public const string KeyFile = "[{\"GroupKey\":\"AC\",\"CategoryCode\":1,\"FamilyFile\":\"AC_Src\"}]";
        public readonly string Dir;
        public readonly Autodesk.Revit.ApplicationServices.Application App = new Autodesk.Revit.ApplicationServices.Application();
        public readonly Document Doc;
        public readonly Level Level;
        public readonly Space Space;

        public string Rug => Path.Combine(Dir, "rug");

        protected StandInProject(string folderPrefix)
        {
            Dir = Path.Combine(Path.GetTempPath(), folderPrefix + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Rug);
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

            // The family file in the RUG folder, saved from a family document as Revit saves one.
            var scratch = new Document(App);
            var family = new Family(scratch, "AC_Src", BuiltInCategory.OST_MechanicalEquipment);
            family.AddFamilyParameter("Model", SpecTypeId.String.Text, false, builtInParameter: BuiltInParameter.ALL_MODEL_MODEL);
            family.AddFamilyParameter("機器番号", SpecTypeId.String.Text, true, NumberGuid);
            new FamilySymbol(scratch, family, "Base");
            scratch.EditFamily(family).SaveAs(Path.Combine(Rug, "AC_Src.rfa"), new SaveAsOptions());
        }

        /// <summary>An equipment entry of a .blpr: type S1, its 機器番号 the machine number.</summary>
        public static string Equipment(string number, int installationType, string space, string level) =>
            $"{{\"GUID\":\"{Guid.NewGuid()}\",\"MachineNumber\":\"{number}\",\"Name\":\"室内機\",\"SpecUID\":\"S1\",\"InstallationType\":{installationType}," +
            $"\"SpaceGUID\":\"{space}\",\"LevelGUID\":\"{level}\",\"Parameters\":[{{\"Key\":\"INVALID\",\"GUID\":\"{NumberGuid}\",\"Name\":\"機器番号\",\"Value\":\"{number}\",\"Type\":\"string\"}}]}}";

        /// <summary>Writes a .blpr: the spaces given, the family AC of the catalog, its type AC-10kW (the spec parameter
        /// X-100), and the equipment given.</summary>
        public string WriteBlpr(string spaces, string specParameterKey, string catalog, params string[] equipments)
        {
            var path = Path.Combine(Dir, Guid.NewGuid().ToString("N") + ".blpr");
            File.WriteAllText(path, "{"
                + $"\"Spaces\":[{spaces}],"
                + $"\"Families\":[{{\"Name\":\"AC\",\"CatalogUid\":\"{catalog}\",\"GroupKey\":\"AC\",\"CategoryCode\":1}}],"
                + $"\"Specs\":[{{\"UID\":\"S1\",\"FamilyName\":\"AC\",\"SymbolName\":\"AC-10kW\",\"Parameters\":[{{\"Key\":\"{specParameterKey}\",\"Name\":\"Model\",\"Value\":\"X-100\",\"Type\":\"string\"}}]}}],"
                + $"\"Equipments\":[{string.Join(",", equipments)}]}}");
            return path;
        }

        public Family FamilyNamed(string name) => new FilteredElementCollector(Doc).OfClass(typeof(Family)).Cast<Family>().FirstOrDefault(f => f.Name == name);

        public FamilyInstance[] Instances => new FilteredElementCollector(Doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToArray();

        public string[] FamilyNames => new FilteredElementCollector(Doc).OfClass(typeof(Family)).Select(f => f.Name).ToArray();

        /// <summary>What an import of <c>Blpr</c> leaves: family AC alone loaded (not the library family it was made from),
        /// its type AC-10kW duplicated with the model written, and AC-1 alone placed on that type on the level, at the
        /// space's point.</summary>
        public void AssertAC1Placed()
        {
            Xunit.Assert.Equal(new[] { "AC" }, FamilyNames);
            var family = FamilyNamed("AC");
            var symbol = family.GetFamilySymbolIds().Select(id => (FamilySymbol)Doc.GetElement(id)).Single(s => s.Name == "AC-10kW");
            Xunit.Assert.Equal("X-100", symbol.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL).AsString());
            var instance = Xunit.Assert.Single(Instances);
            Xunit.Assert.Same(symbol, instance.Symbol);
            Xunit.Assert.Equal(Level.Id, instance.LevelId);
            Xunit.Assert.Equal("AC-1", instance.get_Parameter(NumberGuid).AsString());
            var point = ((LocationPoint)instance.Location).Point;
            Xunit.Assert.Equal((10.0, 10.0, 0.0), (Math.Round(point.X, 6), Math.Round(point.Y, 6), Math.Round(point.Z, 6)));
        }

        public virtual void Dispose() => Directory.Delete(Dir, true);
    }
}
