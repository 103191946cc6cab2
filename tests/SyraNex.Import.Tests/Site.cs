using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.TestModel;
using SyraNex.Features.Option;

namespace SyraNex.Import.Tests
{
    /// <summary>
    /// The add-in started as OnStartup starts it (SystemData, web config, resource directory), with the user's data
    /// folder, the resource source folder and the RUG family folder of the test's own; and a project on the Revit
    /// stand-in: a level, a space, the shared parameter 機器番号, and the family file "AC_Src" (type "Base") that
    /// the key file in the resource source names for catalog/group AC/category 1.
    /// </summary>
    public sealed class Site : StandInProject
    {
        public string Source => Path.Combine(Dir, "source");
        public string UnitFile => Path.Combine(Dir, "Units.sys");

        public Site(bool blankSource = false) : base("syranex-import-")
        {
            Directory.CreateDirectory(Source);
            File.WriteAllText(UnitFile, "");
            File.WriteAllText(Path.Combine(Source, Catalog + ".json"), KeyFile);
            File.WriteAllText(Path.Combine(Source, "ParameterList.txt"), "list");

            // The user's data folder (local application data) is the test's own.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Dir, "data"));
            File.WriteAllText(Path.Combine(SystemData.ExecutePath, "Config", "SyraNexEnv.config"),
                "<configuration><appSettings><add key='ResourceSource' value='" + (blankSource ? "" : Source) + "' />" +
                "<add key='ParameterListFileName' value='ParameterList.txt' /></appSettings></configuration>");
            new SystemData(IntPtr.Zero);
            Application.SetRevitVersionNumber(App.VersionNumber);
            Application.LoadWebConfig();
            Application.CreateResourceDirectory();
            new SysemDataOptionRepository().Save(new OptionEntity(InstallationOffsetCollection.CreateDefault())
            {
                TessellateMax = 1000m,
                UnitFilePath = UnitFile,
                RugFamilyDirectoryPath = Rug,
            });
        }

        /// <summary>
        /// A .blpr: the space's name, the family AC, its type AC-10kW (Model X-100), the equipment AC-1 (floor-standing)
        /// in the space, and AC-2 (no installation type) in a space and on a level the document does not hold.
        /// </summary>
        public string Blpr() => WriteBlpr(
            $"{{\"GUID\":\"{Space.UniqueId}\",\"Parameters\":[{{\"Key\":\"ROOM_NAME\",\"GUID\":\"\",\"Name\":\"室名\",\"Value\":\"会議室\",\"Type\":\"string\",\"Unit\":\"\"}}]}}",
            "ALL_MODEL_MODEL", Catalog.ToString(),
            Equipment("AC-1", 2, Space.UniqueId, Level.UniqueId), Equipment("AC-2", 0, "no-such-space", "no-such-level"));

        /// <summary>
        /// The view models' path setter also asks WPF's CommandManager to requery, which Mono lacks (PresentationCore):
        /// the tests set the field that setter sets, as a chosen file would.
        /// </summary>
        public static void ChooseFile(object viewModel, string path) =>
            viewModel.GetType().GetField("_selectedBlprFilePath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(viewModel, path);

        public override void Dispose()
        {
            base.Dispose();
            File.Delete(Path.Combine(Path.GetTempPath(), Catalog + ".json")); // the key file as the import downloads it
        }
    }
}
