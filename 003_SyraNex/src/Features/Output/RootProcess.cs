/*
 * Exports Revit model data one category at a time. Each selected element is wrapped in a *Process
 * object and added to the matching list inherited from Root. Output.FileOut then writes the list,
 * and the list is cleared before the next category starts. One constructor exports placed
 * instances; before writing anything it gathers and validates the spatial elements (rooms, spaces
 * or areas). The other constructor exports only type elements. Both call DocumentSetting for each
 * document before touching its elements, because that method resets shared static state that the
 * process classes read: Object, Transform, Document, PhaseIds and ParameterProcess.Units.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using SyraNex.RevitAnalysis;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Windows;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// Root subclass that holds the export header and the per-category lists. The static Object
    /// field points at the instance being built, so other code can reach the current document,
    /// transform and design options through it.
    /// </summary>
    public class RootProcess : Root
    {
        /// <summary>
        /// Set to true when a progress update reports a cancel request or the spatial check aborts;
        /// the constructor then returns at once, leaving any lists not yet written unwritten.
        /// </summary>
        [JsonIgnore]
        public bool Cancel { get; protected set; }

        /// <summary>
        /// Position of the project base point of the document being processed; DocumentSetting
        /// overwrites it for every document, so it only describes the current one.
        /// </summary>
        [JsonIgnore]
        public XYZ BasePoint { get; private set; }

        /// <summary>
        /// Placement transform of the current document; DocumentSetting writes it through Object,
        /// falling back to identity when the caller supplied a null transform.
        /// </summary>
        [JsonIgnore]
        public Autodesk.Revit.DB.Transform Transform;

        /// <summary>
        /// Document whose elements are being wrapped right now; code such as the ceiling-type
        /// lookup resolves element ids against it.
        /// </summary>
        [JsonIgnore]
        public Document Document { get; private set; }

        [JsonIgnore]
        public int DocumentId { get; set; }

        [JsonIgnore]
        public int UnitId { get; set; }

        [JsonIgnore]
        public Dictionary<string, Unit> UnitDictionary { get; set; } = [];

        /// <summary>
        /// Maps each design option's ElementId to its enabled flag for the current document;
        /// rebuilt from scratch on every DocumentSetting call.
        /// </summary>
        [JsonIgnore]
        public Dictionary<ElementId, bool> DesignOptions;

        /// <summary>
        /// Shared handle to the instance built by the exporting constructors, which assign it as
        /// their first step; the parameterless constructor does not touch it.
        /// </summary>
        [JsonIgnore]
        public static RootProcess Object;

        /// <summary>
        /// Only fills the header metadata through Config; no document is read and Object is left as
        /// it was.
        /// </summary>
        public RootProcess() : base()
        {
            Config();
        }

        /// <summary>
        /// Fills the serialized header fields. The exporting constructors assign
        /// ParameterListVersion before calling this, and the ??= keeps that value, only turning
        /// null into an empty string.
        /// </summary>
        public void Config()
        {
            OriginalApplicationName = "Revit";
            OriginalApplicationVersion = "2025";

            ApplicationName = "B-LOOP for Revit";
            ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            FormatVersion = "1.0.0";
            ParameterListVersion ??= "";
            // Local time in year/month/day hour:minute form with a 24-hour clock; it is taken each
            // time Config runs.
            Date = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm");

            // RoomBoundaryLocation becomes 3 when the boundary setting asks for the core, 1
            // otherwise, and keeps its previous value when no boundary view model exists.
            if (vwmSetBoundary.Object != null)
            {
                RoomBoundaryLocation = vwmSetBoundary.Object.BoundaryCore ? 3 : 1;
            }
        }

        /// <summary>
        /// Prepares per-document state before that document's elements are wrapped. The first
        /// exporting constructor calls it in both of its passes, because the first pass leaves the
        /// state of the last document behind. The transform and design option maps are read with
        /// the dictionary indexer, so each document key must be present in both or a
        /// KeyNotFoundException is thrown.
        /// </summary>
        private void DocumentSetting(
            KeyValuePair<Document, Dictionary<Type,
            ICollection<Element>>> documentData,
            Dictionary<Document, Autodesk.Revit.DB.Transform> transformDatas,
            Dictionary<Document, Dictionary<string, Dictionary<string, bool>>> documentDesignOptions)
        {
            //プロジェクト基準点Xyzの取得
            var bpc = new FilteredElementCollector(documentData.Key).
                OfCategory(BuiltInCategory.OST_ProjectBasePoint).
                OfClass(typeof(BasePoint)).ToElements();
            // Only the first project base point the collector returns is used.
            var basePoint = bpc.FirstOrDefault() as BasePoint;
            BasePoint = basePoint.Position;

            //Xfrom取得
            Autodesk.Revit.DB.Transform trans = transformDatas[documentData.Key];

            //DesignOption有効無効取得
            DesignOptions = [];
            // The nested map groups design options by an outer key; every inner entry maps a
            // design option UniqueId to its enabled flag, and all groups are flattened into one
            // ElementId map.
            Dictionary<string, Dictionary<string, bool>> dictionary = documentDesignOptions[documentData.Key];
            foreach (var optionsInSet in dictionary.Values)
            {
                foreach (string designOptionUniqueId in optionsInSet.Keys)
                {
                    // GetElement with a string looks the element up by UniqueId. Dictionary.Add
                    // throws if two entries resolve to the same ElementId.
                    DesignOption designOption = documentData.Key.GetElement(designOptionUniqueId) as DesignOption;
                    DesignOptions.Add(designOption.Id, optionsInSet[designOptionUniqueId]);
                }
            }

            // Falling back to identity means later coordinate conversions can always apply
            // Object.Transform without a null check.
            if (trans != null)
            {
                Object.Transform = trans;
            }
            else
            {
                Object.Transform = Autodesk.Revit.DB.Transform.Identity;
            }

            // Document is set through Object, which the exporting constructors have pointed at
            // this instance, so both names refer to the same object.
            Object.Document = documentData.Key;

            // PhaseIds is static and cleared per document, so phases of an earlier document never
            // let elements of this one through. When it stays empty, the phase filters in the
            // constructors only accept elements whose phase parameter is InvalidElementId.
            ElementBaseProcess.PhaseIds = [];
            if (vwmSetPhase.Object != null)
            {
                // Selected phases are stored per document path and given as UniqueIds; each one is
                // resolved to its ElementId in this document.
                List<string> guids = vwmSetPhase.Object.PhaseGuids(documentData.Key.PathName);
                foreach (string guid in guids)
                {
                    Element phase = documentData.Key.GetElement(guid);
                    ElementBaseProcess.PhaseIds.Add(phase.Id);
                }
            }

            // Parameter 単位設定
            Document doc = documentData.Key;
            Autodesk.Revit.DB.UnitSystem unitSystem = Autodesk.Revit.DB.UnitSystem.Imperial;
            // The display unit system's enum name is parsed as a UnitSystem name, ignoring case
            // (METRIC is Metric), so this only works while both enums share member names; if
            // parsing fails, TryParse leaves the default value in unitSystem rather than the
            // Imperial set above.
            Enum.TryParse<Autodesk.Revit.DB.UnitSystem>(Enum.GetName(typeof(Autodesk.Revit.DB.DisplayUnit), doc.DisplayUnitSystem), true, out unitSystem);
            // ParameterProcess.Units is static and replaced for every document, so parameter
            // values are formatted with the unit system of the document currently being processed.
            ParameterProcess.Units = new Autodesk.Revit.DB.Units(unitSystem);

            // Length formatting turns off the project default, drops digit grouping and sets an
            // empty symbol type id, which in the Revit API means no unit symbol. With these
            // settings a length formats as a bare number, without a thousands separator or unit
            // text.
            var formatOption = doc.GetUnits().GetFormatOptions(SpecTypeId.Length);
            formatOption.UseDefault = false;
            formatOption.UseDigitGrouping = false;
            formatOption.SetSymbolTypeId(new ForgeTypeId());
            ParameterProcess.Units.SetFormatOptions(SpecTypeId.Length, formatOption);
        }


        /// <summary>
        /// Exports placed instances in two passes over documentDatas. The first pass collects the
        /// rooms, spaces or areas chosen in the spatial selection and checks them; a failed or
        /// cancelled check stops the export before anything is written. The second pass writes each
        /// category per document in a fixed order and clears the lists and source collections after
        /// every write.
        /// </summary>
        public RootProcess(
            vwmOutput vwmOutput,
            Dictionary<Document, Dictionary<Type, ICollection<Element>>> documentDatas,
            Dictionary<Document, Autodesk.Revit.DB.Transform> transformDatas,
            Dictionary<Document, Dictionary<string, Dictionary<string, bool>>> documentDesignOptions,
            string parameterListVersion) : base()
        {
            // Object must point at this instance before DocumentSetting runs, because that method
            // writes Transform and Document through Object.
            Object = this;
            // Units is an inherited list that may already be filled; it is only created when null.
            if (Object.Units == null)
            {
                Object.Units = [];
            }
            // Assigned before Config so that Config's null-coalescing assignment keeps this value.
            Object.ParameterListVersion = parameterListVersion;

            Config();

            // The selection decides ExportedModelType: "Rooms" and "Spaces" are used as they are,
            // "Spaces_NoParameter" becomes "Spaces", and any other value becomes "Areas". For
            // example, "Spaces_NoParameter" exports as "Spaces" but is still gathered by the
            // spaces branch below.
            string areaScheme = vwmSelectSpatial.Object.GetSelectedAreaScheme();
            switch (areaScheme)
            {
                case "Rooms":
                case "Spaces":
                    ExportedModelType = areaScheme;
                    break;
                case "Spaces_NoParameter":
                    ExportedModelType = "Spaces";
                    break;
                default:
                    ExportedModelType = "Areas";
                    break;
            }

            // Spatial elements from all documents go into one list, so the emptiness test and
            // SpatialCheck look at the whole set rather than at each document.
            var segmentElements = new List<Element>();
            foreach (KeyValuePair<Document, Dictionary<Type, ICollection<Element>>> documentData in documentDatas)
            {
                // Needed here because the phase filter below reads ElementBaseProcess.PhaseIds,
                // which DocumentSetting rebuilds for this document.
                DocumentSetting(documentData, transformDatas, documentDesignOptions);

                switch (areaScheme)
                {
                    case "Rooms":
                        // Unlike the write pass, this loop reads the spatial type with the indexer
                        // and no ContainsKey test, so each document's map must hold the key for
                        // the selected spatial type.
                        foreach (Autodesk.Revit.DB.Architecture.Room room in documentData.Value[typeof(Room)])
                        {
                            if (ElementBaseProcess.IsOutput(room))
                            {
                                // A room passes if it has no phase (InvalidElementId) or its phase
                                // id is in PhaseIds. With no phase view model PhaseIds is empty,
                                // so only rooms without a phase pass.
                                ElementId phaseCreated = room.get_Parameter(BuiltInParameter.ROOM_PHASE_ID).AsElementId();
                                if (phaseCreated == ElementId.InvalidElementId || ElementBaseProcess.PhaseIds.Contains(phaseCreated))
                                {
                                    segmentElements.Add(room);
                                }
                            }
                        }
                        break;
                    case "Spaces":
                    case "Spaces_NoParameter":
                        foreach (Autodesk.Revit.DB.Mechanical.Space space in documentData.Value[typeof(Space)])
                        {
                            // Spaces must pass both IsOutput and IsOutputSpatial, while rooms only
                            // need IsOutput.
                            if (ElementBaseProcess.IsOutput(space) && ElementBaseProcess.IsOutputSpatial(space))
                            {
                                ElementId phaseCreated = space.get_Parameter(BuiltInParameter.ROOM_PHASE_ID).AsElementId();
                                if (phaseCreated == ElementId.InvalidElementId || ElementBaseProcess.PhaseIds.Contains(phaseCreated))
                                {
                                    segmentElements.Add(space);
                                }                                
                            }
                        }
                        break;
                    default:
                        // Areas are gathered without the phase filter; only IsOutput and
                        // IsOutputSpatial decide.
                        foreach (Autodesk.Revit.DB.Area area in documentData.Value[typeof(Area)])
                        {
                            if (ElementBaseProcess.IsOutput(area) && ElementBaseProcess.IsOutputSpatial(area))
                            {
                                segmentElements.Add(area);
                            }
                        }
                        break;
                }
            }

            // The areas path hands every gathered area to SpatialCheck. A Cancel flag set during
            // construction, or a true result from Execute, stops the export.
            if (ExportedModelType == "Areas")
            {
                SpatialCheck spatialCheck = new(segmentElements, vwmOutput);
                if (spatialCheck.Cancel)
                {
                    Cancel = true;
                    return;
                }

                if (spatialCheck.Execute(vwmOutput))
                {
                    Cancel = true;
                    return;
                }
            }
            else
            {
                // The rooms and spaces paths only require at least one gathered element. Otherwise
                // a warning owned by the output window names the type from
                // SpatialCheck.OutputType() twice, and the export is cancelled.
                if (segmentElements.Count == 0)
                {
                    _ = MessageBox.Show(vwmOutput.Window, string.Format("{0}が存在しない為、出力できません。\n{0}を作成してください。", SpatialCheck.OutputType()), SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Cancel = true;
                    return;
                }
            }

            // The progress total comes from the shared output view model's Output count and must
            // be set before the first UpdateCount call below.
            vwmOutputBase.Object.InitCount(vwmOutputBase.Object.Output.Count);

            foreach (KeyValuePair<Document, Dictionary<Type, ICollection<Element>>> documentData in documentDatas)
            {
                // Rebuilds the per-document state for the write pass, since the gathering pass
                // left the settings of the last document in place.
                DocumentSetting(documentData, transformDatas, documentDesignOptions);

                // The file name without its extension labels progress updates; for example, a path
                // ending in Model.rvt gives "Model".
                string name = Path.GetFileNameWithoutExtension(documentData.Key.PathName);

                // ProjectInformation
                ICollection<Element> projectInformationElements = null;
                // A category is handled only when Output enables the class name and the document's
                // map contains the type key. If either is missing, the category is skipped and its
                // file step still runs with whatever the list holds.
                if (Output.ContainsClass(typeof(ProjectInformation).Name) &&
                    documentData.Value.ContainsKey(typeof(ProjectInformation)))
                {
                    projectInformationElements = documentData.Value[typeof(ProjectInformation)];
                    foreach (ProjectInfo projectInfo in projectInformationElements)
                    {
                        ProjectInformations.Add(new ProjectInformationProcess(projectInfo));
                        // UpdateCount advances the progress display, and a true return is taken as
                        // a cancel request. The loop breaks and the check after it leaves the
                        // constructor.
                        if (vwmOutput.UpdateCount(name, "プロジェクト情報"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                    // Project information and levels have no FileOut call of their own; they stay
                    // in their lists and are written by the single FileOut labelled "Grid" below.
                    if (Cancel) { return; }
                }

                // Level
                ICollection<Element> levelElements = null;
                if (Output.ContainsClass(typeof(Level).Name) &&
                    documentData.Value.ContainsKey(typeof(Level)))
                {
                    levelElements = documentData.Value[typeof(Level)];
                    foreach (Autodesk.Revit.DB.Level level in levelElements)
                    {
                        Levels.Add(new LevelProcess(level));
                        if (vwmOutput.UpdateCount(name, "レベル"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                    if (Cancel) { return; }
                }

                // Grid
                ICollection<Element> gridElements = null;
                if (Output.ContainsClass(typeof(Grid).Name) &&
                    documentData.Value.ContainsKey(typeof(Grid)))
                {
                    gridElements = documentData.Value[typeof(Grid)];
                    foreach (Autodesk.Revit.DB.Grid grid in gridElements)
                    {
                        // Grids that fail IsOutput are skipped, but every grid still advances the
                        // progress count so the total matches the number of elements examined.
                        if (ElementBaseProcess.IsOutput(grid))
                        {
                            Grids.Add(new GridProcess(grid));
                        }
                        if (vwmOutput.UpdateCount(name, "通り芯"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                // This check sits outside the category block, so a cancel inside the grid loop
                // skips the file write.
                if (Cancel) { return; }
                Output.FileOut(this, "Grid");

                // Clearing each list right after its write means a list only ever holds one
                // category of one document.
                Output.ClearList<ProjectInformation>(ProjectInformations);
                Output.ClearList<Level>(Levels);
                Output.ClearList<Grid>(Grids);

                // Clearing the source collections empties the ICollection objects held inside the
                // caller's documentDatas, so that data is gone once the export has run.
                projectInformationElements?.Clear();
                levelElements?.Clear();
                gridElements?.Clear();

                // Room
                ICollection<Element> roomElements = null;
                if (Output.ContainsClass(typeof(Room).Name) &&
                    documentData.Value.ContainsKey(typeof(Room)))
                {
                    roomElements = documentData.Value[typeof(Room)];
                    // The analysis mode is switched to rooms before any RoomProcess is built, so
                    // geometry analysis done while wrapping rooms runs in room mode.
                    Output.Object.Analysis.AnalysisType = Analysis.SegmentType.Room;
                    foreach (Autodesk.Revit.DB.Architecture.Room room in roomElements)
                    {
                        if (ElementBaseProcess.IsOutput(room))
                        {
                            // Same phase rule as the gathering pass: no phase, or a phase listed
                            // in PhaseIds.
                            ElementId phaseCreated = room.get_Parameter(BuiltInParameter.ROOM_PHASE_ID).AsElementId();
                            if (phaseCreated == ElementId.InvalidElementId || ElementBaseProcess.PhaseIds.Contains(phaseCreated))
                            {
                                Rooms.Add(new RoomProcess(room));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "部屋"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                // Written even when no room was added, so the "Room" step always runs once per
                // document.
                Output.FileOut(this, "Room");

                Output.ClearList<Room>(Rooms);
                roomElements?.Clear();

                // Area
                ICollection<Element> areaElements = null;
                if (Output.ContainsClass(typeof(Area).Name) &&
                    documentData.Value.ContainsKey(typeof(Area)))
                {
                    areaElements = documentData.Value[typeof(Area)];
                    // Areas need the area analysis mode, and the wall and column helper is
                    // initialised before the first AreaProcess is built.
                    Output.Object.Analysis.AnalysisType = Analysis.SegmentType.Area;
                    // The helper receives the analysis wall and column data and the first entry of
                    // Output.Object.Documents, whichever document is being processed.
                    SimpleAna.AreaWallUitls.Initialize(
                    Output.Object.Analysis.Walls,
                    Output.Object.Analysis.Columns,
                    Output.Object.Documents[0]);
                    foreach (Autodesk.Revit.DB.Area area in areaElements)
                    {
                        if (ElementBaseProcess.IsOutput(area) && ElementBaseProcess.IsOutputSpatial(area))
                        {
                            Areas.Add(new AreaProcess(area));
                            Autodesk.Revit.DB.AreaScheme aScheme = area.AreaScheme;
                            // An area scheme is added once per document, matched on GUID against
                            // its UniqueId; areas with no scheme add none.
                            if (aScheme != null && !AreaSchemes.Exists(x => x.GUID == aScheme.UniqueId))
                            {
                                AreaSchemes.Add(new AreaSchemeProcess(aScheme));
                            }
                        }

                        // Building area is summed for every area whose scheme name matches this
                        // fixed name, including areas that fail the output filters. The formatted
                        // area text is parsed back to a number, and text that does not parse adds
                        // 0. For example, areas formatting to "120.5" and "30" add 150.5 to
                        // BuildingArea.
                        if (area.AreaScheme.Name == "建築面積")
                        {
                            double value = 0;
                            double.TryParse(PointProcess.FormatArea(area.Area), out value);
                            BuildingArea += value;
                        }

                        if (vwmOutput.UpdateCount(name, "エリア"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Area");

                Output.ClearList<Area>(Areas);
                Output.ClearList<AreaScheme>(AreaSchemes);
                areaElements?.Clear();

                // Space
                ICollection<Element> spaceElements = null;
                if (Output.ContainsClass(typeof(Space).Name) &&
                    documentData.Value.ContainsKey(typeof(Space)))
                {
                    spaceElements = documentData.Value[typeof(Space)];
                    // Spaces are wrapped in space analysis mode; in this pass they are filtered by
                    // IsOutput and phase only.
                    Output.Object.Analysis.AnalysisType = Analysis.SegmentType.Space;
                    foreach (Autodesk.Revit.DB.Mechanical.Space space in spaceElements)
                    {
                        if (ElementBaseProcess.IsOutput(space))
                        {
                            ElementId phaseCreated = space.get_Parameter(BuiltInParameter.ROOM_PHASE_ID).AsElementId();
                            if (phaseCreated == ElementId.InvalidElementId || ElementBaseProcess.PhaseIds.Contains(phaseCreated))
                            {
                                Spaces.Add(new SpaceProcess(space));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "スペース"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Space");

                Output.ClearList<Space>(Spaces);
                spaceElements?.Clear();

                // Zone
                ICollection<Element> zoneElements = null;
                if (Output.ContainsClass(typeof(Zone).Name) &&
                    documentData.Value.ContainsKey(typeof(Zone)))
                {
                    zoneElements = documentData.Value[typeof(Zone)];
                    // Each zone only advances the progress count; this loop adds nothing to Zones
                    // before the "Zone" file step.
                    foreach (Autodesk.Revit.DB.Mechanical.Zone zone in zoneElements)
                    {
                        if (vwmOutput.UpdateCount(name, "ゾーン"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Zone");

                Output.ClearList<Zone>(Zones);
                zoneElements?.Clear();

                // Wall
                ICollection<Element> wallElements = null;
                if (Output.ContainsClass(typeof(Wall).Name) &&
                    documentData.Value.ContainsKey(typeof(Wall)))
                {
                    wallElements = documentData.Value[typeof(Wall)];
                    foreach (Autodesk.Revit.DB.Wall wall in wallElements)
                    {
                        if (ElementBaseProcess.IsOutput(wall))
                        {
                            Walls.Add(new WallProcess(wall));
                            // Wall types are collected once per distinct UniqueId. The list is
                            // cleared after the wall write, so the check only removes duplicates
                            // within one document.
                            if (!WallTypes.Exists(x => x.GUID == wall.WallType.UniqueId))
                            {
                                WallTypes.Add(new WallTypeProcess(wall.WallType));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "壁"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Wall");

                Output.ClearList<Wall>(Walls);
                Output.ClearList<WallType>(WallTypes);
                wallElements?.Clear();

                // Floor
                ICollection<Element> floorElements = null;
                if (Output.ContainsClass(typeof(Floor).Name) &&
                    documentData.Value.ContainsKey(typeof(Floor)))
                {
                    floorElements = documentData.Value[typeof(Floor)];
                    foreach (Autodesk.Revit.DB.Floor floor in floorElements)
                    {
                        if (ElementBaseProcess.IsOutput(floor))
                        {
                            Floors.Add(new FloorProcess(floor));

                            if (!FloorTypes.Exists(x => x.GUID == floor.FloorType.UniqueId))
                            {
                                FloorTypes.Add(new FloorTypeProcess(floor.FloorType));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "床"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Floor");

                Output.ClearList<Floor>(Floors);
                Output.ClearList<FloorType>(FloorTypes);
                floorElements?.Clear();

                // Ceiling
                ICollection<Element> ceilingElements = null;
                if (Output.ContainsClass(typeof(Ceiling).Name) &&
                    documentData.Value.ContainsKey(typeof(Ceiling)))
                {
                    ceilingElements = documentData.Value[typeof(Ceiling)];
                    foreach (Autodesk.Revit.DB.Ceiling ceiling in ceilingElements)
                    {
                        if (ElementBaseProcess.IsOutput(ceiling))
                        {
                            Ceilings.Add(new CeilingProcess(ceiling));

                            // The ceiling type is looked up by type id in Object.Document, which
                            // DocumentSetting set to the document being processed.
                            Autodesk.Revit.DB.CeilingType ceilingType = Object.Document.GetElement(ceiling.GetTypeId()) as Autodesk.Revit.DB.CeilingType;
                            if (!CeilingTypes.Exists(x => x.GUID == ceilingType.UniqueId))
                            {
                                CeilingTypes.Add(new CeilingTypeProcess(ceilingType));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "天井"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Ceiling");

                Output.ClearList<Ceiling>(Ceilings);
                Output.ClearList<CeilingType>(CeilingTypes);
                ceilingElements?.Clear();

                // Roof
                ICollection<Element> roofElements = null;
                if (Output.ContainsClass(typeof(Roof).Name) &&
                    documentData.Value.ContainsKey(typeof(Roof)))
                {
                    roofElements = documentData.Value[typeof(Roof)];
                    // Roof elements are read as RoofBase so that RoofType is available for the
                    // type list.
                    foreach (RoofBase roof in roofElements)
                    {
                        if (ElementBaseProcess.IsOutput(roof))
                        {
                            Roofs.Add(new RoofProcess(roof));
                            if (!RoofTypes.Exists(x => x.GUID == roof.RoofType.UniqueId))
                            {
                                RoofTypes.Add(new RoofTypeProcess(roof.RoofType));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "屋根"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Roof");

                Output.ClearList<Roof>(Roofs);
                Output.ClearList<RoofType>(RoofTypes);
                roofElements?.Clear();

                // Opening
                ICollection<Element> openingElements = null;
                if (Output.ContainsClass(typeof(Opening).Name) &&
                    documentData.Value.ContainsKey(typeof(Opening)))
                {
                    openingElements = documentData.Value[typeof(Opening)];
                    foreach (Autodesk.Revit.DB.Opening opening in openingElements)
                    {
                        if (ElementBaseProcess.IsOutput(opening))
                        {
                            Openings.Add(new OpeningProcess(opening));
                        }
                        if (vwmOutput.UpdateCount(name, "開口"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Opening");

                Output.ClearList<Opening>(Openings);
                openingElements?.Clear();

                // Column
                ICollection<Element> columnElements = null;
                if (Output.ContainsClass(typeof(Column).Name) &&
                    documentData.Value.ContainsKey(typeof(Column)))
                {
                    columnElements = documentData.Value[typeof(Column)];
                    // Columns are family instances; their FamilySymbol provides the column type,
                    // collected once per UniqueId.
                    foreach (FamilyInstance column in columnElements)
                    {
                        if (ElementBaseProcess.IsOutput(column))
                        {
                            Columns.Add(new ColumnProcess(column));
                            if (!ColumnTypes.Exists(x => x.GUID == column.Symbol.UniqueId))
                            {
                                ColumnTypes.Add(new ColumnTypeProcess(column.Symbol));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "柱"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Column");

                Output.ClearList<Column>(Columns);
                Output.ClearList<ColumnType>(ColumnTypes);
                columnElements?.Clear();

                // Girder
                ICollection<Element> girderElements = null;
                if (Output.ContainsClass(typeof(Girder).Name) &&
                    documentData.Value.ContainsKey(typeof(Girder)))
                {
                    girderElements = documentData.Value[typeof(Girder)];
                    foreach (FamilyInstance girder in girderElements)
                    {
                        if (ElementBaseProcess.IsOutput(girder))
                        {
                            Girders.Add(new GirderProcess(girder));
                            if (!GirderTypes.Exists(x => x.GUID == girder.Symbol.UniqueId))
                            {
                                GirderTypes.Add(new GirderTypeProcess(girder.Symbol));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "梁"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Girder");

                Output.ClearList<Girder>(Girders);
                Output.ClearList<GirderType>(GirderTypes);
                girderElements?.Clear();

                // Door
                ICollection<Element> doorElements = null;
                if (Output.ContainsClass(typeof(Door).Name) &&
                    documentData.Value.ContainsKey(typeof(Door)))
                {
                    doorElements = documentData.Value[typeof(Door)];
                    foreach (FamilyInstance door in doorElements)
                    {
                        if (ElementBaseProcess.IsOutput(door))
                        {
                            // A door needs a model bounding box (the null view argument) and no
                            // SuperComponent. This drops doors without geometry and doors nested
                            // inside another family, which would otherwise be exported twice.
                            if (door.get_BoundingBox(null) != null && door.SuperComponent == null)
                            {
                                Doors.Add(new DoorProcess(door));
                                if (!DoorTypes.Exists(x => x.GUID == door.Symbol.UniqueId))
                                {
                                    DoorTypes.Add(new DoorTypeProcess(door.Symbol));
                                }
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "ドア"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Door");

                Output.ClearList<Door>(Doors);
                Output.ClearList<DoorType>(DoorTypes);
                doorElements?.Clear();

                // Window
                ICollection<Element> windowElements = null;
                if (Output.ContainsClass(typeof(OpeningWindow).Name) &&
                    documentData.Value.ContainsKey(typeof(OpeningWindow)))
                {
                    windowElements = documentData.Value[typeof(OpeningWindow)];
                    foreach (FamilyInstance window in windowElements)
                    {
                        if (ElementBaseProcess.IsOutput(window))
                        {
                            // Windows follow the door rule: they need model geometry and must not
                            // be nested in another family.
                            if (window.get_BoundingBox(null) != null && window.SuperComponent == null)
                            {
                                Windows.Add(new OpeningWindowProcess(window));
                                if (!WindowTypes.Exists(x => x.GUID == window.Symbol.UniqueId))
                                {
                                    WindowTypes.Add(new WindowTypeProcess(window.Symbol));
                                }
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "窓"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Window");

                Output.ClearList<OpeningWindow>(Windows);
                Output.ClearList<WindowType>(WindowTypes);
                windowElements?.Clear();

                // Panel
                ICollection<Element> panelElements = null;
                if (Output.ContainsClass(typeof(Panel).Name) &&
                    documentData.Value.ContainsKey(typeof(Panel)))
                {
                    panelElements = documentData.Value[typeof(Panel)];
                    foreach (Autodesk.Revit.DB.Panel panel in panelElements)
                    {
                        if (ElementBaseProcess.IsOutput(panel))
                        {
                            // Panels need a bounding box but may be nested, since a panel's host
                            // relationship is not checked.
                            if (panel.get_BoundingBox(null) != null)
                            {
                                Panels.Add(new PanelProcess(panel));
                                if (!PanelTypes.Exists(x => x.GUID == panel.Symbol.UniqueId))
                                {
                                    PanelTypes.Add(new PanelTypeProcess(panel.Symbol));
                                }
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "カーテンウォールパネル"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Panel");

                Output.ClearList<Panel>(Panels);
                Output.ClearList<PanelType>(PanelTypes);
                panelElements?.Clear();

                // Equipment
                ICollection<Element> equipmentElements = null;
                if (Output.ContainsClass(typeof(Equipment).Name) &&
                    documentData.Value.ContainsKey(typeof(Equipment)))
                {
                    equipmentElements = documentData.Value[typeof(Equipment)];
                    foreach (FamilyInstance equipment in equipmentElements)
                    {
                        if (ElementBaseProcess.IsOutput(equipment))
                        {
                            Equipments.Add(new EquipmentProcess(equipment));
                            if (!EquipmentTypes.Exists(x => x.GUID == equipment.Symbol.UniqueId))
                            {
                                EquipmentTypes.Add(new EquipmentTypeProcess(equipment.Symbol));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "機器"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Equipment");

                Output.ClearList<Equipment>(Equipments);
                Output.ClearList<EquipmentType>(EquipmentTypes);
                equipmentElements?.Clear();

                // Lighting
                if (Output.ContainsClass(typeof(Lighting).Name) &&
                    documentData.Value.ContainsKey(typeof(Lighting)))
                {
                    // The lighting collection is iterated straight from the document map with no
                    // local variable.
                    foreach (FamilyInstance lighiting in documentData.Value[typeof(Lighting)])
                    {
                        if (ElementBaseProcess.IsOutput(lighiting))
                        {
                            Lightings.Add(new LightingProcess(lighiting));
                            if (!LightingTypes.Exists(x => x.GUID == lighiting.Symbol.UniqueId))
                            {
                                LightingTypes.Add(new LightingTypeProcess(lighiting.Symbol));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "照明器具"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Lighting");

                Output.ClearList<Lighting>(Lightings);
                Output.ClearList<LightingType>(LightingTypes);
                equipmentElements?.Clear();

                // Electric
                ICollection<Element> electricElements = null;
                if (Output.ContainsClass(typeof(Electric).Name) &&
                    documentData.Value.ContainsKey(typeof(Electric)))
                {
                    electricElements = documentData.Value[typeof(Electric)];
                    foreach (FamilyInstance electrical in electricElements)
                    {
                        if (ElementBaseProcess.IsOutput(electrical))
                        {
                            // Electrical fixtures follow the usual pattern: filtered by IsOutput
                            // and added, with their symbol collected once per UniqueId.
                            Electrics.Add(new ElectricProcess(electrical));
                            if (!ElectricTypes.Exists(x => x.GUID == electrical.Symbol.UniqueId))
                            {
                                ElectricTypes.Add(new ElectricTypeProcess(electrical.Symbol));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "電気設備"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Electric");

                Output.ClearList<Electric>(Electrics);
                Output.ClearList<ElectricType>(ElectricTypes);
                electricElements?.Clear();

                // Plumbung
                ICollection<Element> plumbingElements = null;
                if (Output.ContainsClass(typeof(Plumbing).Name) &&
                    documentData.Value.ContainsKey(typeof(Plumbing)))
                {
                    plumbingElements = documentData.Value[typeof(Plumbing)];
                    foreach (FamilyInstance plumbing in plumbingElements)
                    {
                        if (ElementBaseProcess.IsOutput(plumbing))
                        {
                            // Plumbing fixtures are handled the same way as the electrical ones.
                            Plumbings.Add(new PlumbingProcess(plumbing));
                            if (!PlumbingTypes.Exists(x => x.GUID == plumbing.Symbol.UniqueId))
                            {
                                PlumbingTypes.Add(new PlumbingTypeProcess(plumbing.Symbol));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "衛生器具"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Plumbing");

                Output.ClearList<Plumbing>(Plumbings);
                Output.ClearList<PlumbingType>(PlumbingTypes);
                plumbingElements?.Clear();

                // One document-information entry is added per document, after all of its
                // categories have been written.
                DocumentInformations.Add(new DocumentInformationProcess(documentData.Key));

                if (Cancel) { return; }
                // The document step is the last write for each document and the only one given the
                // extra true argument.
                Output.FileOut(this, "Document", true);
                Output.ClearList<DocumentInformation>(DocumentInformations);

                // Materials and PropertySets are only cleared here, so anything they collect stays
                // available across all category writes of one document and is dropped before the
                // next document.
                Output.ClearList<Material>(Materials);
                Output.ClearList<PropertySet>(PropertySets);
            }
        }

        /// <summary>
        /// Exports only type elements. There is no spatial gathering or check, and progress is
        /// initialised from the view model passed in. Each category adds its types once per
        /// UniqueId and writes under the label of the matching instance category, so types share
        /// the same file steps as instances.
        /// </summary>
        public RootProcess(
            vwmOutputTypes vwmOutput,
            Dictionary<Document, Dictionary<Type, ICollection<Element>>> documentDatas,
            Dictionary<Document, Autodesk.Revit.DB.Transform> transformDatas,
            Dictionary<Document, Dictionary<string, Dictionary<string, bool>>> documentDesignOptions,
            string parameterListVersion) : base()
        {
            // Object is set first for the same reason as in the instance export: DocumentSetting
            // writes through it.
            Object = this;
            if (Object.Units == null)
            {
                Object.Units = [];
            }
            Object.ParameterListVersion = parameterListVersion;

            Config();

            // The progress total is taken from this view model's own Output count, set before any
            // UpdateCount call.
            vwmOutput.InitCount(vwmOutput.Output.Count);

            foreach (KeyValuePair<Document, Dictionary<Type, ICollection<Element>>> documentData in documentDatas)
            {
                // This pass needs no phase filtering, but the transform, document, design options
                // and parameter units still have to match each document.
                DocumentSetting(documentData, transformDatas, documentDesignOptions);

                string name = Path.GetFileNameWithoutExtension(documentData.Key.PathName);

                // ProjectInformation
                if (Output.ContainsClass(typeof(ProjectInformation).Name) &&
                    documentData.Value.ContainsKey(typeof(ProjectInformation)))
                {
                    // Project information is read through the indexer after the ContainsKey test,
                    // and each entry advances progress under its own label.
                    foreach (ProjectInfo projectInfo in documentData.Value[typeof(ProjectInformation)])
                    {
                        ProjectInformations.Add(new ProjectInformationProcess(projectInfo));
                        if (vwmOutput.UpdateCount(name, "プロジェクト情報"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                    // In this constructor project information is written together with the wall
                    // types by the "Wall" step and cleared afterwards.
                    if (Cancel) { return; }
                }

                // WallType
                ICollection<Element> wallTypeElements = null;
                if (Output.ContainsClass(typeof(WallType).Name) &&
                    documentData.Value.ContainsKey(typeof(WallType)))
                {
                    wallTypeElements = documentData.Value[typeof(WallType)];
                    foreach (Autodesk.Revit.DB.WallType wallType in wallTypeElements)
                    {
                        // Types come straight from the document, so the UniqueId check mainly
                        // guards against the same type appearing twice in the collection.
                        if (!WallTypes.Exists(x => x.GUID == wallType.UniqueId))
                        {
                            WallTypes.Add(new WallTypeProcess(wallType));
                        }
                        if (vwmOutput.UpdateCount(name, "壁タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                // The "Wall" label is shared with the instance export; the Walls list is cleared
                // too, although this constructor never fills it.
                Output.FileOut(this, "Wall");

                Output.ClearList<Wall>(Walls);
                Output.ClearList<WallType>(WallTypes);
                Output.ClearList<ProjectInformation>(ProjectInformations);
                wallTypeElements?.Clear();

                // Floor
                ICollection<Element> floorTypeElements = null;
                if (Output.ContainsClass(typeof(FloorType).Name) &&
                    documentData.Value.ContainsKey(typeof(FloorType)))
                {
                    floorTypeElements = documentData.Value[typeof(FloorType)];
                    // Floor types follow the wall-type pattern: each is added once per UniqueId
                    // and every one examined advances progress.
                    foreach (Autodesk.Revit.DB.FloorType floorType in floorTypeElements)
                    {
                        if (!FloorTypes.Exists(x => x.GUID == floorType.UniqueId))
                        {
                            FloorTypes.Add(new FloorTypeProcess(floorType));
                        }
                        if (vwmOutput.UpdateCount(name, "床タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Floor");

                Output.ClearList<Floor>(Floors);
                Output.ClearList<FloorType>(FloorTypes);
                floorTypeElements?.Clear();

                // Ceiling
                ICollection<Element> ceilingTypeElements = null;
                if (Output.ContainsClass(typeof(CeilingType).Name) &&
                    documentData.Value.ContainsKey(typeof(CeilingType)))
                {
                    ceilingTypeElements = documentData.Value[typeof(CeilingType)];
                    // Ceiling types come straight from the map, with no lookup through the
                    // document.
                    foreach (Autodesk.Revit.DB.CeilingType ceilingType in ceilingTypeElements)
                    {
                        if (!CeilingTypes.Exists(x => x.GUID == ceilingType.UniqueId))
                        {
                            CeilingTypes.Add(new CeilingTypeProcess(ceilingType));
                        }
                        if (vwmOutput.UpdateCount(name, "天井タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Ceiling");

                Output.ClearList<Ceiling>(Ceilings);
                Output.ClearList<CeilingType>(CeilingTypes);
                ceilingTypeElements?.Clear();

                // Roof
                ICollection<Element> roofTypeElements = null;
                if (Output.ContainsClass(typeof(RoofType).Name) &&
                    documentData.Value.ContainsKey(typeof(RoofType)))
                {
                    roofTypeElements = documentData.Value[typeof(RoofType)];
                    // Roof types are read as RoofType and written under the "Roof" step.
                    foreach (Autodesk.Revit.DB.RoofType roofType in roofTypeElements)
                    {
                        if (!RoofTypes.Exists(x => x.GUID == roofType.UniqueId))
                        {
                            RoofTypes.Add(new RoofTypeProcess(roofType));
                        }
                        if (vwmOutput.UpdateCount(name, "屋根タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Roof");

                Output.ClearList<Roof>(Roofs);
                Output.ClearList<RoofType>(RoofTypes);
                roofTypeElements?.Clear();

                // Column
                ICollection<Element> columnTypeElements = null;
                if (Output.ContainsClass(typeof(ColumnType).Name) &&
                    documentData.Value.ContainsKey(typeof(ColumnType)))
                {
                    columnTypeElements = documentData.Value[typeof(ColumnType)];
                    // Column types are read as FamilySymbol, because the type process classes take
                    // the symbol itself.
                    foreach (FamilySymbol columnType in columnTypeElements)
                    {
                        if (!ColumnTypes.Exists(x => x.GUID == columnType.UniqueId))
                        {
                            ColumnTypes.Add(new ColumnTypeProcess(columnType));
                        }
                        if (vwmOutput.UpdateCount(name, "柱タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Column");

                Output.ClearList<Column>(Columns);
                Output.ClearList<ColumnType>(ColumnTypes);
                columnTypeElements?.Clear();

                // Girder
                ICollection<Element> girderTypeElements = null;
                if (Output.ContainsClass(typeof(GirderType).Name) &&
                    documentData.Value.ContainsKey(typeof(GirderType)))
                {
                    girderTypeElements = documentData.Value[typeof(GirderType)];
                    // Girder types use the same FamilySymbol pattern as column types.
                    foreach (FamilySymbol girderType in girderTypeElements)
                    {
                        if (!GirderTypes.Exists(x => x.GUID == girderType.UniqueId))
                        {
                            GirderTypes.Add(new GirderTypeProcess(girderType));
                        }
                        if (vwmOutput.UpdateCount(name, "梁タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Girder");

                Output.ClearList<Girder>(Girders);
                Output.ClearList<GirderType>(GirderTypes);
                girderTypeElements?.Clear();

                // Door
                ICollection<Element> doorTypeElements = null;
                if (Output.ContainsClass(typeof(DoorType).Name) &&
                    documentData.Value.ContainsKey(typeof(DoorType)))
                {
                    doorTypeElements = documentData.Value[typeof(DoorType)];
                    foreach (FamilySymbol doorType in doorTypeElements)
                    {
                        // Element types have no placed geometry, so only a missing door type is
                        // skipped.
                        if (doorType != null)
                        {
                            // The UniqueId test keeps a door type from being added twice within
                            // this document.
                            if (!DoorTypes.Exists(x => x.GUID == doorType.UniqueId))
                            {
                                DoorTypes.Add(new DoorTypeProcess(doorType));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "ドアタイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Door");

                Output.ClearList<Door>(Doors);
                Output.ClearList<DoorType>(DoorTypes);
                doorTypeElements?.Clear();

                // Window
                ICollection<Element> windowTypeElements = null;
                if (Output.ContainsClass(typeof(WindowType).Name) &&
                    documentData.Value.ContainsKey(typeof(WindowType)))
                {
                    windowTypeElements = documentData.Value[typeof(WindowType)];
                    foreach (FamilySymbol windowType in windowTypeElements)
                    {
                        // Window types follow the same rule as door types.
                        if (windowType != null)
                        {
                            if (!WindowTypes.Exists(x => x.GUID == windowType.UniqueId))
                            {
                                WindowTypes.Add(new WindowTypeProcess(windowType));
                            }
                        }
                        if (vwmOutput.UpdateCount(name, "窓タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Window");

                Output.ClearList<OpeningWindow>(Windows);
                Output.ClearList<WindowType>(WindowTypes);
                windowTypeElements?.Clear();

                // Panel
                ICollection<Element> panelTypeElements = null;
                if (Output.ContainsClass(typeof(PanelType).Name) &&
                    documentData.Value.ContainsKey(typeof(PanelType)))
                {
                    panelTypeElements = documentData.Value[typeof(PanelType)];
                    // Panel types are read as PanelType, not FamilySymbol, and written under
                    // "Panel".
                    foreach (Autodesk.Revit.DB.PanelType panelType in panelTypeElements)
                    {
                        if (!PanelTypes.Exists(x => x.GUID == panelType.UniqueId))
                        {
                            PanelTypes.Add(new PanelTypeProcess(panelType));
                        }
                        if (vwmOutput.UpdateCount(name, "カーテンウォールパネルタイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Panel");

                Output.ClearList<Panel>(Panels);
                Output.ClearList<PanelType>(PanelTypes);
                panelTypeElements?.Clear();

                // Equipment
                ICollection<Element> equipmentTypeElements = null;
                if (Output.ContainsClass(typeof(EquipmentType).Name) &&
                    documentData.Value.ContainsKey(typeof(EquipmentType)))
                {
                    equipmentTypeElements = documentData.Value[typeof(EquipmentType)];
                    // Equipment types are family symbols, each added once per UniqueId.
                    foreach (FamilySymbol equipmentType in equipmentTypeElements)
                    {
                        if (!EquipmentTypes.Exists(x => x.GUID == equipmentType.UniqueId))
                        {
                            EquipmentTypes.Add(new EquipmentTypeProcess(equipmentType));
                        }
                        if (vwmOutput.UpdateCount(name, "機器タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Equipment");

                Output.ClearList<Equipment>(Equipments);
                Output.ClearList<EquipmentType>(EquipmentTypes);
                equipmentTypeElements?.Clear();

                // Lighting
                if (Output.ContainsClass(typeof(LightingType).Name) &&
                    documentData.Value.ContainsKey(typeof(LightingType)))
                {
                    // Lighting types are iterated straight from the document map, with no local
                    // collection.
                    foreach (FamilySymbol lighitingType in documentData.Value[typeof(LightingType)])
                    {
                        if (!LightingTypes.Exists(x => x.GUID == lighitingType.UniqueId))
                        {
                            LightingTypes.Add(new LightingTypeProcess(lighitingType));
                        }
                        if (vwmOutput.UpdateCount(name, "照明器具タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Lighting");

                Output.ClearList<Lighting>(Lightings);
                Output.ClearList<LightingType>(LightingTypes);
                equipmentTypeElements?.Clear();

                // Electric
                ICollection<Element> electricTypeElements = null;
                if (Output.ContainsClass(typeof(ElectricType).Name) &&
                    documentData.Value.ContainsKey(typeof(ElectricType)))
                {
                    electricTypeElements = documentData.Value[typeof(ElectricType)];
                    // Electrical fixture types follow the same symbol pattern.
                    foreach (FamilySymbol electricalType in electricTypeElements)
                    {
                        if (!ElectricTypes.Exists(x => x.GUID == electricalType.UniqueId))
                        {
                            ElectricTypes.Add(new ElectricTypeProcess(electricalType));
                        }
                        if (vwmOutput.UpdateCount(name, "電気設備タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Electric");

                Output.ClearList<Electric>(Electrics);
                Output.ClearList<ElectricType>(ElectricTypes);
                electricTypeElements?.Clear();

                // Plumbing
                ICollection<Element> plumbingTypeElements = null;
                if (Output.ContainsClass(typeof(PlumbingType).Name) &&
                    documentData.Value.ContainsKey(typeof(PlumbingType)))
                {
                    plumbingTypeElements = documentData.Value[typeof(PlumbingType)];
                    foreach (FamilySymbol plumbingType in plumbingTypeElements)
                    {
                        // Plumbing types close the category sequence before the document step.
                        if (!PlumbingTypes.Exists(x => x.GUID == plumbingType.UniqueId))
                        {
                            PlumbingTypes.Add(new PlumbingTypeProcess(plumbingType));
                        }
                        if (vwmOutput.UpdateCount(name, "衛生器具タイプ"))
                        {
                            Cancel = true;
                            break;
                        }
                    }
                }
                if (Cancel) { return; }
                Output.FileOut(this, "Plumbing");

                Output.ClearList<Plumbing>(Plumbings);
                Output.ClearList<PlumbingType>(PlumbingTypes);
                plumbingTypeElements?.Clear();

                // As in the instance export, one document-information entry is added per document
                // once every type category is written.
                DocumentInformations.Add(new DocumentInformationProcess(documentData.Key));

                if (Cancel) { return; }
                Output.FileOut(this, "Document", true);
                Output.ClearList<DocumentInformation>(DocumentInformations);

                // Clearing materials and property sets here drops whatever the type categories of
                // this document gathered before the next document starts.
                Output.ClearList<Material>(Materials);
                Output.ClearList<PropertySet>(PropertySets);
            }
        }
    }
}
