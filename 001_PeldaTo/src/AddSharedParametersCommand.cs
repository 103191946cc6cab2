/*
 * Adds or re-registers shared parameters on the active Revit document and then on each of its
 * links, nested links included, driven by two lists read from this assembly: an old set and a
 * current set. Both lists are held in instance fields whose index equals the numeric value of an
 * enum key. For each document, AddParameterFunc asks the user to confirm and finds old or misnamed
 * parameters to remove. It then copies their per-space values by new parameter Guid, deletes and
 * registers parameters in one transaction, and writes the values back, splitting time-of-day loads
 * into four hourly values. LoadParameterList must run before AddParameterFunc or AddParameters,
 * because both index these lists.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using AlriDex.Common;
using PeldaTo;
using AlriDex.WPF;
using log4net;
using PeldaTo.Entities;
using PeldaTo.Logics.Constants;
using PeldaTo.Logics.Helpers;
using PeldaTo.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace PeldaTo.Applications
{
    /// <summary>
    /// Manual mode fits the explicit Transaction that AddParameterFunc starts and then commits or
    /// rolls back itself.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class AddSharedParametersCommand
    {
        /// <summary>
        /// A log4net logger named after this class; AddParameters and the lookups below write
        /// start, end and debug lines to it.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so the list outlives any one command instance; it is cleared at the start of
        /// every Execute run.
        /// </summary>
        public static List<string> _LinkFileNameList = new List<string>();

        // リンクモデルは読み込んであるものを対象とする。


        private UIApplication _RevitUIApplication = null;

        /// <summary>
        /// 定義ファイルから読み込んだマスタ
        /// </summary>
        private readonly BlfrMaster _blfrMaster;

        /// <summary>
        /// Yes/No question (text, caption). The message boxes are reached through these
        /// delegates, whose bodies stay out of the command's own methods, so the command also runs
        /// where no window can be shown; a caller may replace them.
        /// </summary>
        public Func<string, string, bool> Confirm { get; set; } = (text, caption) => MessageBoxUtility.MessageBox(text, caption, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes;

        /// <summary>
        /// Notice (text, caption).
        /// </summary>
        public Action<string, string> Notify { get; set; } = (text, caption) => MessageBoxUtility.MessageBox(text, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);

        /// <summary>
        /// Notice that the run was stopped.
        /// </summary>
        public Action<string> Stop { get; set; } = text => MessageBoxUtility.StopMessageBox(text, "", MessageBoxButton.OK, MessageBoxImage.Hand);

        /// <summary>
        /// Rows of Old_SharedParameterList.dat, after an empty entry at index 0, so index n holds
        /// the row for OldGuidParameterKeys value n. LoadParameterList fills it; other code reads
        /// it by index or scans all of it.
        /// </summary>
        IList<IParameter> oldSharedParameterList = null;

        /// <summary>
        /// Rows of SharedParameterList.dat after the same empty entry. Code indexes this list by
        /// BlfrConstants.ParameterKeys values, so the row order in the file must follow that enum's
        /// numbering, and an index past the end throws.
        /// </summary>
        IList<IParameter> sharedParameterList = null;

        /// <summary>
        /// Resource names handed to CsvUtility.TryLoad together with this assembly.
        /// </summary>
        private static readonly string oldSharedParameterListName = "Old_SharedParameterList.dat";

        private static readonly string sharedParameterListName = "SharedParameterList.dat";

        /// <summary>
        /// The numbers are positions in oldSharedParameterList: 天井高 = 1 reads the first row,
        /// because index 0 holds the empty entry. SaveOldSharedParameterValues never maps None,
        /// 室内負荷_暖房SH or 室内負荷_暖房LH, so no values are carried over under those keys.
        /// </summary>
        private enum OldGuidParameterKeys
        {
            None = 0,
            天井高 = 1,
            人員密度 = 2,
            人数 = 3,
            単位風量 = 4,
            換気回数 = 5,
            単位面積照明負荷 = 6,
            人体顕熱 = 7,
            人体潜熱 = 8,
            単位面積OA負荷 = 9,
            給気量 = 10,
            排気量 = 11,
            室内負荷_時刻別冷房SH = 12,
            室内負荷_冷房SH = 13,
            室内負荷_時刻別冷房LH = 14,
            室内負荷_冷房LH = 15,
            室内負荷_冷房TH = 16,
            室内負荷_暖房SH = 17,
            室内負荷_暖房LH = 18,
            室内負荷_暖房TH = 19,
            外気負荷_時刻別冷房 = 20,
            外気負荷_冷房 = 21,
            外気負荷_暖房 = 22
        }

        /// <summary>
        /// Only stores the application and the master and creates empty lists; nothing is read
        /// until Execute calls LoadParameterList.
        /// </summary>
        public AddSharedParametersCommand(UIApplication revitUIApplication, BlfrMaster blfrMaster)
        {
            this._RevitUIApplication = revitUIApplication;
            this._blfrMaster = blfrMaster;

            oldSharedParameterList = new List<IParameter>();
            sharedParameterList = new List<IParameter>();
        }

        public void Execute()
        {
            var revitDocument = _RevitUIApplication.ActiveUIDocument?.Document;
            // With no open document, Execute ends before touching the link list or loading
            // anything.
            if (revitDocument == null)
            {
                return;
            }

            AddSharedParametersCommand._LinkFileNameList.Clear();

            // Must run before the next two calls, which index both lists by enum value.
            LoadParameterList();

            // The active document is handled first, then AddParameters walks its links; every
            // document gets its own confirmation prompts.
            this.AddParameterFunc(revitDocument);

            this.AddParameters(revitDocument);
        }

        /// <summary>
        /// Recursive. Each link is unloaded from its host, opened, processed, processed again for
        /// its own links, then saved and closed, and the links are reloaded into the host.
        /// </summary>
        public void AddParameters(Document revitDocument)
        {
            logger.Info(LogUtility.GetStartLog(""));

            // The result of ExceptionUtility.Try is not used here, so a failure inside does not
            // reach the caller as a return value.
            ExceptionUtility.Try(() =>
            {
                // The returned dictionary is kept so the same links can be reloaded at the end;
                // its values are what OpenDocumentFile opens.
                var linkDocuments = RevitUtilities.UnloadLinkDocuments(revitDocument);

                foreach (var document in linkDocuments.Values)
                {
                    // The link is closed with true, so what is written here is saved to the link file.
                    using (var linkDocument = _RevitUIApplication.Application.OpenDocumentFile(document))
                    {
                        this.AddParameterFunc(linkDocument);
                        // Links of this link are handled while it is still open, before it is
                        // saved and closed.
                        this.AddParameters(linkDocument);
                        linkDocument.Close(true);
                    }
                }

                // Reloads the links unloaded above once every one of them has been saved and
                // closed.
                RevitUtilities.LoadLinkDocuments(revitDocument, linkDocuments);
            });

            logger.Info(LogUtility.GetEndLog(""));
        }

        public void AddParameterFunc(Document revitDocument)
        {
         // Declining here skips only this document; AddParameters still goes on to its links.
         var result = Confirm(
                revitDocument.PathName + Environment.NewLine +
                StringUtility.GetMessage(RevitMessage.共通パラメータ追加_処理確認),
                StringUtility.GetMessage(RevitMessage.共有パラメータ));

            if (!result)
            {
                return;
            }

            // Computed before the transaction, so values can still be read while the old
            // parameters exist.
            var deleteParameters = GetDeleteSharedParameters(revitDocument);

            var hasDeleteParameter = deleteParameters.Any();

            IDictionary<string, IDictionary<Guid, object>> valueDictionary = null;

            // Values are read only when something will be deleted; otherwise an empty map makes
            // the later value copy write nothing.
            if (hasDeleteParameter)
            {
                valueDictionary = SaveOldSharedParameterValues(revitDocument, deleteParameters);
            }
            else
            {
                valueDictionary = new Dictionary<string, IDictionary<Guid, object>>();
            }

            //トランザクションの実行
            using (Transaction transaction = new Transaction(revitDocument, StringUtility.GetMessage(RevitMessage.共有パラメータ追加_トランザクション名)))
            {
                transaction.Start();

                // Path of the shared parameter file that registration reads definitions from.
                string sharedParameterFilePath = _blfrMaster.ParameterMaster.SharedParameterFilePath;

                if (hasDeleteParameter)
                {
                    var deleteParameterNameString = string.Join("," + Environment.NewLine, deleteParameters.Select(param => param.Name));

                    // If the user declines this second prompt, nothing is deleted, but
                    // registration and the value copy still run in the same transaction.
                    if (Confirm(StringUtility.GetMessage(RevitMessage.共通パラメータ追加_削除確認)
                        + Environment.NewLine + Environment.NewLine + deleteParameterNameString,
                        StringUtility.GetMessage(RevitMessage.共有パラメータ)))
                    {
                        // 共有パラメータの入れ替え
                        SharedParameterUtilities.DeleteSharedParameters(revitDocument, deleteParameters);

                        Notify(
                            StringUtility.GetMessage(RevitMessage.共通パラメータ追加_旧パラメータ_削除成功),
                            "");
                    }
                }

                // Stays true when nothing needs adding, so deletions alone are committed.
                var parameterRegisterResult = true;

                // Computed after the deletions above, so it reflects the document without the
                // removed parameters.
                var addParameters = GetAddSharedParameters(revitDocument);

                if (addParameters.Any())
                {
                    // Success or failure here and of the value copy below decides whether the whole
                    // transaction, deletes included, is committed or rolled back.
                    parameterRegisterResult = SharedParameterRegister.TryRegister(revitDocument, addParameters, sharedParameterFilePath);

                    if (parameterRegisterResult)
                    {
                        var addParameterNameString = string.Join("," + Environment.NewLine, addParameters.Select(param => param.Name));

                        Notify(
                            StringUtility.GetMessage(RevitMessage.共通パラメータ追加_成功) + Environment.NewLine + Environment.NewLine + addParameterNameString,
                            StringUtility.GetMessage(RevitMessage.共有パラメータ));

                        // Runs only after the new parameters are bound, because the values are
                        // written through the new parameter GUIDs. A failed copy rolls all back.
                        parameterRegisterResult = ConvertValueToNewSharedParameter(revitDocument, valueDictionary);
                    }
                }
                else
                {
                    // Saved values are not written back in this branch.
                    Notify(
                        StringUtility.GetMessage(RevitMessage.共通パラメータ追加_追加済),
                        "");
                }

                logger.DebugFormat("parameterRegister.Register:{0} ", parameterRegisterResult);

                if (parameterRegisterResult)
                {
                    transaction.Commit();
                }
                else
                {
                    Stop(StringUtility.GetMessage(RevitMessage.共通パラメータ_行追加中止));

                    transaction.RollBack();
                }
            }
        }

        private void LoadParameterList()
        {
            var currentAssembly = Assembly.GetExecutingAssembly();

            // Both lists are read from this assembly with the same column layout; a cell that is
            // not a Guid becomes Guid.Empty through ToGuid rather than failing.
            var oldDictionares = CsvUtility.TryLoad(oldSharedParameterListName, currentAssembly, 0);

            // Added before any row, so the first row lands at index 1.
            oldSharedParameterList.Add(new GuidParameter(Guid.Empty, Guid.Empty, string.Empty));

            // 0: Parameter Key
            // 1: RevitKey
            // 2: Name
            foreach (var dictionary in oldDictionares)
            {
                var uid = ConvertUtilities.ToGuid(dictionary[0]);

                var revitKey = ConvertUtilities.ToGuid(dictionary[1]);

                var name = dictionary[2];

                var parameter = new GuidParameter(uid, revitKey, name);

                oldSharedParameterList.Add(parameter);
            }

            var dictionares = CsvUtility.TryLoad(sharedParameterListName, currentAssembly, 0);

            sharedParameterList.Add(new GuidParameter(Guid.Empty, Guid.Empty, string.Empty));

            foreach (var dictionary in dictionares)
            {
                var uid = ConvertUtilities.ToGuid(dictionary[0]);

                var revitKey = ConvertUtilities.ToGuid(dictionary[1]);

                var name = dictionary[2];

                var parameter = new GuidParameter(uid, revitKey, name);

                sharedParameterList.Add(parameter);
            }
        }

        /// <summary>
        /// Builds the removal list from two sources. The first is each old-list entry whose
        /// RevitKey is found in the document under the same name. The second is each current-list
        /// entry whose RevitKey is found under a different name, recorded with the element's own
        /// Guid and name.
        /// </summary>
        private IList<IParameter> GetDeleteSharedParameters(Document revitDocument)
        {
            var parametrers = new List<IParameter>();

            foreach (var param in oldSharedParameterList)
            {
                var sharedParameterElement = SharedParameterElement.Lookup(revitDocument, (Guid)param.RevitKey);

                if (sharedParameterElement?.GetDefinition() != null && sharedParameterElement.Name == param.Name)
                {
                    parametrers.Add(param);
                }
            }

            foreach (var parameter in sharedParameterList)
            {
                // Skips entries whose Key an old-list match already covers, so the same Key is not
                // listed twice.
                if (!parametrers.Any(param => param.Key.Equals(parameter.Key)))
                {
                    // 注意:Definition(Revit.API.UI.Definition)の定義は、プロジェクトが持っているものを利用するため、全く定義が違っても同名であればよい
                    var sharedParameterElement = SharedParameterElement.Lookup(revitDocument, (Guid)parameter.RevitKey);

                    // Only an element found under another name is removed; one with the expected
                    // name is kept and later checked for its binding only.
                    if (sharedParameterElement?.GetDefinition() != null && sharedParameterElement.Name != parameter.Name)
                    {
                        // 2016のIDと一致しない
                        var suspendedParameter = new GuidParameter(sharedParameterElement.GuidValue, sharedParameterElement.GuidValue, sharedParameterElement.Name);

                        parametrers.Add(suspendedParameter);
                    }
                }
            }

            return parametrers;
        }

        /// <summary>
        /// Takes a snapshot before deletion, mapping each space's UniqueId to a dictionary from the
        /// new parameter's Key to its value. For each pair, the value is read through the new
        /// parameter when that Key is on the delete list, otherwise through the old parameter when
        /// the old Key is; the first value stored for a Key wins.
        /// </summary>
        private IDictionary<string, IDictionary<Guid, object>> SaveOldSharedParameterValues(Document revitDocument, IEnumerable<IParameter> deleteParameters)
        {
            // Old-to-new pairs for single values; both sides are used as list indexes, old into
            // oldSharedParameterList and new into sharedParameterList.
            var sourceParameterDictionary = new Dictionary<OldGuidParameterKeys, BlfrConstants.ParameterKeys>
            {
                { OldGuidParameterKeys.天井高, BlfrConstants.ParameterKeys.天井高 },
                { OldGuidParameterKeys.人員密度, BlfrConstants.ParameterKeys.人員密度 },
                { OldGuidParameterKeys.人数, BlfrConstants.ParameterKeys.人数 },
                { OldGuidParameterKeys.単位風量, BlfrConstants.ParameterKeys.単位風量 },
                { OldGuidParameterKeys.換気回数, BlfrConstants.ParameterKeys.換気回数 },
                { OldGuidParameterKeys.単位面積照明負荷, BlfrConstants.ParameterKeys.単位面積照明負荷 },
                { OldGuidParameterKeys.人体顕熱, BlfrConstants.ParameterKeys.人体顕熱 },
                { OldGuidParameterKeys.人体潜熱, BlfrConstants.ParameterKeys.人体潜熱 },
                { OldGuidParameterKeys.単位面積OA負荷, BlfrConstants.ParameterKeys.単位面積OA負荷 },
                { OldGuidParameterKeys.給気量, BlfrConstants.ParameterKeys.給気量 },
                { OldGuidParameterKeys.排気量, BlfrConstants.ParameterKeys.排気量 },
                { OldGuidParameterKeys.室内負荷_冷房SH, BlfrConstants.ParameterKeys.室内負荷_冷房SH },
                { OldGuidParameterKeys.室内負荷_冷房LH, BlfrConstants.ParameterKeys.室内負荷_冷房LH },
                { OldGuidParameterKeys.室内負荷_冷房TH, BlfrConstants.ParameterKeys.室内負荷_冷房TH },
                { OldGuidParameterKeys.室内負荷_暖房TH, BlfrConstants.ParameterKeys.室内負荷_暖房TH },
                { OldGuidParameterKeys.外気負荷_冷房, BlfrConstants.ParameterKeys.外気負荷_冷房 },
                { OldGuidParameterKeys.外気負荷_暖房, BlfrConstants.ParameterKeys.外気負荷_暖房 }
            };

            // Old time-of-day keys, whose text is reformatted before it is stored.
            var sourceLoadTimeParameterDictionary = new Dictionary<OldGuidParameterKeys, BlfrConstants.ParameterKeys>
            {
                { OldGuidParameterKeys.室内負荷_時刻別冷房SH, BlfrConstants.ParameterKeys.室内負荷_時刻別冷房SH },
                { OldGuidParameterKeys.室内負荷_時刻別冷房LH, BlfrConstants.ParameterKeys.室内負荷_時刻別冷房LH},
                { OldGuidParameterKeys.外気負荷_時刻別冷房, BlfrConstants.ParameterKeys.外気負荷_時刻別冷房}
            };

            // The twelve new hourly parameters, read only when they are themselves on the delete
            // list. ConvertLoadTimeValue later overwrites any of them that a split time-of-day
            // value supplies.
            var destinagionLoadTimeParameterKeys = new List<BlfrConstants.ParameterKeys>
            {
                BlfrConstants.ParameterKeys.室内負荷_冷房SH_9時,
                BlfrConstants.ParameterKeys.室内負荷_冷房SH_12時,
                BlfrConstants.ParameterKeys.室内負荷_冷房SH_14時,
                BlfrConstants.ParameterKeys.室内負荷_冷房SH_16時,
                BlfrConstants.ParameterKeys.室内負荷_冷房LH_9時,
                BlfrConstants.ParameterKeys.室内負荷_冷房LH_12時,
                BlfrConstants.ParameterKeys.室内負荷_冷房LH_14時,
                BlfrConstants.ParameterKeys.室内負荷_冷房LH_16時,
                BlfrConstants.ParameterKeys.外気負荷_冷房_9時,
                BlfrConstants.ParameterKeys.外気負荷_冷房_12時,
                BlfrConstants.ParameterKeys.外気負荷_冷房_14時,
                BlfrConstants.ParameterKeys.外気負荷_冷房_16時,
            };

            var valueDictionary = new Dictionary<string, IDictionary<Guid, System.Object>>();

            // Only spaces are read; values on other kinds of element are not kept.
            var spaces = RevitUtilities.GetSpaces(revitDocument);

            foreach (var space in spaces)
            {
                var oldGuidValueDictionary = new Dictionary<Guid, System.Object>();

                // 置かれている共有パラメータが変わっているかの判定は、Guidで判定する。
                foreach (var parameterData in sourceParameterDictionary)
                {
                    var oldParameter = oldSharedParameterList[(int)parameterData.Key];
                    
                    var newParameter = sharedParameterList[(int)parameterData.Value];

                    // The new-Key check comes first, so when both keys are listed the value is
                    // read through the new definition.
                    if (deleteParameters.Any(param => param.Key == newParameter.Key))
                    {
                        // 読み替えなしのパラメータは新しい値のみ
                        var parameterValue = new ParameterValue(newParameter);

                        var value = parameterValue.GetValue(space);

                        if (!oldGuidValueDictionary.ContainsKey(newParameter.Key))
                        {   
                            oldGuidValueDictionary.Add(newParameter.Key, value);
                        }
                    }
                    else if (deleteParameters.Any(param => param.Key == oldParameter.Key))
                    {
                        var parameterValue = new ParameterValue(oldParameter);

                        var value = parameterValue.GetValue(space);

                        if (!oldGuidValueDictionary.ContainsKey(newParameter.Key))
                        {
                            oldGuidValueDictionary.Add(newParameter.Key, value);
                        }
                    }
                }

                foreach (var parameterData in sourceLoadTimeParameterDictionary)
                {
                    var oldParameter = oldSharedParameterList[(int)parameterData.Key];
                    
                    var newParameter = sharedParameterList[(int)parameterData.Value];

                    if (deleteParameters.Any(param => param.Key == newParameter.Key))
                    {
                        // 読み替えなしのパラメータは新しい値のみ
                        var parameterValue = new ParameterValue(newParameter);

                        var value = parameterValue.GetValue(space);

                        if (!oldGuidValueDictionary.ContainsKey(newParameter.Key))
                        {
                            oldGuidValueDictionary.Add(newParameter.Key, value);
                        }
                    }
                    else if (deleteParameters.Any(param => param.Key == oldParameter.Key))
                    {
                        var parameterValue = new ParameterValue(oldParameter);

                        var value = parameterValue.GetValue(space);

                        // The old text is reduced to its hourly numbers, e.g.
                        // "9:12.5_12:13.0_14:14.2_16:15.1" becomes 12.5;13.0;14.2;15.1, which
                        // ConvertLoadTimeValue later splits on ';'.
                        var loadTimeValues = this.SplitLoadTimeValue(value?.ToString());

                        // Fewer than four parts give an empty array, and then nothing is stored
                        // under this Key for the space.
                        if (loadTimeValues.Any())
                        {
                            var transactedLoadTimeValue = string.Join(";", loadTimeValues);

                            if (!oldGuidValueDictionary.ContainsKey(newParameter.Key))
                            {
                                oldGuidValueDictionary.Add(newParameter.Key, transactedLoadTimeValue);
                            }
                        }
                    }
                }

                // NEW時刻別（順不同で保存）
                foreach (var destinagionKey in destinagionLoadTimeParameterKeys)
                {
                    var newParameter = sharedParameterList[(int)destinagionKey];

                    if (deleteParameters.Any(param => param.Key == newParameter.Key))
                    {
                        // 読み替えなしのパラメータは新しい値のみ
                        var parameterValue = new ParameterValue(newParameter);

                        var value = parameterValue.GetValue(space);

                        if (!oldGuidValueDictionary.ContainsKey(newParameter.Key))
                        {
                            oldGuidValueDictionary.Add(newParameter.Key, value);
                        }
                    }
                }

                // Every space gets an entry, even an empty one.
                valueDictionary.Add(space.UniqueId, oldGuidValueDictionary);
            }

            return valueDictionary;
        }

        /// <summary>
        /// Picks current-list parameters that need registering: those with no element for the Guid
        /// in the document, an element that is not bound, or an instance binding that lacks the
        /// target category. A type binding, or an instance binding that already has the category,
        /// is left out.
        /// </summary>
        private IList<SharedParameter> GetAddSharedParameters(Document revitDocument)
        {
            var parameters = new List<SharedParameter>();

            foreach (var param in GetSharedParameters())
            {
                logger.DebugFormat("Try add parameter: {0}", param.Name);

                var definition = SharedParameterElement.Lookup(revitDocument, param.Uid)?.GetDefinition();

                // 現在リンクドキュメントとして登録がない
                if (definition == null)
                {
                    parameters.Add(param);

                    continue;
                }

                logger.DebugFormat("Try bind parameter: {0}", param.Name);

                var binding = revitDocument.ParameterBindings[definition];

                // リンクドキュメントとして登録はない
                if (binding == null)
                {
                    // The name already in the document is used, not the name from the list.
                    var addData = new SharedParameter(param.Uid, definition.Name, param.Category, param.Group);

                    parameters.Add(addData);

                    continue;
                }

                // instanceバインディング
                var instanceBinding = binding as InstanceBinding;

                var category = Category.GetCategory(revitDocument, param.Category);

                if (instanceBinding != null && !instanceBinding.Categories.Contains(category))
                {
                    var addParameter = new SharedParameter(param.Uid, definition.Name, param.Category, param.Group);

                    parameters.Add(addParameter);
                }

                logger.Debug("Already added");
            }

            return parameters;
        }

        /// <summary>
        /// Turns each non-empty row into a SharedParameter with category and group from the master.
        /// Each Key must exist in ParameterKeyCollection, since TryItem gives default for a missing
        /// key and map.Definition is read right away.
        /// </summary>
        private IEnumerable<SharedParameter> GetSharedParameters()
        {
            var sharedParameters = new List<SharedParameter>();

            var existParameters = sharedParameterList.Where(x => x.Key != Guid.Empty);

            foreach (var parameter in existParameters)
            {
                var map = _blfrMaster.ParameterMaster.ParameterKeyCollection.TryItem(parameter.Key);

                var data = new SharedParameter(parameter.Key, parameter.Name, map.Definition.BuiltInCategory, map.Definition.BuiltInParamterGroup);

                sharedParameters.Add(data);
            }

            return sharedParameters;
        }

        /// <summary>
        /// Writes the snapshot back through current-list parameters inside the caller's open
        /// transaction and returns ExceptionUtility.Try's result, which AddParameterFunc uses to
        /// commit or roll back. Spaces are found again by UniqueId.
        /// </summary>
        private bool ConvertValueToNewSharedParameter(Document revitDocument, IDictionary<string, IDictionary<Guid, System.Object>> valueDictionary)
        {
            return ExceptionUtility.Try(() =>
            {
                foreach (var dictionaryItem in valueDictionary)
                {
                    var uid = dictionaryItem.Key;

                    var element = revitDocument.GetElement(uid);

                    var oldParameterValues = dictionaryItem.Value;

                    foreach (var guidDictionaryItem in oldParameterValues)
                    {
                        var newParameterUid = guidDictionaryItem.Key;

                        // Every stored Key came from sharedParameterList in
                        // SaveOldSharedParameterValues, so a matching entry is expected here.
                        var parameterValue = new ParameterValue(sharedParameterList.FirstOrDefault(x => x.Key == newParameterUid));

                        var value = oldParameterValues[newParameterUid];

                        parameterValue.SetValue(element, value);
                    }

                    // Runs after the direct writes, so hourly values split from a time-of-day
                    // string replace any that were copied directly.
                    this.ConvertLoadTimeValue(element, oldParameterValues);
                }
            });
        }

        /// <summary>
        /// Expands each stored time-of-day string into its four hourly parameters for 9, 12, 14 and
        /// 16 o'clock, converting units before writing.
        /// </summary>
        private void ConvertLoadTimeValue(Element element, IDictionary<Guid, object> sourceValueDictionary)
        {
            var filteredDestinationGuidValueDictionary = new Dictionary<BlfrConstants.ParameterKeys, object>();

            // The rows of the three new time-of-day parameters in SharedParameterList.dat are at
            // their keys' numbers. The Key is round-tripped through a string, which gives back the
            // same Guid.
            var coolingsensibleHeatGuid = ConvertUtilities.ToGuid(ConvertUtilities.ConvertToString(sharedParameterList[(int)BlfrConstants.ParameterKeys.室内負荷_時刻別冷房SH].Key));

            if (sourceValueDictionary.ContainsKey(coolingsensibleHeatGuid))
            {
                var values = ConvertUtility.ConvertToString(sourceValueDictionary[coolingsensibleHeatGuid]).Split(';');

                // At least four parts are needed and parts after the fourth are ignored;
                // "12.5;13.0;14.2;15.1" gives 12.5 at 9時, 13.0 at 12時, 14.2 at 14時 and 15.1 at
                // 16時.
                if (values.Length > 3)
                {
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.室内負荷_冷房SH_9時, values[0]);
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.室内負荷_冷房SH_12時, values[1]);
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.室内負荷_冷房SH_14時, values[2]);
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.室内負荷_冷房SH_16時, values[3]);
                }
            }

            var coolingLatentHeatGuid = ConvertUtilities.ToGuid(ConvertUtilities.ConvertToString(sharedParameterList[(int)BlfrConstants.ParameterKeys.室内負荷_時刻別冷房LH].Key));

            if (sourceValueDictionary.ContainsKey(coolingLatentHeatGuid))
            {
                var values = ConvertUtility.ConvertToString(sourceValueDictionary[coolingLatentHeatGuid]).Split(';');

                if (values.Length > 3)
                {
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.室内負荷_冷房LH_9時, values[0]);
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.室内負荷_冷房LH_12時, values[1]);
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.室内負荷_冷房LH_14時, values[2]);
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.室内負荷_冷房LH_16時, values[3]);
                }
            }
            var outsideAirLoadGuid = ConvertUtilities.ToGuid(ConvertUtilities.ConvertToString(sharedParameterList[(int)BlfrConstants.ParameterKeys.外気負荷_時刻別冷房].Key));

            if (sourceValueDictionary.ContainsKey(outsideAirLoadGuid))
            {
                var values = ConvertUtility.ConvertToString(sourceValueDictionary[outsideAirLoadGuid]).Split(';');

                if (values.Length > 3)
                {
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.外気負荷_冷房_9時, values[0]);
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.外気負荷_冷房_12時, values[1]);
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.外気負荷_冷房_14時, values[2]);
                    filteredDestinationGuidValueDictionary.Add(BlfrConstants.ParameterKeys.外気負荷_冷房_16時, values[3]);
                }
            }

            // Each hourly value is written through the master's ParameterValue for that key, after
            // ToRevitUnit converts it using the unit type found from the key's UnitUid.
            foreach (var item in filteredDestinationGuidValueDictionary)
            {
                var parameter = sharedParameterList[(int)item.Key];

                var map = _blfrMaster.ParameterMaster.ParameterKeyCollection.TryItem(parameter.Key);

                var parameterUnitType = SefrUtilities.ToUnitTypeKey(_blfrMaster, map.UnitUid);

                var convertValue = ParameterUtilities.ToRevitUnit(item.Value, parameterUnitType);

                map.ParameterValue.SetValue(element, convertValue);
            }
        }

        /// <summary>
        /// Each '_' part keeps what follows its first ':', and a part with no ':' is kept whole.
        /// Null, empty or blank input, or fewer than four parts, gives an empty array.
        /// </summary>
        private string[] SplitLoadTimeValue(string loadValue)
        {
            if (string.IsNullOrWhiteSpace(loadValue))
            {
                return new string[0];
            }

            // [時刻]:000.0_[時刻]:000.0_[時刻]:000.0_[時刻]:000.0_[時刻]:000.0
            var values = loadValue.Split('_').Select(x => x.Substring(x.IndexOf(":") + 1)).ToArray();

            if (values.Length < 4)
            {
                values = new string[0];
            }

            return values;
        }
    }
}
