/*
 * Imports space parameter values from a JSON data file into the MEP spaces of the open Revit model
 * and of link files that it opens. The dialog overload only picks a file and shows the returned
 * text. The string overload deserializes a Root, collects the UniqueIds of every space in the host
 * and in loaded links, writes the host through WriteParameterFunc, then writes link files through
 * WriteParameters, and finally builds a report. Static lists shared by these methods record which
 * file spaces had no match and which Revit spaces were left untouched. They are cleared at the
 * start of each import, so two imports must not run at the same time. SetParameter converts each
 * value according to its declared type and unit before setting it.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using AlriDex.Common;
using Autodesk.Revit.ApplicationServices;
using Belnedex.Revit.FromBloop.Model;
using PeldaTo.Entities;
using PeldaTo.Logics.Constants;
using PeldaTo.Services;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;

using Parameter = Autodesk.Revit.DB.Parameter;
using Space = Autodesk.Revit.DB.Mechanical.Space;

namespace PeldaTo.Applications
{
    /// <summary>
    /// ファイルをインポートする
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ImportParameterCommand
    {
        #region フィールド

        /// <summary>
        /// Revitの<see cref="Application"/>を取得する
        /// </summary>
        private Application _RevitApplication;

        /// <summary>
        /// 書き込み先のドキュメント
        /// </summary>
        private Document _RevitDocument;

        /// <summary>
        /// インポートファイル拡張子
        /// </summary>
        private const string inputFileExtension = ".blpr";

        #endregion // フィールド

        #region コンストラクタ

        /// <summary>
        /// <see cref="ImportParameterCommand"/> の新しいインスタンスを生成します。
        /// </summary>
        /// <param name="revitApplication">Revitの<see cref="Application"/>を取得します。</param>
        /// <param name="revitDocument">書き込み先の<see cref="Autodesk.Revit.DB.Document"/></param>
        public ImportParameterCommand(Application revitApplication, Document revitDocument)
        {
            // The application is kept for opening unloaded link files in WriteParameters.
            _RevitApplication = revitApplication;
            // When this is null, both ImportParameterExecute overloads return at once without
            // doing anything.
            _RevitDocument = revitDocument;
        }

        #endregion // コンストラクタ

        /// <summary>
        /// リンクファイル名のリスト
        /// </summary>
        public static List<string> _LinkFileNameList = new List<string>();

        /// <summary>
        /// ファイルを選択してインポートし、結果を表示する
        /// </summary>
        /// <param name="ownerWindowHandle">ダイアログの親ウィンドウ</param>
        public void ImportParameterExecute(IntPtr ownerWindowHandle)
        {
            // With no document there is nothing to import into, so no file is asked for.
            if (_RevitDocument is null) { return; }

            // 読み込みファイル名
            string inputFileName = "";
            // The dialog is disposed as soon as the path has been read, before any import work
            // starts.
            using (var dialog = new CommonOpenFileDialog())
            {
                // ダイアログのタイトルを指定。
                dialog.Title = "ファイルを選択してください";
                // デフォルトの拡張子を指定。
                dialog.DefaultExtension = inputFileExtension.Substring(1);
                // ファイルの種類のフィルターとして分かりやすい名前と拡張子を指定。
                dialog.Filters.Add(new CommonFileDialogFilter("データファイル", "*.blpr"));
                // The all-files filter lets a file with another extension be chosen. Its content
                // is still checked when it is deserialized, and a file that does not match gives
                // the format warning.
                dialog.Filters.Add(new CommonFileDialogFilter("すべてのファイル", "*.*"));
                // ファイルが存在しない場合は警告を行う。
                dialog.EnsureFileExists = true;

                // Cancelling or closing the dialog leaves inputFileName empty, and the check below
                // then ends the method.
                if ((CommonFileDialogResult.Ok == dialog.ShowDialog(ownerWindowHandle)))
                {
                    // ParsingName is the shell's parsing name, which for a file system item is its
                    // full path; it is passed on to File.ReadAllText.
                    inputFileName = dialog.FileAsShellObject.ParsingName;
                }
            }

            // 読み込みファイル名が無い場合。
            if (string.IsNullOrEmpty(inputFileName)) { return; }

            // The string overload does the whole import. A null result means there was nothing to
            // import into, so no box is shown.
            string message = ImportParameterExecute(inputFileName);
            if (message != null)
            {
                // Only the exact completion text gets the information icon. Every other returned
                // text is shown as a warning, including the format warning, the empty-file warning
                // and the skipped-space report.
                MessageBoxUtility.MessageBox(message, importMessage, System.Windows.MessageBoxButton.OK,
                    message == completedMessage ? System.Windows.MessageBoxImage.Information : System.Windows.MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// ファイルをインポートする
        /// </summary>
        /// <param name="inputFileName">.blprファイルのパス</param>
        /// <returns>表示するメッセージ（完了、または警告）。ドキュメントが無い場合はnull</returns>
        public string ImportParameterExecute(string inputFileName)
        {
            Document revitDocument = _RevitDocument;
            // Checked again here because this overload is public and can be called without going
            // through the dialog.
            if (revitDocument is null) { return null; }

            // UnitTypeCollection
            _UnitTypeCollection = UnitTypeCollection.Load();
            // This static list is cleared at the start of every import. The unit collection is
            // reloaded just before this line because SetParameter reads it for every decimal
            // value.
            _LinkFileNameList.Clear();

            // MaxJsonLength is raised to int.MaxValue so that the serializer's default length
            // limit does not reject a large export.
            var serializer = new JavaScriptSerializer();
            // jsonの最大値
            serializer.MaxJsonLength = int.MaxValue;

            string bloopdata = File.ReadAllText(inputFileName);
            Root root = null;
            try
            {
                // Any parse failure is caught and a warning is returned, so nothing
                // is written.
                root = serializer.Deserialize<Root>(bloopdata);
            }
            catch
            {
                // ファイル形式が違ったので何もしない
                return "ファイル形式が異なるため、インポートできません。";
            }

            // A null root falls through to the final return null, which the dialog overload treats
            // as nothing to show.
            if (root != null)
            {
                // An empty Spaces list ends the import with a warning before any transaction is
                // started.
                if (0 == root.Spaces.Count)
                {
                    // 読み込み対象が無いので
                    return "読み込む対象が存在しないため、インポートできません。";
                }

                // These collections are static and shared with WriteParameterFunc, so they must be
                // cleared before the new run fills them.
                _Messages.Clear();
                // _Messages and _MessageSpaceGUIDs are parallel lists: the message at index i
                // belongs to the GUID at the same index. They are therefore cleared together,
                // along with the imported set and the remaining-space list.
                _MessageSpaceGUIDs.Clear();
                _ImportedSpaceGUIDs.Clear();
                _SpaceUIds.Clear();
                // スペースを取得
                FilteredElementCollector spacefilterdElementCollector = new FilteredElementCollector(revitDocument);
                // _SpaceUIds starts as the UniqueId of every space in the host. WriteParameterFunc
                // removes each one it updates, so after writing the list holds the spaces the file
                // did not reach.
                IList<Element> spaceelements = spacefilterdElementCollector.OfCategory(BuiltInCategory.OST_MEPSpaces).ToElements();
                foreach (Space space in spaceelements)
                {
                    _SpaceUIds.Add(space.UniqueId);
                }

                // リンクファイルを取得
                FilteredElementCollector linkInstancesfilterdElementCollector = new FilteredElementCollector(revitDocument);
                // WhereElementIsNotElementType keeps the link instances and drops the link types,
                // which the loop below could not cast to RevitLinkInstance.
                IList<Element> linkinstanceelements = linkInstancesfilterdElementCollector.OfCategory(BuiltInCategory.OST_RvtLinks).WhereElementIsNotElementType().ToElements();
                foreach (RevitLinkInstance revitLinkInstance in linkinstanceelements)
                {
                    // GetLinkDocument gives null for a link that is not loaded, and such an
                    // instance adds nothing to the list.
                    Document linkRevitDocument = revitLinkInstance.GetLinkDocument();
                    if (linkRevitDocument is null) { continue; }
                    FilteredElementCollector linkspacefilterdElementCollector = new FilteredElementCollector(linkRevitDocument);
                    IList<Element> linkspaceelements = linkspacefilterdElementCollector.OfCategory(BuiltInCategory.OST_MEPSpaces).ToElements();
                    foreach (Space linkspace in linkspaceelements)
                    {
                        string linkspaceUniqueId = linkspace.UniqueId;
                        // The same link can be placed more than once, so an id that is already
                        // listed is not added again and the list holds no duplicates.
                        if (_SpaceUIds.Contains(linkspaceUniqueId) == false)
                        {
                            _SpaceUIds.Add(linkspace.UniqueId);
                        }
                    }
                }

                // スペースへ書き込む
                this.WriteParameterFunc(root, revitDocument);
                // リンクファイルへも書き込む
                this.WriteParameters(root, revitDocument);

                // 何かしら表示する
                if (0 < _Messages.Count || 0 < _SpaceUIds.Count)
                {
                    // A report is built when some file spaces matched no Revit space or some Revit
                    // spaces were not updated; otherwise the completion text is returned.
                    string message = "";
                    if (0 < _Messages.Count)
                    {
                        message = "・Revitにインポートできないスペースがありました。";
                        // Each section lists at most five entries. With seven messages, for
                        // example, indices 0 to 4 are added, and index 5 adds the trailing marker
                        // and stops the loop.
                        for (int i = 0; i < _Messages.Count; i++)
                        {
                            if (5 <= i)
                            {
                                message += "\n...他";
                                break;
                            }
                            message += "\n" + _Messages[i];
                        }
                    }
                    if (0 < _SpaceUIds.Count)
                    {
                        // A blank line separates the two sections, but only when the first section
                        // was written.
                        if ("" != message)
                        {
                            message += "\n" + "\n";
                        }

                        message += "・以下のRevitのスペースは更新されません。";
                        for (int i = 0; i < _SpaceUIds.Count; i++)
                        {
                            if (5 <= i)
                            {
                                message += "\n...他";
                                break;
                            }
                            // Ids are resolved in the host document only. An id that does not
                            // resolve there is skipped, while the counter i still advances toward
                            // the five-entry limit.
                            Space space = revitDocument.GetElement(_SpaceUIds[i]) as Space;
                            if (space is null) { continue; }
                            Parameter parameter = space.get_Parameter(BuiltInParameter.ROOM_NUMBER);
                            string levelroomname = "";
                            if (parameter is object)
                            {
                                levelroomname += parameter.AsValueString();
                            }
                            parameter = space.get_Parameter(BuiltInParameter.ROOM_NAME);
                            if (parameter is object)
                            {
                                levelroomname += "　" + parameter.AsString();
                            }
                            parameter = space.get_Parameter(BuiltInParameter.ROOM_LEVEL_NAME);
                            if (parameter is object)
                            {
                                levelroomname += "　" + parameter.AsString();
                            }
                            message += "\n" + levelroomname;
                        }
                    }
                    return message;
                }
                else
                {
                    return completedMessage;
                }
            }
            return null;
        }

        /// <summary>
        /// 共通パラメータを設定する
        /// </summary>
        /// <param name="data"><see cref="Root"/></param>
        /// <param name="revitDocument"><see cref="Document"/></param>
        public void WriteParameters(Root data, Document revitDocument)
        {
            // The returned dictionary maps each unloaded link's ElementId to its file path. The
            // same dictionary is handed back at the end to reload those links.
            Dictionary<ElementId, string> unloadlinkdocs = RevitUtilities.UnloadLinkDocuments(revitDocument);

            // リンクファイルなど
            foreach (var linkRevitDocumentPath in unloadlinkdocs.Values)
            {
                // Each link file is opened as a document of its own, so the writes for it run in
                // that document's own transaction inside WriteParameterFunc.
                using (Document doc = _RevitApplication.OpenDocumentFile(linkRevitDocumentPath))
                {
                    WriteParameterFunc(data, doc);
                    // The recursive call repeats the unload, write and reload cycle for links
                    // nested inside this link file, depth first, before this file is closed.
                    this.WriteParameters(data, doc);
                    // Close(true) saves the file, so the written values are on disk before its
                    // link is reloaded into the host.
                    doc.Close(true);
                }
            }

            RevitUtilities.LoadLinkDocuments(revitDocument, unloadlinkdocs);
        }

        /// <summary>
        /// 書き込む
        /// </summary>
        /// <param name="data"><see cref="Root"/></param>
        /// <param name="document"><see cref="Document"/></param>
        public bool WriteParameterFunc(Root data, Document document)
        {
            bool isRevision = false;

            // One transaction covers every file space for this document and is committed once at
            // the end, so all updates for the document are applied together.
            using (var transaction = new Transaction(document, "スペースパラメータを更新"))
            {
                transaction.Start();
                foreach (Belnedex.Revit.FromBloop.Model.Space space in data.Spaces)
                {
                    // The file's GUID is used as a Revit UniqueId. The lookup gives null when the
                    // document has no such element or the element is not a Space.
                    Autodesk.Revit.DB.Mechanical.Space revitSpace = document.GetElement(space.GUID) as Autodesk.Revit.DB.Mechanical.Space;
                    if (revitSpace is object)
                    {
                        // 更新対象外に入っていたら消す
                        _SpaceUIds.Remove(space.GUID);
                        // Marking the GUID as imported stops later documents from reporting it as
                        // missing. Any message recorded for it by an earlier document is removed
                        // by index from both parallel lists. For example, a space missing from the
                        // host but found in a link file gets a message in the host pass, and that
                        // message is dropped in the link pass.
                        _ImportedSpaceGUIDs.Add(space.GUID);
                        int messageIndex = _MessageSpaceGUIDs.IndexOf(space.GUID);
                        if (0 <= messageIndex)
                        {
                            _MessageSpaceGUIDs.RemoveAt(messageIndex);
                            _Messages.RemoveAt(messageIndex);
                        }

                        // Each value finds its Revit parameter in this order: first a Key naming
                        // an OriginalBuiltInParameter member other than INVALID, then a non-empty
                        // shared-parameter GUID, then the parameter name. A value that finds no
                        // parameter is skipped.
                        foreach (Belnedex.Revit.FromBloop.Model.ParameterValue parameter in space.Parameters)
                        {
                            // 組込パラメータボタンかどうか
                            if (Enum.TryParse(parameter.Key, out OriginalBuiltInParameter originalBuiltInParameter) && OriginalBuiltInParameter.INVALID != originalBuiltInParameter)
                            {
                                // The cast keeps the numeric value, so an OriginalBuiltInParameter
                                // member must share its number with the BuiltInParameter it is
                                // meant to select.
                                BuiltInParameter builtInParameter = (BuiltInParameter)originalBuiltInParameter;
                                Parameter revitParameter = revitSpace.get_Parameter(builtInParameter);
                                if (revitParameter != null)
                                {
                                    SetParameter(revitParameter, parameter);
                                }
                            }
                            // GUIDが入っている場合はGUIDで探す
                            else if ("" != parameter.GUID)
                            {
                                Guid parameterGUID = new Guid(parameter.GUID);
                                Parameter revitParameter = revitSpace.get_Parameter(parameterGUID);
                                if (revitParameter != null)
                                {
                                    SetParameter(revitParameter, parameter);
                                }
                            }
                            // GUIDが無い場合は名前で探す
                            else
                            {
                                // LookupParameter returns the first parameter with this name, so
                                // when several parameters share a name only one of them is
                                // written.
                                Parameter revitParameter = revitSpace.LookupParameter(parameter.Name);
                                if (revitParameter != null)
                                {
                                    SetParameter(revitParameter, parameter);
                                }
                            }
                        }
                    }
                    else
                    {
                        // 更新対象外の表示分に追加
                        if (!_ImportedSpaceGUIDs.Contains(space.GUID) && !_MessageSpaceGUIDs.Contains(space.GUID))
                        {
                            // A space that no document has matched so far, and that has no message
                            // yet, gets one line built from its LEVEL_NAME, ROOM_NUMBER and
                            // ROOM_NAME values in that order. A space missing from both the host
                            // and the links is therefore reported once.
                            Belnedex.Revit.FromBloop.Model.ParameterValue levelname = space.Parameters.FirstOrDefault(x => x.Key == "LEVEL_NAME");
                            string levelroomname = "";
                            if (levelname is object)
                            {
                                levelroomname += levelname.Value;
                            }
                            levelroomname += "　" + space.Parameters.FirstOrDefault(x => x.Key == "ROOM_NUMBER").Value;
                            levelroomname += "　" + space.Parameters.FirstOrDefault(x => x.Key == "ROOM_NAME").Value;
                            _Messages.Add(levelroomname);
                            _MessageSpaceGUIDs.Add(space.GUID);
                        }
                    }
                }

                transaction.Commit();
            }

            return isRevision;
        }

        /// <summary>
        /// 単位種別コレクション
        /// </summary>
        private static UnitTypeCollection _UnitTypeCollection = null;

        /// <summary>
        /// 表示メッセージリスト
        /// </summary>
        private static List<string> _Messages = new List<string>();

        /// <summary>
        /// 更新対象外スペースID
        /// </summary>
        private static List<string> _SpaceUIds = new List<string>();

        /// <summary>
        /// 表示メッセージに対応するスペースGUID
        /// </summary>
        private static List<string> _MessageSpaceGUIDs = new List<string>();

        /// <summary>
        /// 更新済みスペースGUID
        /// </summary>
        private static HashSet<string> _ImportedSpaceGUIDs = new HashSet<string>();

        /// <summary>
        /// ユニット名が名テーブル
        /// </summary>
        public static Dictionary<string, string> UnitNameTable = new Dictionary<string, string>()
        {
            { "%","%"},
            { "℃","℃"},
            { "m3/(h*人)","m3/h"},
            { "m3/h","m3/h"},
            { "mm","mm"},
            { "W","W"},
            { "W/m2","W/m2"},
            { "回",""},
            { "人",""},
            { "人/m2",""},
        };

        /// <summary>
        /// メッセージボックスタイトル
        /// </summary>
        private static string importMessage = "B-LOOPデータインポート";

        /// <summary>
        /// 完了メッセージ
        /// </summary>
        private const string completedMessage = "インポートが完了しました。";

        /// <summary>
        /// パラメーターをセットする
        /// </summary>
        /// <param name="revitParameter">Revit<see cref="Parameter"/></param>
        /// <param name="parameterValue"><see cref="Belnedex.Revit.FromBloop.Model.ParameterValue"/></param>
        public void SetParameter(Parameter revitParameter, Belnedex.Revit.FromBloop.Model.ParameterValue parameterValue)
        {
            // A read-only parameter is left unchanged without any message. A Type that does not
            // fit the parameter's StorageType, or a text that does not parse, likewise sets
            // nothing.
            if (!revitParameter.IsReadOnly)
            {
                switch (parameterValue.Type)
                {
                    // string
                    case "string":
                        {
                            if (revitParameter.StorageType == StorageType.String)
                            {
                                revitParameter.Set(parameterValue.Value);
                            }
                            break;
                        }
                    // decimal
                    case "decimal":
                        {
                            if (revitParameter.StorageType == StorageType.Double)
                            {
                                double doubleValue = 0;
                                // double.TryParse uses the current culture, so the decimal
                                // separator in the file has to match the machine's setting.
                                if (double.TryParse(parameterValue.Value, out doubleValue))
                                {
                                    // 整数を小数化してから単位変換
                                    if (UnitNameTable.ContainsKey(parameterValue.Unit))
                                    {
                                        // Units are handled in three ways. A unit missing from
                                        // UnitNameTable, or mapped to an empty name, is stored as
                                        // parsed. A mapped name is looked up in the unit
                                        // collection and converted to internal units. If that
                                        // lookup has no Value, nothing is set.
                                        string unitname = UnitNameTable[parameterValue.Unit];
                                        if (!string.IsNullOrEmpty(unitname))
                                        {
                                            var selectedItem = _UnitTypeCollection.GetWithUnitName(unitname);
                                            // 別単位に変換
                                            if (selectedItem.Value is object)
                                            {
                                                // If the lookup yields UnitTypeKeys.Millimeters, 100
                                                // becomes about 0.328, because Revit stores lengths
                                                // in feet. A Celsius value of 20 becomes 293.15
                                                // kelvin.
                                                doubleValue = (double)ParameterUtilities.ToRevitUnit(doubleValue, selectedItem.Key);
                                                revitParameter.Set(doubleValue);
                                            }
                                        }
                                        else
                                        {
                                            // どちらでもないので単位変換を行われていないと思われるのでそのまま
                                            revitParameter.Set(doubleValue);
                                        }
                                    }
                                    else
                                    {
                                        // どちらでもないので単位変換を行われていないと思われるのでそのまま
                                        revitParameter.Set(doubleValue);
                                    }
                                }
                            }
                            break;
                        }
                    case "int":
                        {
                            // Integer values go only to Integer storage, which in Revit also holds
                            // Yes/No parameters, so 0 or 1 sets those.
                            if (revitParameter.StorageType == StorageType.Integer)
                            {
                                int intValue = 0;
                                if (int.TryParse(parameterValue.Value, out intValue) == true)
                                {
                                    revitParameter.Set(intValue);
                                }
                            }
                            break;
                        }
                    // Any other Type text is ignored, and the parameter keeps its value.
                    default: break;
                }
            }
        }
    }
}
