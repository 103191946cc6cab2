using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PeldaTo.Applications;
using PeldaTo.Entities;
using PeldaTo.Logics.Constants;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace PeldaTo.Tests
{
    public class AddSharedParametersCommandTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, kept apart
        /// by a GUID in its name. Dispose deletes it recursively.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "peldato-" + Guid.NewGuid())).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// Reads the older parameter list embedded in the assembly that holds CsvUtility, takes
        /// column 1 of each row as a GUID, and picks the row given by OldIndex.
        /// </summary>
        private static Guid OldGuid(string name)
            => CsvUtility.TryLoad("Old_SharedParameterList.dat", typeof(CsvUtility).Assembly, 0)
                .Select(row => new Guid(row[1])).ElementAt(OldIndex[name]);

        private static readonly Dictionary<string, int> OldIndex = new Dictionary<string, int> { { "天井高", 0 }, { "室内負荷_時刻別冷房SH", 11 } };

        [Fact]
        public void BindsMissingParametersAndKeepsValuesOfRenamedOnes()
        {
            var master = BlfrMaster.Load();
            // Looks up the current GUID for a key in the master data.
            Guid New(BlfrConstants.ParameterKeys key) => master.ParameterMaster.ParameterKeyCollection[key].Uid;
            var doc = new Document(new Application(), Path.Combine(_dir, "project.rvt"));
            // An older version's parameters, and a current one (人数) under another name.
            var oldFile = Revit.WriteSharedParameterFile(_dir,
                (OldGuid("天井高"), "天井高", "LENGTH"),
                (OldGuid("室内負荷_時刻別冷房SH"), "室内負荷_時刻別冷房SH", "TEXT"),
                (New(BlfrConstants.ParameterKeys.人数), "在室人数", "INTEGER"));
            Revit.Bind(doc, oldFile, "天井高", "室内負荷_時刻別冷房SH", "在室人数");
            var space = Revit.AddSpace(doc, "101", "事務室");
            Revit.InTransaction(doc, () =>
            {
                space.get_Parameter(OldGuid("天井高")).Set(9.5);
                // The hour:value pairs 9, 12, 14 and 16 should come out as "120.5;140;150.2;130".
                // The 14-hour value of 150.2 should also land, in watts, in its own hourly
                // parameter.
                space.get_Parameter(OldGuid("室内負荷_時刻別冷房SH")).Set("9:120.5_12:140_14:150.2_16:130");
                space.LookupParameter("在室人数").Set(12);
            });
            var questions = new List<string>();
            var notices = new List<string>();
            var command = new AddSharedParametersCommand(new UIApplication(doc.Application) { ActiveUIDocument = new UIDocument(doc) }, master)
            {
                // Every confirmation is answered yes and recorded. Notify and Stop both write to
                // notices.
                Confirm = (text, caption) => { questions.Add(text); return true; },
                Notify = (text, caption) => notices.Add(text),
                Stop = text => notices.Add(text),
            };

            command.Execute();

            // The second question names 在室人数, the current parameter that was bound under another
            // name.
            Assert.Equal(2, questions.Count);
            Assert.Contains("在室人数", questions[1]);
            // The older parameter's element is removed from the document, and the renamed binding
            // is gone from the space.
            Assert.Null(SharedParameterElement.Lookup(doc, OldGuid("天井高")));
            Assert.Null(space.LookupParameter("在室人数"));
            // Skip(1) leaves out the enum's first value. Every other key must be bound on the
            // space.
            var keys = Enum.GetValues(typeof(BlfrConstants.ParameterKeys)).Cast<BlfrConstants.ParameterKeys>().Skip(1).ToList();
            Assert.All(keys, key => Assert.NotNull(space.get_Parameter(New(key))));
            Assert.Equal(9.5, space.get_Parameter(New(BlfrConstants.ParameterKeys.天井高)).AsDouble());
            Assert.Equal(12, space.get_Parameter(New(BlfrConstants.ParameterKeys.人数)).AsInteger());
            Assert.Equal("120.5;140;150.2;130", space.get_Parameter(New(BlfrConstants.ParameterKeys.室内負荷_時刻別冷房SH)).AsString());
            // The value is compared in internal units after converting 150.2 from watts, to 6
            // decimal places.
            Assert.Equal(UnitUtils.ConvertToInternalUnits(150.2, UnitTypeId.Watts),
                space.get_Parameter(New(BlfrConstants.ParameterKeys.室内負荷_冷房SH_14時)).AsDouble(), 6);
            Assert.Contains(notices, n => n.StartsWith("共有パラメータ追加に成功しました"));

            // A second run finds everything in place.
            questions.Clear();
            notices.Clear();
            command.Execute();
            // On the second run only one question is asked, and the only notice says the shared
            // parameters are already added.
            Assert.Single(questions);
            Assert.Equal(new[] { "共有パラメータは追加済みです。" }, notices);
        }

        [Fact]
        public void ReportsAValueItCannotSetAsAFailure()
        {
            var doc = new Document(new Application(), Path.Combine(_dir, "project.rvt"));
            var space = Revit.AddSpace(doc, "101", "事務室");

            Revit.InTransaction(doc, () =>
            {
                // Both the space's area parameter and a null parameter give false rather than
                // throwing.
                Assert.False(PeldaTo.Services.ParameterUtilities.TrySetValueToParameter(space.get_Parameter(BuiltInParameter.ROOM_AREA), 1.0));
                Assert.False(PeldaTo.Services.ParameterUtilities.TrySetValueToParameter(null, 1.0));
            });
        }

        [Fact]
        public void LeavesASharedParameterFileItCannotReadAsItIs()
        {
            var doc = new Document(new Application(), Path.Combine(_dir, "project.rvt"));
            var file = Path.Combine(_dir, "shared.txt");
            // A PARAM row with no header lines before it.
            File.WriteAllText(file, "PARAM\tno header before this row\n");

            // With silent set, the file is refused with null and its text is left as it was.
            Assert.Null(PeldaTo.Services.SharedParameterUtilities.GetDefinitionFile(doc, file, silent: true));
            Assert.Equal("PARAM\tno header before this row\n", File.ReadAllText(file));
        }
    }
}
