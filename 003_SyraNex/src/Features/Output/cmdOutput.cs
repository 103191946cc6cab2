/*
 * Reads every document reachable through Output (the active model and any others it lists),
 * collects their area schemes, phases and levels, then preloads the option dialog's view models
 * from a saved "inputData" XML setting or from the model itself, and shows the dialog. Levels from
 * all documents are grouped by their formatted elevation relative to the project base point, so
 * one floor row stands for every level at that height. The saved setting is only used when it was
 * recorded for this same document path; otherwise every section falls back to defaults taken from
 * the model. The shared static view-model objects (vwmSelectSpatial, vwmSetPhase, vwmSetFloor,
 * vwmSetEquipmentFloor, vwmSetBoundary, vwmSetFileName) must be filled in this order before
 * ShowDialog, because later sections read rows that earlier ones created.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PeldaTo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Visibility = System.Windows.Visibility;
using System.Windows.Interop;
using System.Xml;

namespace SyraNex.Features.Output;

/// <summary>
/// 外部コマンドOutput
/// </summary>
[Transaction(TransactionMode.Manual)]
public class cmdOutput : IExternalCommand, IExternalCommandAvailability
{
   /// <summary>
   /// Extension the output file always ends up with; Execute both builds default names with it and
   /// rewrites a saved name whose extension differs.
   /// </summary>
   public const string outputFileExtension = ".rblp";

   /// <summary>
   /// Revit's main window handle, kept so the parameter list calls and the dialog can be owned by
   /// the Revit window.
   /// </summary>
   private nint MainWindowHandle;
   private vwmProgress VwmProgress { get; set; }

   /// <summary>
   /// コマンドが有効か確認します
   /// </summary>
   /// <param name="applicationData">UIApplication</param>
   /// <param name="selectedCategories">CategorySet</param>
   /// <returns>有効ならtrue、無効ならfalse</returns>
   public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
   {
      // The command is greyed out without an open project or while a family is being edited;
      // otherwise availability depends only on the licence check.
      if (null == applicationData.ActiveUIDocument || applicationData.ActiveUIDocument.Document.IsFamilyDocument)
         return false;

      return Application.IsLicensed();
   }

   /// <summary>
   /// 外部コマンドを実行します
   /// </summary>
   /// <param name="commandData">ExternalCommandData</param>
   /// <param name="message">メッセージ</param>
   /// <param name="elements">ElementSet</param>
   /// <returns>result</returns>
   public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
   {
      Document doc = commandData.Application.ActiveUIDocument.Document;
      // A family document ends the command silently with Succeeded rather than Cancelled.
      if (doc.IsFamilyDocument) return Result.Succeeded;

      // Touching the Behaviors type and loading its assembly by name makes sure it is already
      // loaded when the dialog's XAML refers to it.
      System.Reflection.Assembly behaviorsAssembly = typeof(Microsoft.Xaml.Behaviors.Behavior).Assembly;
      System.Reflection.Assembly.Load(behaviorsAssembly.GetName().Name);
      MainWindowHandle = commandData.Application.MainWindowHandle;

      using Output output = new(doc, MainWindowHandle);
      // When the static Output.Object is null after construction the command ends as succeeded
      // without showing anything; the using declaration still disposes output at the end of
      // Execute.
      if (null == Output.Object) return Result.Succeeded;

      //開始前初期設定
      string[] parameterNames = output.DownLoadParameterList( MainWindowHandle);
      if (!output.ReadParameterList(MainWindowHandle, parameterNames))
         return Result.Cancelled;

      UnitSystem
         unitSystemType = UnitSystem.Imperial; // コンパイラの警告が出るので一応初期化しておきます。
      // The name of the document's display unit system is parsed as a UnitSystem so the level
      // elevation strings use the same unit system as the model's display.
      Enum.TryParse(Enum.GetName(typeof(DisplayUnit), doc.DisplayUnitSystem), out unitSystemType);
      Autodesk.Revit.DB.Units sytemDisplayUnits
         = new(unitSystemType);
      // The length format is copied from the document's own units and then overridden, so its
      // rounding settings are kept while grouping is turned on and the symbol is removed.
      FormatOptions sytemDisplayformatOptions
         = doc.GetUnits().GetFormatOptions(SpecTypeId.Length);
      sytemDisplayformatOptions.UseDefault = false;
      sytemDisplayformatOptions.UseDigitGrouping = true;// 半角スペースで区切りの表示の設定をする
      ForgeTypeId forgeTypeId = new();
      sytemDisplayformatOptions.SetSymbolTypeId(forgeTypeId);//単位シンボルなしの指定
      sytemDisplayUnits.SetFormatOptions(SpecTypeId.Length, sytemDisplayformatOptions);
      // 変換出力オプション
      FormatValueOptions displayUnitOptions = new()
      {
         // 単位シンボルの表示ON
         AppendUnitSymbol = true
      };

      // 床対象のレベル情報を取得
      int sumOfMembers = 0;
      // Per-document area schemes and phases, plus two level maps keyed by formatted elevation:
      // one for the active document and one for every other document, so their level names can be
      // shown in separate columns.
      Dictionary<Autodesk.Revit.DB.Document, List<Autodesk.Revit.DB.AreaScheme>> areaSchemes = [];
      Dictionary<Autodesk.Revit.DB.Document, List<Phase>> Phases = [];
      Dictionary<string, List<Autodesk.Revit.DB.Level>> originalLevels = [];// 標高で纏める
      Dictionary<string, List<Autodesk.Revit.DB.Level>> linkLevels = [];// 標高で纏める
      // Each document in output.Documents is scanned once, feeding all four maps in a single pass.
      foreach (var d in output.Documents)
      {
         FilteredElementCollector areaSchemeCollector = new(d);
         System.Collections.Generic.ICollection<Autodesk.Revit.DB.Element> collection
            = areaSchemeCollector.OfCategory(BuiltInCategory.OST_AreaSchemes).ToElements();
         List<Autodesk.Revit.DB.AreaScheme> temp
            = [];
         foreach (Autodesk.Revit.DB.Element e in collection)
         {
            temp.Add((Autodesk.Revit.DB.AreaScheme)e);
         }
         // Area schemes are sorted by name so the rows for each document appear in a stable
         // alphabetical order.
         areaSchemes.Add(d,
            [.. temp.OrderBy(x => x.get_Parameter(BuiltInParameter.AREA_SCHEME_NAME).AsString())]);

         FilteredElementCollector phaseCollector = new(d);
         ICollection<Autodesk.Revit.DB.Element> collection2
            = phaseCollector.OfCategory(BuiltInCategory.OST_Phases).ToElements();
         List<Phase> temp2
            = [];
         foreach (Phase e in collection2)
         {
            temp2.Add(e);
         }
         // Phases are sorted by sequence number, so the last entry of each list is the latest
         // phase, which later becomes the default output phase.
         Phases.Add(d,
            [.. temp2.OrderBy(x => x.get_Parameter(BuiltInParameter.PHASE_SEQUENCE_NUMBER).AsInteger())]);

         FilteredElementCollector roomCollector = new(d);
         ICollection<Autodesk.Revit.DB.Element> list
            = roomCollector.OfCategory(BuiltInCategory.OST_Rooms).ToElements();
         sumOfMembers += list.Count;

         FilteredElementCollector elevationCollector = new(d);
         foreach (Autodesk.Revit.DB.Level level in elevationCollector.OfClass(typeof(Autodesk.Revit.DB.Level)).ToElements())
         {
            // プロジェクト基準点取得
            BasePoint basePoint
               = BasePoint.GetProjectBasePoint(d);
            // パースしやすくなるよう各レベルの高さを文字列化しておく
            // 用いる単位系は使用モデルのメイン図面の表示単位
            string eleWK
               = UnitFormatUtils.Format(sytemDisplayUnits,
               SpecTypeId.Length, level.ProjectElevation - basePoint.Position.Z, false, displayUnitOptions);

            // 対象のドキュメントのレベルは別々に保存、ほかはまとめて保存する
            if (d == doc)
            {
               // A key is created on first sight, so several levels of one document at the same
               // formatted elevation share one list.
               if (!originalLevels.ContainsKey(eleWK)) originalLevels.Add(eleWK, []);
               originalLevels[eleWK].Add(level);
            }
            else
            {
               if (!linkLevels.ContainsKey(eleWK)) linkLevels.Add(eleWK, []);
               linkLevels[eleWK].Add(level);
            }
         }
      }

      // 対象のレベルとそれ以外に分けていた辞書を対象のレベルに入れてしまう
      Dictionary<string, List<Autodesk.Revit.DB.Level>> levels = [];
      // Active-document levels are added before linked ones, so for a key that exists in both,
      // Value[0] is a level of the active document.
      foreach (string key in originalLevels.Keys)
      {
         if (!levels.ContainsKey(key)) levels.Add(key, []);
         levels[key].AddRange(originalLevels[key]);
      }
      foreach (string key in linkLevels.Keys)
      {
         if (!levels.ContainsKey(key)) levels.Add(key, []);
         levels[key].AddRange(linkLevels[key]);
      }
      // 標高が0に最も近いレベルを探す
      List<string> keys
         = [.. levels.OrderByDescending(x => { return x.Value[0].ProjectElevation; }).Select(x => { return x.Key; })];

      SpatialItem newItem;
      ProjectPhaseItem projectPhaseItem;
      XmlElement? phaseSetting;
      XmlElement? phaseElement;
      EquipmentFloorListItem equipmentFloorItem;
      FloorListItem sFloorItem;
      string wk;
      string mainLevelElevation
         = levels.OrderBy(x => { return System.Math.Abs(x.Value[0].Elevation); }).ToList()[0].Key;
      frmOutput frm
         = new();
      vwmOutput viewModel
         = new(frm, doc, output);
      frm.DataContext = viewModel;

      string inputDatafilepath = "";
      string outputFilepath = "";
      // The saved setting is read from the configuration's "inputData" element; when none exists,
      // the input path is only taken from the document if its file name matches the configured
      // OutputDocumentFileName.
      XmlElement? settingData = SystemData.ConfigSelectElement(["inputData"]);
      if (null == settingData)
      {
         if (Path.GetFileName(doc.PathName) == SystemData.ConfigParam("OutputDocumentFileName"))
         {
            inputDatafilepath = doc.PathName;
         }

         outputFilepath = SystemData.ConfigParam("OutputFileName");
      }
      else
      {
         inputDatafilepath = settingData.GetAttribute("name");
         outputFilepath = settingData.GetAttribute("outputName");
         // A setting recorded for another document path is dropped, so every section below takes
         // its defaults from the model; outputFilepath still keeps the saved outputName.
         if (doc.PathName != inputDatafilepath)
         {
            // リンクモデルが選択されている場合はすべて解除した状態とする
            settingData = null;
         }
      }

      string outputDocumentFilePath = "";
      // Without a saved spatial element the requested scheme defaults to "Rooms".
      string outputAreaScheme = "Rooms";
      if (null != settingData)
      {
         if (settingData.SelectSingleNode("spatial") is XmlElement spatialElement)
         {
            outputDocumentFilePath = spatialElement.GetAttribute("name");
            outputAreaScheme = spatialElement.GetAttribute("areaScheme");
         }
      }

      // ■　最初の面積・体積
      bool first = true;
      // Active-document area schemes are added first; only the first row of each document is
      // visible and the first host row alone gets the type label, so the following rows read as
      // continuations of it.
      foreach (Autodesk.Revit.DB.AreaScheme scheme in areaSchemes[doc])
      {
         newItem = vwmSelectSpatial.Object.AddItem();
         newItem.Visibile = first;
         newItem.DocumentPath = doc.PathName;
         if (first)
         {
            newItem.Type = "エリア";
         }
         first = false;
         newItem.Name = Path.GetFileName(doc.PathName);
         newItem.AreaSchemeName = scheme.Name;
         newItem.AreaSchemeGuid = scheme.UniqueId;
      }
      // The saved document path and scheme are passed here only after the active document's rows
      // exist, before any linked rows are added.
      vwmSelectSpatial.Object.SetSelectedAreaScheme(outputDocumentFilePath, outputAreaScheme, true);
      foreach (KeyValuePair<Autodesk.Revit.DB.Document, List<Autodesk.Revit.DB.AreaScheme>> item in areaSchemes)
      {
         if (item.Key.PathName != doc.PathName)
         {
            first = true;
            foreach (Autodesk.Revit.DB.AreaScheme scheme in item.Value)
            {
               newItem = vwmSelectSpatial.Object.AddItem();
               newItem.Visibile = first;
               first = false;
               newItem.DocumentPath = item.Key.PathName;
               newItem.Type = "";
               newItem.Name = Path.GetFileName(item.Key.PathName);
               newItem.AreaSchemeName = scheme.Name;
               newItem.AreaSchemeGuid = scheme.UniqueId;
               // A linked row is marked for output only when both its document path and its scheme
               // UniqueId match the saved values, so the saved areaScheme attribute holds a
               // UniqueId for linked documents.
               if (newItem.DocumentPath == outputDocumentFilePath
                  && newItem.AreaSchemeGuid == outputAreaScheme)
                  newItem.OutputSpatial = true;
            }
         }
      }
      // Falls back to the first row, an active-document scheme, when no row ended up marked, so
      // one scheme is always selected when the list has rows.
      if (!vwmSelectSpatial.Object.SpatialList.Exists(x => x.OutputSpatial))
      {
         vwmSelectSpatial.Object.SpatialList[0].OutputSpatial = true;
      }

      // ■　相
      first = true;
      // The latest phase of the active document is the last of the sequence-sorted list; with no
      // phases it is null and no row matches it.
      Phase? mainLatestPhase = Phases[doc].LastOrDefault();
      // 対象のドキュメント
      foreach (Phase phase in Phases[doc])
      {
         projectPhaseItem = vwmSetPhase.Object.AddItem();
         projectPhaseItem.Visibile = first;
         first = false;
         projectPhaseItem.DocumentPath = doc.PathName;
         projectPhaseItem.Name = Path.GetFileName(doc.PathName);
         projectPhaseItem.PhaseName = phase.Name;
         projectPhaseItem.PhaseGuid = phase.UniqueId;
         //出力対象
         if (null != settingData)
         {
            // The saved phase is looked up under a link element named by the document's file name
            // and a phase element named by the phase name.
            phaseSetting
               = XmlDef.SelectElement(settingData, ["link"
                  + XmlDef.CreateAttString("name", Path.GetFileName(projectPhaseItem.DocumentPath)),
                  "phase"
                  + XmlDef.CreateAttString("name", Path.GetFileName(projectPhaseItem.PhaseName))]);
            if (null == phaseSetting)
            {
               if (projectPhaseItem.PhaseGuid == mainLatestPhase?.UniqueId)
               {
                  projectPhaseItem.OutputPhase = true;
               }
               else
               {
                  projectPhaseItem.OutputPhase = false;
               }
            }
            else
            {
               // GetAttribute returns an empty string for a missing attribute, so a phase element
               // without "output" counts as selected; only the exact text "false" deselects it.
               projectPhaseItem.OutputPhase = phaseSetting.GetAttribute("output") != "false";
            }
         }
         else if (projectPhaseItem.PhaseGuid == mainLatestPhase?.UniqueId)
         {
            projectPhaseItem.OutputPhase = true;
         }
         else
         {
            projectPhaseItem.OutputPhase = false;
         }
      }
      // 対象のドキュメント以外
      foreach (KeyValuePair<Autodesk.Revit.DB.Document, List<Phase>> item in Phases)
      {
         // Documents are compared by path, so any entry sharing the active document's path is
         // skipped rather than listed twice.
         if (item.Key.PathName != doc.PathName)
         {
            first = true;
            // Each linked document has its own latest phase, so by default one phase per linked
            // document is selected.
            Phase? latestPhase = item.Value.LastOrDefault();
            foreach (Phase phase in item.Value)
            {
               projectPhaseItem = vwmSetPhase.Object.AddItem();
               projectPhaseItem.Visibile = first;
               first = false;
               projectPhaseItem.DocumentPath = item.Key.PathName;
               projectPhaseItem.Name = Path.GetFileName(item.Key.PathName);
               projectPhaseItem.PhaseName = phase.Name;
               projectPhaseItem.PhaseGuid = phase.UniqueId;
               if (null != settingData)
               {
                  phaseElement
                     = XmlDef.SelectElement(settingData, ["link"
                  + XmlDef.CreateAttString("name", Path.GetFileName(projectPhaseItem.DocumentPath)),
               "phase"
                  + XmlDef.CreateAttString("name", Path.GetFileName(projectPhaseItem.PhaseName))]);
                  if (null == phaseElement)
                  {
                     if (projectPhaseItem.PhaseGuid == latestPhase?.UniqueId)
                     {
                        projectPhaseItem.OutputPhase = true;
                     }
                     else
                     {
                        projectPhaseItem.OutputPhase = false;
                     }
                  }
                  else
                  {
                     projectPhaseItem.OutputPhase = phaseElement.GetAttribute("output") != "false";
                  }
               }
               else if (projectPhaseItem.PhaseGuid == latestPhase?.UniqueId)
               {
                  projectPhaseItem.OutputPhase = true;
               }
               else
               {
                  projectPhaseItem.OutputPhase = false;
               }
            }
         }
      }

      // ■　衛生床
      foreach (string item in keys)
      {
         equipmentFloorItem = vwmSetEquipmentFloor.Object.AddItem(vwmSetFloor.Object);
         sFloorItem = vwmSetFloor.Object.AddItem(equipmentFloorItem);
         // Each level of the group is stored as its document file name without extension, its name
         // and its UniqueId; SelectedName keys used below are these UniqueIds.
         sFloorItem._LevelGuids = [.. levels[item].Select(x =>
         {
            return new string[]
            {
               Path.GetFileNameWithoutExtension(x.Document.PathName),
               x.Name,
               x.UniqueId,
            };
         })];
         // 対象のドキュメントのレベルの名称
         wk = "";
         if (originalLevels.ContainsKey(item))
            foreach (Autodesk.Revit.DB.Level level in originalLevels[item]) wk += "\n" + level.Name;
         // Drops the leading newline added before the first name, or shows "-" when this side has
         // no level; for levels "1FL" and "1FL-S" the text becomes "1FL\n1FL-S".
         if (0 < wk.Length) wk = wk[1..]; else wk = "-";
         sFloorItem.MainNames = wk;
         // 対象のドキュメント以外のレベルの名称
         wk = "";
         if (linkLevels.ContainsKey(item))
            foreach (Autodesk.Revit.DB.Level level in linkLevels[item]) wk += "\n" + level.Name;
         if (0 < wk.Length) wk = wk[1..]; else wk = "-";
         sFloorItem.LinkNames = wk;
         sFloorItem.Elevation = item;
         if (null != settingData)
         {
            bool typicalFloor = false;
            // The first level of the group that has a saved level entry decides: output true makes
            // the row a floor, false moves on to the next level; a level with no entry decides by
            // its structural flag instead.
            foreach (Autodesk.Revit.DB.Level levelX in levels[item])
            {
               XmlElement? outputFloor
                  = XmlDef.SelectElement(settingData, ["level" + XmlDef.CreateAttString("uid", levelX.UniqueId)]);
               if (null != outputFloor)
               {
                  bool b = false;
                  // bool.TryParse ignores case and leaves b false for a missing or unreadable
                  // attribute, so only a parsable true counts.
                  bool.TryParse(outputFloor.GetAttribute("output"), out b);
                  if (!b)
                  {
                     continue;
                  }
                  typicalFloor = true;
                  break;
               }
               else if (1 == levelX.get_Parameter(BuiltInParameter.LEVEL_IS_STRUCTURAL).AsInteger())
               {
                  typicalFloor = true;
                  break;
               }
            }
            sFloorItem.IsFloorOrg = typicalFloor;
         }
         else
         {
            // Without settings a row is a floor when any level in its group is marked structural.
            sFloorItem.IsFloorOrg = levels[item].Exists(x => 1 == x.get_Parameter(BuiltInParameter.LEVEL_IS_STRUCTURAL).AsInteger());
         }
         // IsFloorOrg keeps the computed starting value, and the equipment row is given the same
         // floor state as its floor row.
         sFloorItem.IsFloor = sFloorItem.IsFloorOrg;
         equipmentFloorItem.IsFloor = sFloorItem.IsFloor;
         if (null != settingData)
         {
            bool ground = false;
            foreach (Autodesk.Revit.DB.Level levelX in levels[item])
            {
               XmlElement? outputFloor
                  = XmlDef.SelectElement(settingData, ["level" + XmlDef.CreateAttString("uid", levelX.UniqueId)]);
               if (null != outputFloor)
               {
                  bool b = false;
                  bool.TryParse(outputFloor.GetAttribute("ground"), out b);
                  if (b)
                  {
                     ground = true;
                     break;
                  }
               }
            }
            if (ground)
            { // 指定されていたら
               // Only one ground floor may be set from the settings: because rows are built
               // top-down, the highest group with ground="true" wins and lower ones are cleared.
               if (!vwmSetFloor.Object.FloorList.Exists(x => x.IsGroundFloor))
               { // 登録済みでなければ
                  sFloorItem.IsGroundFloor = true;
               }
               else
               {
                  sFloorItem.IsGroundFloor = false;
               }
            }
            else
            {
               sFloorItem.IsGroundFloor = false;
            }
         }
         else
         {
            // Without settings the ground floor is the group nearest to zero elevation chosen
            // above.
            if (mainLevelElevation == item) // 0に近いもの
            {
               sFloorItem.IsGroundFloor = true;
            }
            else
            {
               sFloorItem.IsGroundFloor = false;
            }
         }
         if (null != settingData)
         {
            string useLevel = "";
            foreach (Autodesk.Revit.DB.Level levelX in levels[item])
            {
               XmlElement? outputFloor
                  = XmlDef.SelectElement(settingData, ["level" + XmlDef.CreateAttString("uid", levelX.UniqueId)]);
               if (null != outputFloor)
               {
                  bool b = false;
                  bool.TryParse(outputFloor.GetAttribute("use"), out b);
                  if (b)
                  {
                     useLevel = levelX.UniqueId;
                     break;
                  }
               }
            }
            // A saved "use" UniqueId selects that level's name entry; FirstOrDefault returns a
            // pair with a null Key when it is no longer listed.
            if ("" != useLevel)
            {
               sFloorItem.SelectedName = sFloorItem.Names.FirstOrDefault((x) => x.Key == useLevel);
            }
            var checkSelect = sFloorItem.SelectedName;
            // An empty or missing key falls back to the first name entry, so a selection always
            // exists when Names has entries.
            if (string.IsNullOrEmpty(checkSelect.Key))
            {
               sFloorItem.SelectedName = sFloorItem.Names[0];
            }
         }
         else
         {
            sFloorItem.SelectedName = sFloorItem.Names[0];
         }
         if (null != settingData) // リンクモデルが選択されている場合はすべて解除した状態とする
         {
            // Base-floor flags are looked up by the selected level's UniqueId, so changing
            // SelectedName above changes which saved floor entry applies; only the exact text
            // "true" sets the flag.
            XmlElement? existBases
                  = XmlDef.SelectElement(settingData, ["floor" + XmlDef.CreateAttString("uid", sFloorItem.SelectedName.Key)]);
            if (null != existBases)
            {
               {
                  sFloorItem.IsBaseFloor = existBases.GetAttribute("typicalFloor") == "true";
               }
            }
            else
            {
               sFloorItem.IsBaseFloor = false;
            }
         }
         else
         {
            sFloorItem.IsBaseFloor = false;
         }
         // The four equipment base-floor flags are only restored when the export authority is
         // present; each follows the same rule of an exact "true" in the saved entry for the
         // selected level, and false otherwise.
         if (ElreTor.CustomAuthority.Authority_Export)
         {
            if (null != settingData) // リンクモデルが選択されている場合はすべて解除した状態とする
            {
               XmlElement? ventilationExistBases
                     = XmlDef.SelectElement(settingData, ["ventilationFloor" + XmlDef.CreateAttString("uid", sFloorItem.SelectedName.Key)]);
               if (null != ventilationExistBases)
               {
                  {
                     equipmentFloorItem.IsVentilationBaseFloor = ventilationExistBases.GetAttribute("typicalFloor") == "true";
                  }
               }
               else
               {
                  equipmentFloorItem.IsVentilationBaseFloor = false;
               }
            }
            else
            {
               equipmentFloorItem.IsVentilationBaseFloor = false;
            }
            if (null != settingData) // リンクモデルが選択されている場合はすべて解除した状態とする
            {
               XmlElement? airConditioningExistBases
                     = XmlDef.SelectElement(settingData, ["airConditioningFloor" + XmlDef.CreateAttString("uid", sFloorItem.SelectedName.Key)]);
               if (null != airConditioningExistBases)
               {
                  {
                     equipmentFloorItem.IsAirConditioningBaseFloor = airConditioningExistBases.GetAttribute("typicalFloor") == "true";
                  }
               }
               else
               {
                  equipmentFloorItem.IsAirConditioningBaseFloor = false;
               }
            }
            else
            {
               equipmentFloorItem.IsAirConditioningBaseFloor = false;
            }
            if (null != settingData) // リンクモデルが選択されている場合はすべて解除した状態とする
            {
               XmlElement? lightingExistBases
                     = XmlDef.SelectElement(settingData, ["lightingFloor" + XmlDef.CreateAttString("uid", sFloorItem.SelectedName.Key)]);
               if (null != lightingExistBases)
               {
                  {
                     equipmentFloorItem.IsLightingBaseFloor = lightingExistBases.GetAttribute("typicalFloor") == "true";
                  }
               }
               else
               {
                  equipmentFloorItem.IsLightingBaseFloor = false;
               }
            }
            else
            {
               equipmentFloorItem.IsLightingBaseFloor = false;
            }
            if (null != settingData) // リンクモデルが選択されている場合はすべて解除した状態とする
            {
               XmlElement? hotWaterSupplyExistBases
                     = XmlDef.SelectElement(settingData, ["hotWaterSupplyFloor" + XmlDef.CreateAttString("uid", sFloorItem.SelectedName.Key)]);
               if (null != hotWaterSupplyExistBases)
               {
                  {
                     equipmentFloorItem.IsHotWaterSupplyBaseFloor = hotWaterSupplyExistBases.GetAttribute("typicalFloor") == "true";
                  }
               }
               else
               {
                  equipmentFloorItem.IsHotWaterSupplyBaseFloor = false;
               }
            }
            else
            {
               equipmentFloorItem.IsHotWaterSupplyBaseFloor = false;
            }
         }
      }

      // 設定を反映
      if (null != settingData)
      {
         // Copying fittings is on only for an exact "true" in the saved setting, and on by default
         // when no setting applies.
         vwmSetFloor.Object.FittingCopy = settingData.GetAttribute("copyFittings") == "true";
         foreach (FloorListItem item in vwmSetFloor.Object.FloorList)
         {
            XmlElement? existBases
               = XmlDef.SelectElement(settingData, ["floor" + XmlDef.CreateAttString("uid",
                  item.SelectedName.Key)]);
            if (null != existBases)
            {
               string referencrFloorUid = existBases.GetAttribute("referenceFloor");
               // A KeyValuePair is a struct, so a missed lookup yields a pair with a null Key,
               // which sends the row to its first base floor.
               KeyValuePair<string, string> reference
                  = item.BaseFloors.FirstOrDefault(x => x.Key == referencrFloorUid);
               if (null != reference.Key)
               {
                  item.SelectedBaseFloor = reference;
               }
               else
               {
                  item.SelectedBaseFloor = item.BaseFloors[0];
               }
            }
            else
            {
               item.SelectedBaseFloor = item.BaseFloors[0];
            }
         }
      }
      else
      {
         vwmSetFloor.Object.FittingCopy = true;
         foreach (FloorListItem item in vwmSetFloor.Object.FloorList)
         {
            item.SelectedBaseFloor = item.BaseFloors[0];
         }
      }

      // ■　衛生・設備床
      if (ElreTor.CustomAuthority.Authority_EquipmentFloor)
      {
         frm.EquipmentFloor.Visibility = Visibility.Collapsed;
         if (null != settingData)
         {
            foreach (FloorListItem item in vwmSetFloor.Object.FloorList)
            {
               XmlElement? existVentiBases
                  = XmlDef.SelectElement(settingData, ["ventilationFloor" + XmlDef.CreateAttString("uid",
                  item.SelectedName.Key)]);
               if (null != existVentiBases)
               {
                  string referencrFloorUid = existVentiBases.GetAttribute("referenceFloor");
                  KeyValuePair<string, string> reference
                     = item.EquipmentFloorListItem.VentilationBaseFloors.FirstOrDefault(x => x.Key == referencrFloorUid);
                  if (null != reference.Key)
                  {
                     item.EquipmentFloorListItem.SelectedVentilationBaseFloor = reference;
                  }
                  else
                  {
                     item.EquipmentFloorListItem.SelectedVentilationBaseFloor = item.BaseFloors[0];
                  }
               }
               else
               {
                  item.EquipmentFloorListItem.SelectedVentilationBaseFloor = item.BaseFloors[0];
               }
               XmlElement? existAirConditioningBases
                  = XmlDef.SelectElement(settingData, ["airConditioningFloor" + XmlDef.CreateAttString("uid",
                  item.SelectedName.Key)]);
               if (null != existAirConditioningBases)
               {
                  string referencrFloorUid = existAirConditioningBases.GetAttribute("referenceFloor");
                  KeyValuePair<string, string> reference
                     = item.EquipmentFloorListItem.AirConditioningBaseFloors.FirstOrDefault(x => x.Key == referencrFloorUid);
                  if (null != reference.Key)
                  {
                     item.EquipmentFloorListItem.SelectedAirConditioningBaseFloor = reference;
                  }
                  else
                  {
                     item.EquipmentFloorListItem.SelectedAirConditioningBaseFloor = item.BaseFloors[0];
                  }
               }
               else
               {
                  item.EquipmentFloorListItem.SelectedAirConditioningBaseFloor = item.BaseFloors[0];
               }
               XmlElement? existLightingBases
                  = XmlDef.SelectElement(settingData, ["lightingFloor" + XmlDef.CreateAttString("uid",
                  item.SelectedName.Key)]);
               if (null != existLightingBases)
               {
                  string referencrFloorUid = existLightingBases.GetAttribute("referenceFloor");
                  KeyValuePair<string, string> reference
                     = item.EquipmentFloorListItem.LightingBaseFloors.FirstOrDefault(x => x.Key == referencrFloorUid);
                  if (null != reference.Key)
                  {
                     item.EquipmentFloorListItem.SelectedLightingBaseFloor = reference;
                  }
                  else
                  {
                     item.EquipmentFloorListItem.SelectedLightingBaseFloor = item.BaseFloors[0];
                  }
               }
               else
               {
                  item.EquipmentFloorListItem.SelectedLightingBaseFloor = item.BaseFloors[0];
               }
               XmlElement? existHotWaterSupplyBases
                  = XmlDef.SelectElement(settingData, ["hotWaterSupplyFloor" + XmlDef.CreateAttString("uid",
                  item.SelectedName.Key)]);
               if (null != existHotWaterSupplyBases)
               {
                  string referencrFloorUid = existHotWaterSupplyBases.GetAttribute("referenceFloor");
                  KeyValuePair<string, string> reference
                     = item.EquipmentFloorListItem.HotWaterSupplyBaseFloors.FirstOrDefault(x => x.Key == referencrFloorUid);
                  if (null != reference.Key)
                  {
                     item.EquipmentFloorListItem.SelectedHotWaterSupplyBaseFloor = reference;
                  }
                  else
                  {
                     item.EquipmentFloorListItem.SelectedHotWaterSupplyBaseFloor = item.BaseFloors[0];
                  }
               }
               else
               {
                  item.EquipmentFloorListItem.SelectedHotWaterSupplyBaseFloor = item.BaseFloors[0];
               }
            }
         }
         else
         {
            foreach (FloorListItem item in vwmSetFloor.Object.FloorList)
            {
               item.EquipmentFloorListItem.SelectedVentilationBaseFloor = item.BaseFloors[0];
               item.EquipmentFloorListItem.SelectedAirConditioningBaseFloor = item.BaseFloors[0];
               item.EquipmentFloorListItem.SelectedLightingBaseFloor = item.BaseFloors[0];
               item.EquipmentFloorListItem.SelectedHotWaterSupplyBaseFloor = item.BaseFloors[0];
            }
         }
      }
      else
      {
         frm.EquipmentFloor.Visibility = Visibility.Collapsed;
      }

      // ■　基準階
      if (!vwmSetFloor.Object.FloorList.Exists(x => x.IsGroundFloor))
      {
         foreach (FloorListItem item in vwmSetFloor.Object.FloorList)
         {
            if (mainLevelElevation == item.Elevation) // 0に近いもの
            {
               item.IsGroundFloor = true;
               break;
            }
         }
      }

      // ■　境界
      if (null != settingData)
      {
         // The saved "bondary" attribute selects core-center only for the exact text "CoreCenter";
         // BoundaryCenter is not touched on this path.
         vwmSetBoundary.Object.BoundaryCore = settingData.GetAttribute("bondary") == "CoreCenter";
      }
      else
      {
         // Without settings the document's own area boundary location is mapped onto the two
         // choices offered: Finish becomes Center and CoreBoundary becomes CoreCenter.
         SpatialElementBoundaryLocation bonndary
            = AreaVolumeSettings.GetAreaVolumeSettings(doc).GetSpatialElementBoundaryLocation(SpatialElementType.Area);
         switch (bonndary)
         {
            case SpatialElementBoundaryLocation.Finish:
               bonndary = SpatialElementBoundaryLocation.Center;
               break;
            case SpatialElementBoundaryLocation.CoreBoundary:
               bonndary = SpatialElementBoundaryLocation.CoreCenter;
               break;
         }
         // Any location other than Center or CoreCenter after the mapping leaves both boundary
         // flags unchanged.
         switch (bonndary)
         {
            case SpatialElementBoundaryLocation.Center:
               vwmSetBoundary.Object.BoundaryCenter = true;
               break;
            case SpatialElementBoundaryLocation.CoreCenter:
               vwmSetBoundary.Object.BoundaryCore = true;
               break;
         }
      }

      // ■　ファイル名の設定
      vwmSetFileName.Object.OutputDocumentFileName = doc.PathName;
      // The configured output name is used only when no setting applied and the document file name
      // matched the configured input file name.
      if (null == settingData && inputDatafilepath == doc.PathName)
      {
         vwmSetFileName.Object.OutputFileName = outputFilepath;
      }
      else if (null != settingData)
      {
         vwmSetFileName.Object.OutputFileName = settingData.GetAttribute("outputName");
      }
      else
      {
         // Otherwise the name is the document's file name with the output extension, placed in the
         // folder of the previous output when that folder still exists, else in My Documents;
         // C:\p\A.rvt with no usable previous folder gives My Documents\A.rvt's stem A plus
         // ".rblp".
         string filepath
            = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
         // 前回の設定
         if (!string.IsNullOrEmpty(outputFilepath)
            && Directory.Exists(Path.GetDirectoryName(outputFilepath)))
         {
            filepath = Path.GetDirectoryName(outputFilepath);
         }
         vwmSetFileName.Object.OutputFileName
            = Path.Combine(filepath, Path.GetFileNameWithoutExtension(doc.PathName) + outputFileExtension);
      }
      // 拡張子が違えば矯正 (an empty name stays empty: the file name page asks for one)
      if (!string.IsNullOrEmpty(vwmSetFileName.Object.OutputFileName)
         && Path.GetExtension(vwmSetFileName.Object.OutputFileName) != outputFileExtension)
      {
         // A name such as C:\out\data.xml becomes C:\out\data.rblp in the same folder.
         vwmSetFileName.Object.OutputFileName
            = Path.Combine(Path.GetDirectoryName(vwmSetFileName.Object.OutputFileName), Path.GetFileNameWithoutExtension(vwmSetFileName.Object.OutputFileName) + outputFileExtension);
      }

      // データ作成まで
      viewModel.SettingVisible = Visibility.Visible;
      viewModel.ExecuteVisible = Visibility.Collapsed;
      // Setting the owner to Revit's main window keeps the modal dialog above Revit and ties it to
      // that window.
      WindowInteropHelper windowInteropHelper = new(frm)
      {
         Owner = MainWindowHandle
      };
      frm.ShowDialog();
      MessageBox.SetForegroundWindow(MainWindowHandle);

      // The result is Succeeded however the dialog was closed.
      return Result.Succeeded;
   }
}
