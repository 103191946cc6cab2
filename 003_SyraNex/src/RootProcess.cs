/*
 * Builds one export run over a set of Revit documents, turning their elements into process objects
 * and writing them out category by category. The document constructor first fills the shared
 * metadata through Config. It then makes a validation pass that gathers the rooms, spaces or areas
 * to be exported and can cancel the run. A second pass then calls DocumentSetting for each
 * document and walks every enabled category. DocumentSetting sets the per-document state the later
 * steps read: base point, transform, design options, phase ids and length formatting on
 * ElementBaseProcess and ParameterProcess. Each category is written with Output.FileOut and its
 * lists are cleared before the next; progress calls to vwmOutput.UpdateCount can set Cancel and
 * end the constructor early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using System.Windows;
using Autodesk.Revit.DB.ExtensibleStorage;
using Belnedex.Shared.Common;
using SyraNex.RevitAnalysis.Analysis;

namespace SyraNex
{
    /// <summary>
    /// ISPCトップデータ
    /// </summary>
    public class RootProcess : Root
    {
        /// <summary>
        /// キャンセル状態
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public bool Cancel { get; protected set; }

        /// <summary>
        /// プロジェクト基線の底部
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public XYZ BasePoint { get; private set; }

        /// <summary>
        /// Like the other ScriptIgnore members, this is left out when the object is serialized with
        /// JavaScriptSerializer. DocumentSetting sets it through the static Object: to the
        /// document's entry in transformDatas, or to Transform.Identity when that entry is null.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public Transform Transform;

        /// <summary>
        /// Holds the document currently being processed. DocumentSetting reassigns it through
        /// Object for each document in turn, so it reflects only the most recent DocumentSetting
        /// call.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public Document Document { get; private set; }

        [System.Web.Script.Serialization.ScriptIgnore]
        public int DocumentId { get; set; }

        [System.Web.Script.Serialization.ScriptIgnore]
        public int UnitId { get; set; }

        [System.Web.Script.Serialization.ScriptIgnore]
        public Dictionary<string, Unit> UnitDictionary { get; set; } = new Dictionary<string, Unit>();

        /// <summary>
        /// Rebuilt from scratch by every DocumentSetting call. It maps each design option id of the
        /// current document to the flag given for it in documentDesignOptions.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public Dictionary<ElementId, bool> DesignOptions;

        /// <summary>
        /// シングルトン用オブジェクト
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public static RootProcess Object;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RootProcess()
        {
            // Only fills the shared metadata; unlike the document constructor it doesn't set the
            // static Object or read any document.
            Config();
        }

        /// <summary>
        /// 共通データの初期化
        /// </summary>
        public void Config()
        {
            // These identification values are hard-coded rather than read from the running host.
            OriginalApplicationName = "Revit";

            OriginalApplicationVersion = "2021";

            ApplicationName = "B-LOOP for Revit";

            ApplicationVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3);

            FormatVersion = "1.0.0";

            // Left empty here; the document constructor overwrites it with its
            // parameterListVersion argument right after calling Config.
            ParameterListVersion = "";

            // Captured when Config runs, in local time with minute precision: a slash-separated
            // date and a 24-hour time.
            Date = DateTime.Now.ToString("yyyy/MM/dd HH:mm");

            // Stored as the int value of the RoomBoundary enum: Core when the boundary setting's
            // BoundaryCore flag is on, otherwise Center.
            RoomBoundaryLocation = vwmSetBoundary.Object.BoundaryCore
                  ? (int)RoomBoundary.Core
                  : (int)RoomBoundary.Center;
        }

        /// <summary>
        /// Makes one document current: reads its project base point, picks its transform, rebuilds
        /// DesignOptions, resolves the selected phases and prepares length formatting. It must run
        /// after the static Object has been assigned, because Transform and Document are written
        /// through Object rather than this. It must also run before that document's elements are
        /// processed.
        /// </summary>
        private void DocumentSetting(
            KeyValuePair<Document, Dictionary<System.Type, ICollection<Element>>> documentData,
            Dictionary<Document, Transform> transformDatas,
            Dictionary<Document, Dictionary<string, Dictionary<string, bool>>> documentDesignOptions)
        {
            // Takes the first project base point element of the document. The code expects one to
            // exist, since its Position is read unconditionally on the next line.
            var pos = new FilteredElementCollector(documentData.Key)
                .OfCategory(BuiltInCategory.OST_ProjectBasePoint)
                .OfClass(typeof(BasePoint))
                .ToElements()
                .FirstOrDefault() as BasePoint;

            // BasePoint is set on this instance, while Transform and Document below go through
            // Object; in the document constructor both refer to the same object.
            BasePoint = pos.Position;

            // Indexer lookup: the document must be a key of transformDatas or a
            // KeyNotFoundException is thrown. A present key with a null value falls back to
            // identity below.
            var transform = transformDatas[documentData.Key];

            DesignOptions = new Dictionary<ElementId, bool>();
            // Flattens the outer dictionary. Its keys are ignored, and every inner key is treated
            // as a design option unique id. Dictionary.Add throws if the same option appears in
            // two inner dictionaries, so each option may occur only once per document.
            foreach (var designOptions in documentDesignOptions[documentData.Key].Values)
            {
                foreach (var designOptionsKey in designOptions.Keys)
                {
                    // GetElement with a string looks the element up by unique id; the result is
                    // cast to DesignOption and its Id becomes the key.
                    var designOption = documentData.Key.GetElement(designOptionsKey) as DesignOption;
                    DesignOptions.Add(designOption.Id, designOptions[designOptionsKey]);
                }
            }

            if (transform != null)
            {
                Object.Transform = transform;
            }
            else
            {
                Object.Transform = Transform.Identity;
            }

            Object.Document = documentData.Key;

            // Replaced, not appended, for each document, so the phase filter always uses the
            // current document's phases.
            ElementBaseProcess.PhaseIds = new List<ElementId>();
            // The phase unique ids come from the phase setting keyed by the document's PathName.
            // Each one is resolved to its ElementId in this document.
            foreach (string guid in vwmSetPhase.Object.PhaseGuids(documentData.Key.PathName))
            {
                ElementBaseProcess.PhaseIds.Add(documentData.Key.GetElement(guid).Id);
            }

            Document doc = documentData.Key;
            UnitSystem unit = 0;
            // The display unit system's enum name is parsed case-insensitively into UnitSystem, so
            // a METRIC display maps to UnitSystem.Metric. If no name matches, TryParse leaves unit
            // at the enum's default value.
            Enum.TryParse<UnitSystem>(Enum.GetName(typeof(DisplayUnit), doc.DisplayUnitSystem), true, out unit);
            // A fresh Units object replaces the previous document's, so formatting never carries
            // over between documents.
            ParameterProcess.Units = new Units(unit);
            var unitTypeId = SpecTypeId.Length;
            // Starts from the document's own length format options, so its unit and rounding are
            // kept; only default use, grouping and the symbol are changed below.
            var formatOptions = doc.GetUnits().GetFormatOptions(unitTypeId);

            // UseDefault must be false for these explicit options to take effect. Digit grouping
            // is turned off so formatted lengths contain no thousands separators.
            formatOptions.UseDefault = false;
            formatOptions.UseDigitGrouping = false;

            // 単位記号を非表示
            formatOptions.SetSymbolTypeId(new ForgeTypeId());

            // Only the length spec is customised; every other spec keeps the defaults of the new
            // Units object.
            ParameterProcess.Units.SetFormatOptions(unitTypeId, formatOptions);

        }

        /// <summary>
        /// Revitドキュメントからの共通データの初期化
        /// </summary>
        /// <param name="vwmOutput"></param>
        /// <param name="documentDatas"></param>
        /// <param name="transformDatas"></param>
        /// <param name="documentDesignOptions"></param>
        /// <param name="parameterListVersion"></param>
        public RootProcess(vwmOutput vwmOutput, 
                           Dictionary<Document,Dictionary<System.Type, ICollection<Element>>> documentDatas, 
                           Dictionary<Document, Transform> transformDatas,
                           Dictionary<Document, Dictionary<string, Dictionary<string, bool>>> documentDesignOptions,
                           string parameterListVersion)
        {
            // Config runs first so that the parameterListVersion written just after overrides its
            // empty value.
            Config();
            // Must be assigned before the first DocumentSetting call, which writes Transform and
            // Document through Object.
            Object = this;
            // Units is created only if still null, so an existing list is kept.
            if (Object.Units == null) Object.Units = new List<Unit>();
            Object.ParameterListVersion = parameterListVersion;
            // The selected scheme string decides the exported model type. Rooms and Spaces pass
            // through unchanged, Spaces_NoParameter is exported as Spaces, and any other value
            // becomes Areas.
            var modelType = vwmSelectSpatial.Object.GetSelectedAreaScheme();
            switch (modelType)
            {
                case "Rooms":
                case "Spaces":
                    ExportedModelType = modelType;
                    break;
                case "Spaces_NoParameter":
                    ExportedModelType = "Spaces";
                    break;
                default:
                    ExportedModelType = "Areas";
                    break;
            }

            //データを出力する前にエリアスキームチェック
            List<Element> floorCounterList = new List<Element>();

            // First pass: gathers, across all documents, only the spatial elements that would be
            // exported, to decide whether export can proceed. DocumentSetting is called per
            // document because the phase test reads the PhaseIds it sets.
            foreach (var documentData in documentDatas)
            {
                DocumentSetting(documentData, transformDatas, documentDesignOptions);
                // This switch uses the raw selection rather than ExportedModelType, so
                // Spaces_NoParameter still reaches the Spaces branch.
                switch (modelType)
                {
                    case "Rooms":
                        // Rooms are filtered by IsOutput and phase only; IsOutputSpatial isn't
                        // applied to them here.
                        foreach (Autodesk.Revit.DB.Architecture.Room spaceElement in documentData.Value[typeof(Room)])
                        {
                            if (!ElementBaseProcess.IsOutput(spaceElement)) continue;

                            var phaseId = spaceElement.get_Parameter(BuiltInParameter.ROOM_PHASE).AsElementId();
                            // A room with no phase (InvalidElementId) is always kept; otherwise
                            // its phase must be among the selected phases of its document.
                            if (phaseId == ElementId.InvalidElementId || ElementBaseProcess.PhaseIds.Contains(phaseId))
                            {
                                floorCounterList.Add(spaceElement);
                            }
                        }
                        break;
                    case "Spaces":
                    case "Spaces_NoParameter":
                        foreach (Autodesk.Revit.DB.Mechanical.Space spaceElement in documentData.Value[typeof(Space)])
                        {
                            if (!ElementBaseProcess.IsOutput(spaceElement) ||
                               !ElementBaseProcess.IsOutputSpatial(spaceElement)) continue;


                            var phaseId = spaceElement.get_Parameter(BuiltInParameter.ROOM_PHASE).AsElementId();
                            if (phaseId == ElementId.InvalidElementId || ElementBaseProcess.PhaseIds.Contains(phaseId))
                            {
                                floorCounterList.Add(spaceElement);
                            }
                        }
                        break;
                    default:
                        // Areas are filtered by IsOutput and IsOutputSpatial, with no phase test.
                        foreach (Autodesk.Revit.DB.Area spaceElement in documentData.Value[typeof(Area)])
                        {
                            if (!ElementBaseProcess.IsOutput(spaceElement) ||
                             !ElementBaseProcess.IsOutputSpatial(spaceElement)) continue;

                            floorCounterList.Add(spaceElement);
                        }
                        break;
                }
            }

            // Only the Areas model type gets the area scheme check, which sees every gathered
            // area. For Rooms and Spaces the only requirement is that at least one element was
            // gathered.
            if ("Areas" == ExportedModelType)
            {
                // エリアスキームチェック。
                // エラーがある場合は出力を止める。
                var spatialCheck = new SpatialCheck(floorCounterList, vwmOutput);
                // SpatialCheck can already request cancellation while being constructed. Otherwise
                // Execute runs the check and returns true when export must stop.
                if (spatialCheck.Cancel)
                {
                    Cancel = true;
                    return;
                }
                else
                {
                    if (spatialCheck.Execute(vwmOutput))
                    {
                        Cancel = true;
                        return;
                    }
                }
            }
            else if (floorCounterList.Count == 0)
            {
                // The type name from SpatialCheck.OutputType fills both {0} placeholders of the
                // warning. The run is then cancelled before anything is written.
                MessageBox.Show(vwmOutput.Window, string.Format("{0}が存在しない為、出力できません。\n{0}を作成してください。", SpatialCheck.OutputType()), SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
                Cancel = true;
                return;
            }

            //出力するカウンターを取得
            vwmOutput.Object.InitCount(vwmOutput.Object.Output.Count);

            //各データを作成して出力する
            foreach (var documentData in documentDatas)
            {
                // Second pass: DocumentSetting runs again because the first pass left the last
                // document current, and every category below reads the state of this document.
                DocumentSetting(documentData, transformDatas, documentDesignOptions);
                // The file name without folder or extension labels the progress updates; a
                // PathName ending in Tower.rvt gives Tower.
                string docTitle = System.IO.Path.GetFileNameWithoutExtension(documentData.Key.PathName);

                #region プロジェクト情報

                ICollection<Element> projectInformation = null;
                // Every section follows the same shape. It runs only if Output lists the class
                // name, and it indexes documentData.Value by the Revit type, so that type must be
                // present in the dictionary. It converts the elements and calls UpdateCount once
                // per element, including skipped ones. A true result sets Cancel and leaves the
                // loop, and the following Cancel check returns from the constructor before that
                // section's FileOut.
                if (Output.ContainsClass(typeof(ProjectInformation).Name))
                {
                    projectInformation = documentData.Value[typeof(ProjectInformation)];
                    foreach (ProjectInfo element in projectInformation)
                    {
                        // Every ProjectInfo element becomes a process object, with no IsOutput
                        // filter.
                        ProjectInformations.Add(new ProjectInformationProcess(element));

                        if (vwmOutput.UpdateCount(docTitle, "プロジェクト情報"))
                        { Cancel = true; break; }
                    }
                    // Project information and levels check Cancel inside their if, while grids and
                    // the later sections check it just after. Either way, nothing of the cancelled
                    // section is written.
                    if (Cancel) return;
                }
                #region レベル

                ICollection<Element> level = null;
                if (Output.ContainsClass(typeof(Level).Name))
                {
                    level = documentData.Value[typeof(Level)];
                    foreach (Autodesk.Revit.DB.Level element in level)
                    {
                        // Levels are also taken without IsOutput filtering, unlike grids below.
                        Levels.Add(new LevelProcess(element));

                        if (vwmOutput.UpdateCount(docTitle, "レベル"))
                        { Cancel = true; break; }
                    }
                    if (Cancel) return;

                }

                #endregion
                #region 通り芯

                ICollection<Element> grid = null;
                if (Output.ContainsClass(typeof(Grid).Name))
                {
                    grid = documentData.Value[typeof(Grid)];
                    foreach (Autodesk.Revit.DB.Grid element in grid)
                    {
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            Grids.Add(new GridProcess(element));
                        }
                        if (vwmOutput.UpdateCount(docTitle, "通り芯"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                // Project information, levels and grids are written together under the Grid name,
                // and their lists are released afterwards.
                Output.FileOut(this, nameof(Grid), false);
                Output.ClearList(ProjectInformations);
                Output.ClearList(Levels);
                Output.ClearList(Grids);
                // Clear is called on the caller's own collections, so documentDatas no longer
                // holds these elements once the section is done.
                projectInformation?.Clear();
                level?.Clear();
                grid?.Clear();
                #endregion

                #region 部屋

                ICollection<Element> room = null;
                if (Output.ContainsClass(typeof(Room).Name))
                {
                    room = documentData.Value[typeof(Room)];

                    // The shared analysis object's AnalysisType is switched before any RoomProcess
                    // is built; the area and space sections switch it to their own type the same
                    // way.
                    Output.Object.Analysis.AnalysisType = SegmentType.Room;

                    foreach (Autodesk.Revit.DB.Architecture.Room element in room)
                    {
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            var phaseId = element.get_Parameter(BuiltInParameter.ROOM_PHASE).AsElementId();
                            // Same phase rule as the first pass: no phase, or one of the selected
                            // phases.
                            if (phaseId == ElementId.InvalidElementId || ElementBaseProcess.PhaseIds.Contains(phaseId))
                            {
                                Rooms.Add(new RoomProcess(element));
                            }
                        }
                        if (vwmOutput.UpdateCount(docTitle, "部屋"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Room), false);
                Output.ClearList(Rooms);
                room?.Clear();
                #endregion
                #region エリア

                ICollection<Element> area = null;
                if (Output.ContainsClass(typeof(Area).Name))
                {
                    area = documentData.Value[typeof(Area)];

                    Output.Object.Analysis.AnalysisType = SegmentType.Area;
                    // The wall and column data of the shared analysis object are handed to
                    // AreaWallUitls together with Output.Object.Documents[0], the first entry of
                    // that list, whichever document is current.
                    SimpleAna.AreaWallUitls.Initialize(
                        Output.Object.Analysis.Walls,
                        Output.Object.Analysis.Columns,
                        Output.Object.Documents[0]);
                    foreach (Autodesk.Revit.DB.Area element in area)
                    {
                        // Areas keep both output filters here, matching the first pass.
                        if (ElementBaseProcess.IsOutput(element) &&
                           ElementBaseProcess.IsOutputSpatial(element))
                        {
                            Areas.Add(new AreaProcess(element));
                            // Each area scheme is added once: its UniqueId is compared with the
                            // GUID of the schemes already collected, and a null scheme is skipped.
                            var areaScheme = element.AreaScheme;
                            if (areaScheme != null &&
                                !AreaSchemes.Exists(x => x.GUID == areaScheme.UniqueId))
                            {
                                AreaSchemes.Add(new AreaSchemeProcess(areaScheme));
                            }
                        }
                        // This sum covers every area in the collection, whether or not it passed
                        // the output filters. The value goes through FormatArea and back through
                        // double.TryParse, so it's added at the formatted precision, and text that
                        // doesn't parse adds 0. BuildingArea isn't reset between documents in this
                        // loop, so the total builds up over all of them.
                        if (element.AreaScheme.Name == "建築面積")
                        {
                            double dot = 0;
                            double.TryParse(PointProcess.FormatArea(element.Area), out dot);
                            BuildingArea += dot;
                        }

                        if (vwmOutput.UpdateCount(docTitle, "エリア"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Area), false);
                Output.ClearList(Areas);
                Output.ClearList(AreaSchemes);
                area?.Clear();
                #endregion

                #region スペース情報

                ICollection<Element> space = null;
                if (Output.ContainsClass(typeof(Space).Name))
                {
                    space = documentData.Value[typeof(Space)];
                    
                    Output.Object.Analysis.AnalysisType = SegmentType.Space;

                    foreach (Autodesk.Revit.DB.Mechanical.Space element in space)
                    {
                        // Spaces in this pass use IsOutput and phase only; the IsOutputSpatial
                        // test applied in the first pass isn't repeated here.
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            var phaseId = element.get_Parameter(BuiltInParameter.ROOM_PHASE).AsElementId();
                            if (phaseId == ElementId.InvalidElementId || ElementBaseProcess.PhaseIds.Contains(phaseId))
                            {
                                Spaces.Add(new SpaceProcess(element));
                            }
                        }
                        if (vwmOutput.UpdateCount(docTitle, "スペース"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Space), false);
                Output.ClearList(Spaces);
                space?.Clear();
                #endregion
                #region ゾーン情報

                ICollection<Element> zone = null;
                // nameof(Zone) gives the same text as typeof(Zone).Name. The loop below only casts
                // each element and advances progress.
                if (Output.ContainsClass(nameof(Zone)))
                {
                    zone = documentData.Value[typeof(Zone)];
                    foreach (var element in zone)
                    {
                        var zone2 = (Autodesk.Revit.DB.Mechanical.Zone)element;

                        if (vwmOutput.UpdateCount(docTitle, "ゾーン"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Zone), false);
                Output.ClearList(Zones);
                zone?.Clear();
                #endregion

                #region 壁情報

                ICollection<Element> wall = null;
                if (Output.ContainsClass(typeof(Wall).Name))
                {
                    wall = documentData.Value[typeof(Wall)];
                    foreach (Autodesk.Revit.DB.Wall element in wall)
                    {
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            Walls.Add(new WallProcess(element));
                            // Types are collected once each: Exists scans WallTypes for a matching
                            // GUID, so many walls of one type add a single WallTypeProcess. The
                            // type lists for floors, roofs, columns and the other family instances
                            // follow the same rule.
                            if (!WallTypes.Exists(x => x.GUID == element.WallType.UniqueId))
                            {
                                WallTypes.Add(new WallTypeProcess(element.WallType));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "壁"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Wall), false);
                Output.ClearList(Walls);
                Output.ClearList(WallTypes);
                wall?.Clear();
                #endregion

                #region 床

                ICollection<Element> floor = null;
                if (Output.ContainsClass(typeof(Floor).Name))
                {
                    floor = documentData.Value[typeof(Floor)];
                    foreach (Autodesk.Revit.DB.Floor element in floor)
                    {
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            Floors.Add(new FloorProcess(element));

                            if (!FloorTypes.Exists(x => x.GUID == element.FloorType.UniqueId))
                            {
                                FloorTypes.Add(new FloorTypeProcess(element.FloorType));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "床"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Floor), false);
                Output.ClearList(Floors);
                Output.ClearList(FloorTypes);
                floor?.Clear();
                #endregion

                #region 天井

                ICollection<Element> ceiling = null;
                if (Output.ContainsClass(typeof(Ceiling).Name))
                {
                    ceiling = documentData.Value[typeof(Ceiling)];
                    foreach (Autodesk.Revit.DB.Ceiling element in ceiling)
                    {
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            Ceilings.Add(new CeilingProcess(element));
                            // Ceilings read their type through GetTypeId on the current document
                            // rather than through a typed property, and the result is cast to
                            // CeilingType.
                            var ceilingType = Object.Document.GetElement(element.GetTypeId()) as Autodesk.Revit.DB.CeilingType;
                            if (!CeilingTypes.Exists(x => x.GUID == ceilingType.UniqueId))
                            {
                                CeilingTypes.Add(new CeilingTypeProcess(ceilingType));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "天井"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Ceiling), false);
                Output.ClearList(Ceilings);
                Output.ClearList(CeilingTypes);
                ceiling?.Clear();

                #endregion

                #region 屋根

                ICollection<Element> roof = null;
                if (Output.ContainsClass(typeof(Roof).Name))
                {
                    roof = documentData.Value[typeof(Roof)];
                    // Roofs are iterated as RoofBase, so every element in this collection must be
                    // a RoofBase or the foreach cast throws InvalidCastException.
                    foreach (Autodesk.Revit.DB.RoofBase element in roof)
                    {
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            Roofs.Add(new RoofProcess(element));

                            if (!RoofTypes.Exists(x => x.GUID == element.RoofType.UniqueId))
                            {
                                RoofTypes.Add(new RoofTypeProcess(element.RoofType));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "屋根"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Roof), false);
                Output.ClearList(Roofs);
                Output.ClearList(RoofTypes);
                roof?.Clear();
                #endregion

                #region 開口

                ICollection<Element> opening = null;
                if (Output.ContainsClass(typeof(Opening).Name))
                {
                    opening = documentData.Value[typeof(Opening)];
                    foreach (Autodesk.Revit.DB.Opening element in opening)
                    {
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            Openings.Add(new OpeningProcess(element));
                        }

                        if (vwmOutput.UpdateCount(docTitle, "開口"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Opening), false);
                Output.ClearList(Openings);
                opening?.Clear();
                #endregion

                #region 柱

                ICollection<Element> column = null;
                if (Output.ContainsClass(typeof(Column).Name))
                {
                    column = documentData.Value[typeof(Column)];
                    // Columns are FamilyInstances, and their Symbol is what gets deduplicated into
                    // ColumnTypes.
                    foreach (Autodesk.Revit.DB.FamilyInstance element in column)
                    {
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            Columns.Add(new ColumnProcess(element));

                            if (!ColumnTypes.Exists(x => x.GUID == element.Symbol.UniqueId))
                            {
                                ColumnTypes.Add(new ColumnTypeProcess(element.Symbol));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "柱"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Column), false);
                Output.ClearList(Columns);
                Output.ClearList(ColumnTypes);
                column?.Clear();
                #endregion

                #region 梁

                ICollection<Element> girder = null;
                if (Output.ContainsClass(typeof(Girder).Name))
                {
                    girder = documentData.Value[typeof(Girder)];
                    foreach (Autodesk.Revit.DB.FamilyInstance element in girder)
                    {
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            Girders.Add(new GirderProcess(element));

                            if (!GirderTypes.Exists(x => x.GUID == element.Symbol.UniqueId))
                            {
                                GirderTypes.Add(new GirderTypeProcess(element.Symbol));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "梁"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Girder), false);
                Output.ClearList(Girders);
                Output.ClearList(GirderTypes);
                girder?.Clear();
                #endregion

                #region ドア

                ICollection<Element> door = null;
                if (Output.ContainsClass(typeof(Door).Name))
                {
                    door = documentData.Value[typeof(Door)];
                    foreach (Autodesk.Revit.DB.FamilyInstance element in door)
                    {
                        // Besides IsOutput, a door needs a model bounding box (get_BoundingBox
                        // with a null view) and no SuperComponent. Instances nested inside another
                        // family are therefore left out even when their host is exported.
                        if (ElementBaseProcess.IsOutput(element) &&
                            // 通常の上記条件では取得できなかったUnitaryFrameなどを以下の条件で追加
                            element.get_BoundingBox(null) != null &&
                            // ネストされているWindowFrameなどを除外
                            element.SuperComponent == null)
                        {
                            Doors.Add(new DoorProcess(element));

                            if (!DoorTypes.Exists(x => x.GUID == element.Symbol.UniqueId))
                            {
                                DoorTypes.Add(new DoorTypeProcess(element.Symbol));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "ドア"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Door), false);
                Output.ClearList(Doors);
                Output.ClearList(DoorTypes);
                door?.Clear();
                #endregion
                #region 窓

                ICollection<Element> window = null;
                if (Output.ContainsClass(typeof(OpeningWindow).Name))
                {
                    window = documentData.Value[typeof(OpeningWindow)];
                    foreach (Autodesk.Revit.DB.FamilyInstance element in window)
                    {
                        // Same three-part filter as doors.
                        if (ElementBaseProcess.IsOutput(element) &&
                            // 通常の上記条件では取得できなかったUnitaryFrameなどを以下の条件で追加
                            element.get_BoundingBox(null) != null &&
                            // ネストされているWindowFrameなどを除外
                            element.SuperComponent == null)
                        {
                            Windows.Add(new OpeningWindowProcess(element));

                            if (!WindowTypes.Exists(x => x.GUID == element.Symbol.UniqueId))
                            {
                                WindowTypes.Add(new WindowTypeProcess(element.Symbol));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "窓"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                // Windows are written under the literal name Window, not the OpeningWindow class
                // name used for the ContainsClass test.
                Output.FileOut(this, "Window", false);
                Output.ClearList(Windows);
                Output.ClearList(WindowTypes);
                window?.Clear();
                #endregion

                #region カーテンウォールパネル

                ICollection<Element> panel = null;
                if (Output.ContainsClass(typeof(Panel).Name))
                {
                    panel = documentData.Value[typeof(Panel)];
                    foreach (Autodesk.Revit.DB.Panel element in panel)
                    {
                        // Panels need a bounding box but, unlike doors and windows, panels with a
                        // SuperComponent are still accepted.
                        if (ElementBaseProcess.IsOutput(element) &&
                            // 通常の上記条件では取得できなかったUnitaryFrameなどを以下の条件で追加
                            element.get_BoundingBox(null) != null)
                        {
                            Panels.Add(new PanelProcess(element));
                            if (!PanelTypes.Exists(x => x.GUID == element.Symbol.UniqueId))
                            {
                                PanelTypes.Add(new PanelTypeProcess(element.Symbol));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "カーテンウォールパネル"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Panel), false);
                Output.ClearList(Panels);
                Output.ClearList(PanelTypes);
                panel?.Clear();
                #endregion

                #region 機器

                ICollection<Element> equipment = null;
                if (Output.ContainsClass(typeof(Equipment).Name))
                {
                    equipment = documentData.Value[typeof(Equipment)];
                    foreach (Autodesk.Revit.DB.FamilyInstance element in equipment)
                    {
                        if (ElementBaseProcess.IsOutput(element))
                        {
                            // The equipment, lighting, electrical and plumbing sections share this
                            // pattern: an IsOutput filter, then one type entry per distinct
                            // Symbol.
                            Equipments.Add(new EquipmentProcess(element));
                            if (!EquipmentTypes.Exists(x => x.GUID == element.Symbol.UniqueId))
                            {
                                EquipmentTypes.Add(new EquipmentTypeProcess(element.Symbol));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "機器"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Equipment), false);
                Output.ClearList(Equipments);
                Output.ClearList(EquipmentTypes);
                equipment?.Clear();
                #endregion

                #region 照明器具

                ICollection<Element> lighting = null;
                if (Output.ContainsClass(typeof(Lighting).Name))
                {
                    lighting = documentData.Value[typeof(Lighting)];
                    foreach (Autodesk.Revit.DB.FamilyInstance lighiting in lighting)
                    {
                        if (ElementBaseProcess.IsOutput(lighiting))
                        {
                            Lightings.Add(new LightingProcess(lighiting));
                            if (!LightingTypes.Exists(x => x.GUID == lighiting.Symbol.UniqueId))
                            {
                                LightingTypes.Add(new LightingTypeProcess(lighiting.Symbol));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "照明器具"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Lighting), false);
                Output.ClearList(Lightings);
                Output.ClearList(LightingTypes);
                equipment?.Clear();
                #endregion

                #region 電気設備

                ICollection<Element> electrical = null;
                if (Output.ContainsClass(typeof(Electric).Name))
                {
                    electrical = documentData.Value[typeof(Electric)];
                    foreach (Autodesk.Revit.DB.FamilyInstance electric in electrical)
                    {
                        if (ElementBaseProcess.IsOutput(electric))
                        {
                            Electrics.Add(new ElectricProcess(electric));
                            if (!ElectricTypes.Exists(x => x.GUID == electric.Symbol.UniqueId))
                            {
                                ElectricTypes.Add(new ElectricTypeProcess(electric.Symbol));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "電気設備"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Electric), false);
                Output.ClearList(Electrics);
                Output.ClearList(ElectricTypes);
                electrical?.Clear();
                #endregion

                #region 衛生器具

                ICollection<Element> plumbing = null;
                if (Output.ContainsClass(typeof(Plumbing).Name))
                {
                    plumbing = documentData.Value[typeof(Plumbing)];
                    foreach (Autodesk.Revit.DB.FamilyInstance fixture in plumbing)
                    {
                        if (ElementBaseProcess.IsOutput(fixture))
                        {
                            Plumbings.Add(new PlumbingProcess(fixture));
                            if (!PlumbingTypes.Exists(x => x.GUID == fixture.Symbol.UniqueId))
                            {
                                PlumbingTypes.Add(new PlumbingTypeProcess(fixture.Symbol));
                            }
                        }

                        if (vwmOutput.UpdateCount(docTitle, "衛生器具"))
                        { Cancel = true; break; }
                    }

                }

                if (Cancel) return;
                Output.FileOut(this, nameof(Plumbing), false);
                Output.ClearList(Plumbings);
                Output.ClearList(PlumbingTypes);
                plumbing?.Clear();
                #endregion

                #endregion
                //ドキュメント情報を追加
                DocumentInformations.Add(new DocumentInformationProcess(documentData.Key));

                //保存
                if (Cancel) return;
                // This is the only FileOut passed true, and it comes after all categories of the
                // document. DocumentInformations, Materials and PropertySets are cleared only
                // here, so anything added to Materials or PropertySets while this document was
                // processed stays until this write.
                Output.FileOut(this, "Document", true);
                Output.ClearList(DocumentInformations);
                Output.ClearList(Materials);
                Output.ClearList(PropertySets);
            }
        }
    }
}
