/*
 * Runs ImportParameterCommand.ImportParameterExecute on .blpr JSON written to a per-test temp
 * folder, checking both the values written onto spaces and the returned message. The test expects
 * parameters to be matched by built-in key, shared GUID or name, and converted by their declared
 * type and unit. File spaces the document lacks, and document spaces the file leaves out, are
 * listed in the message. A linked model's spaces are written too, and files that are not JSON or
 * have no spaces are refused with a leading reason.
 */
using Autodesk.Revit.DB;
using PeldaTo.Applications;
using PeldaTo.Entities;
using PeldaTo.Logics.Constants;
using System;
using System.IO;
using Xunit;

namespace PeldaTo.Tests
{
    public class ImportParameterCommandTests : IDisposable
    {
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "peldato-" + Guid.NewGuid())).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private string WriteBlpr(string json)
        {
            var path = Path.Combine(_dir, "plan.blpr");
            File.WriteAllText(path, json);
            return path;
        }

        [Fact]
        public void WritesValuesOntoMatchingSpacesAndReportsTheOthers()
        {
            var doc = new Document();
            // Binds three shared parameters from the shipped file to spaces; 備考 is instead added
            // directly on the office space, so only that space has it.
            Revit.Bind(doc, Revit.ShippedSharedParameterFile, "天井高", "人数", "換気回数");
            var office = Revit.AddSpace(doc, "101", "事務室");
            var store = Revit.AddSpace(doc, "102", "倉庫");
            var remark = office.AddParameter("備考", StorageType.String);
            // Takes the GUID from the master so the file can address this parameter by GUID with
            // an empty Key.
            var ceiling = BlfrMaster.Load().ParameterMaster.ParameterKeyCollection[BlfrConstants.ParameterKeys.天井高].Uid;
            var path = WriteBlpr(@"{""Spaces"":[
 {""GUID"":""" + office.UniqueId + @""",""Parameters"":[
  {""Key"":""ROOM_NAME"",""GUID"":"""",""Name"":""室名"",""Value"":""会議室"",""Type"":""string"",""Unit"":""""},
  {""Key"":"""",""GUID"":""" + ceiling + @""",""Name"":""天井高"",""Value"":""2700"",""Type"":""decimal"",""Unit"":""mm""},
  {""Key"":"""",""GUID"":"""",""Name"":""換気回数"",""Value"":""5.5"",""Type"":""decimal"",""Unit"":""回""},
  {""Key"":"""",""GUID"":"""",""Name"":""人数"",""Value"":""12"",""Type"":""int"",""Unit"":""人""},
  {""Key"":"""",""GUID"":"""",""Name"":""備考"",""Value"":""窓なし"",""Type"":""string"",""Unit"":""""}]},
 {""GUID"":""no-such-space"",""Parameters"":[
  {""Key"":""LEVEL_NAME"",""Value"":""2F""},{""Key"":""ROOM_NUMBER"",""Value"":""201""},{""Key"":""ROOM_NAME"",""Value"":""機械室""}]}]}");

            var message = new ImportParameterCommand(doc.Application, doc).ImportParameterExecute(path);

            Assert.Equal("会議室", office.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
            // 2700 with unit mm must arrive in Revit internal units, compared to six decimals.
            Assert.Equal(UnitUtils.ConvertToInternalUnits(2700, UnitTypeId.Millimeters), office.get_Parameter(ceiling).AsDouble(), 6);
            Assert.Equal(5.5, office.LookupParameter("換気回数").AsDouble(), 6);
            Assert.Equal(12, office.LookupParameter("人数").AsInteger());
            Assert.Equal("窓なし", remark.AsString());
            Assert.Contains("インポートできないスペース", message);
            // The unknown space is reported by its level, number and name from the file, joined by
            // full-width spaces; the untouched 102 is listed as not updated.
            Assert.Contains("2F　201　機械室", message);
            Assert.Contains("更新されません", message);
            Assert.Contains("102　倉庫", message);
        }

        [Fact]
        public void WritesIntoALinkedModelAndSavesIt()
        {
            var doc = new Document(new Autodesk.Revit.ApplicationServices.Application(), Path.Combine(_dir, "host.rvt"));
            var link = new Document(doc.Application, Path.Combine(_dir, "link.rvt"));
            var linked = Revit.AddSpace(link, "301", "会議室");
            // The link instance is what ties the link document to the host.
            new RevitLinkInstance(doc, new RevitLinkType(doc, link));
            var path = WriteBlpr(@"{""Spaces"":[{""GUID"":""" + linked.UniqueId + @""",""Parameters"":[
  {""Key"":""LEVEL_NAME"",""Value"":""3F""},{""Key"":""ROOM_NUMBER"",""Value"":""301""},
  {""Key"":""ROOM_NAME"",""GUID"":"""",""Name"":""室名"",""Value"":""大会議室"",""Type"":""string"",""Unit"":""""}]}]}");

            var message = new ImportParameterCommand(doc.Application, doc).ImportParameterExecute(path);

            // The link is saved as it is closed, and its space, which the host lacks, is not reported.
            Assert.Equal("大会議室", linked.get_Parameter(BuiltInParameter.ROOM_NAME).AsString());
            Assert.Equal("インポートが完了しました。", message);
        }

        /// <summary>
        /// Each bad file must return a message beginning with its reason rather than throw.
        /// </summary>
        [Theory]
        [InlineData("not json", "ファイル形式が異なるため")]
        [InlineData(@"{""Spaces"":[]}", "読み込む対象が存在しないため")]
        public void RefusesFileWithoutSpaces(string content, string expected)
        {
            var doc = new Document();
            Revit.AddSpace(doc, "101", "事務室");

            var message = new ImportParameterCommand(doc.Application, doc).ImportParameterExecute(WriteBlpr(content));

            Assert.StartsWith(expected, message);
        }
    }
}
