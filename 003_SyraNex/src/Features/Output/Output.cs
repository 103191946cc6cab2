/*
 * Exports a Revit host model and its loaded links to one compact JSON file. The constructor
 * records the host with a null transform and each loaded link with its total transform, and
 * publishes the instance in the static Object that the static helpers read. ReadParameterList
 * chooses the newest of an online, a local and a backup parameter list and fills the class
 * sections. GetElements or GetTypes uses those sections to decide what to collect from each
 * document. Execute resets OutputFiles and runs RootProcess over the collected data. MargeFile
 * reads back every temporary JSON file that FileOut registered, combines them into one Root, and
 * Execute completes, orders and writes that Root before deleting the temporary files.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using SyraNex.RevitAnalysis;
using SyraNex.WebFileUpdater;
using ElreTor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Unicode;
using System.Windows;
using System.Windows.Media;


namespace SyraNex.Features.Output
{
    /// <summary>
    /// The static helpers (ContainsClass, GetParameters, FileOut, MargeFile) read the instance
    /// through Output.Object and the static OutputFiles list, so only one export can be in progress
    /// at a time. The calls have to come in order: construct, check Output.Object,
    /// ReadParameterList, then GetElementsMain or GetTypesMain, then the matching Execute overload,
    /// then Dispose. Without a loaded parameter list every ContainsClass check fails and nothing is
    /// collected. Without collection, Execute passes RootProcess empty data maps.
    /// </summary>
    public class Output : IDisposable
    {
        /// <summary>
        /// The current instance. The constructor sets it and resets it to null when the links
        /// cannot be accepted. Dispose clears it too. ContainsClass and GetParameters dereference
        /// it without a null check, so it must be non-null while they run.
        /// </summary>
        static public Output Object { get; private set; } = null;

        /// <summary>
        /// Column indexes into one parameter-list row, after splitting on ParameterListDelimiter.
        /// EvaluteParameterList accepts rows of 3 to 5 fields, so the GUID column exists only in 4-
        /// or 5-field rows and the output-level column only in 5-field rows. Getparameter checks
        /// the row length before reading either.
        /// </summary>
        const int ParameterName = 0;
        const int ParameterKey = 1;
        const int ParameterNumber = 2;
        const int ParameterGuid = 3;
        const int ParameterOutputLevel = 4;

        /// <summary>
        /// Splits both the rows of the parameter list and its optional header line. For the header,
        /// only the first field is tried as a date.
        /// </summary>
        const char ParameterListDelimiter = ',';

        /// <summary>
        /// Target path of the final JSON file. Each Execute overload sets it before RootProcess
        /// runs, so code that reads the static value during that run sees the current target.
        /// </summary>
        static public string FileName { get; protected set; } = "";
        public Analysis Analysis { get; private set; }
        public PositionAnalysis PositionAnalysis { get; private set; }

        /// <summary>
        /// Collected elements per document, keyed by the class whose name matched a parameter-list
        /// section. GetElements or GetTypes fills one entry per document with Dictionary.Add, so
        /// only one of them can run for a given instance, and only once. A second call for the same
        /// document throws.
        /// </summary>
        private Dictionary<Document, Dictionary<Type, ICollection<Element>>> DocumentDatas { get; set; } = new Dictionary<Document, Dictionary<Type, ICollection<Element>>>();
        /// <summary>
        /// Holds the host document, mapped to null, and each loaded link document, mapped to its
        /// link instance's total transform. A null value marks the host throughout: the analyses
        /// replace it with Identity, and the IgnoreColumn edit only touches documents whose value
        /// is null.
        /// </summary>
        private Dictionary<Document, Autodesk.Revit.DB.Transform> TransformDatas { get; set; } = new Dictionary<Document, Autodesk.Revit.DB.Transform>();

        /// <summary>
        /// Builds a new list on every read, so adding to it does not change TransformDatas.
        /// </summary>
        public List<Document> Documents { get { return TransformDatas.Keys.ToList(); } }

        /// <summary>
        /// Design options per document, grouped by option-set name and then by the option's
        /// UniqueId, with IsPrimary as the value. This is filled only when GetLinkDocument finds no
        /// duplicate link instances.
        /// </summary>
        private Dictionary<Document, Dictionary<string, Dictionary<string, bool>>> DocumentDesignOptions { get; set; } = new Dictionary<Document, Dictionary<string, Dictionary<string, bool>>>();
        /// <summary>
        /// Parameter-list sections by class name, each a list of rows split into 3 to 5 fields.
        /// EvaluteParameterList adds to this map and ReadParameterList clears it only before the
        /// local parse. A section name that repeats makes Dictionary.Add throw, which the parse
        /// reports as an error line.
        /// </summary>
        private Dictionary<string, List<string[]>> _ParameterList = new Dictionary<string, List<string[]>>();
        /// <summary>
        /// Taken from the line that follows a dated header line in the parameter list. It stays
        /// empty when the list has no header, and Execute passes it to RootProcess.
        /// </summary>
        private string ParameterListVersion{ get; set; } = "";
        /// <summary>
        /// Temporary file path paired with the tag that MargeFile switches on. Execute recreates it
        /// before each run, and FileOut appends to it, so FileOut needs Execute to have run first.
        /// The list order is the merge order, and the last entry also supplies the root-level
        /// fields.
        /// </summary>
        static public List<KeyValuePair<string, string>> OutputFiles { get; set; } = null;
        /// <summary>
        /// Window handle passed as the owner of every message box this class shows.
        /// </summary>
        public nint MainWindow { get; private set; }

        /// <summary>
        /// Total number of elements over all documents and collected classes, recomputed by
        /// GetElementsMain and GetTypesMain.
        /// </summary>
        public int Count { get; protected set; }

        /// <summary>
        /// Object is set before the links are read and cleared again when GetLinkDocument returns
        /// false. A caller therefore detects a rejected model through a null Output.Object rather
        /// than through an exception.
        /// </summary>
        public Output(Autodesk.Revit.DB.Document document, nint windowHandle)
        {
            Output.Object = this;
            MainWindow = windowHandle;
            if (!GetLinkDocument(document))
            {
                Output.Object = null;
            }
        }

        /// <summary>
        /// Clears Analysis, the static Object and the shared ParameterProcess.Units. Static helpers
        /// used after this fail on the null Object.
        /// </summary>
        public void Dispose()
        {
            this.Analysis = null;
            Output.Object = null;
            ParameterProcess.Units = null;
        }

        /// <summary>
        /// Collects instances for every document in TransformDatas, then sums the sizes of all the
        /// collected lists into Count. For example, 40 walls in the host and 10 in one link give 50
        /// from the Wall entries alone.
        /// </summary>
        public void GetElementsMain()
        {
            foreach (Document d in TransformDatas.Keys)
            {
                GetElements(d);
            }
            // This counts lists, not distinct elements. Lists that are present but empty, as for a
            // class without export authority, add zero.
            int wCount = 0;
            foreach (var x in DocumentDatas.Values)
            {
                foreach (var y in x.Values)
                {
                    wCount += y.Count;
                }
            }
            this.Count = wCount;
            return;
        }

        /// <summary>
        /// Does the same as GetElementsMain for type elements. It shares DocumentDatas with
        /// GetElementsMain, so an instance collects either instances or types, never both.
        /// </summary>
        public void GetTypesMain()
        {
            foreach (Document d in TransformDatas.Keys)
            {
                GetTypes(d);
            }
            int wCount = 0;
            foreach (var x in DocumentDatas.Values)
            {
                foreach (var y in x.Values)
                {
                    wCount += y.Count;
                }
            }
            this.Count = wCount;
            return;
        }

        /// <summary>
        /// Registers the host and its links, then warns about links that are not loaded and about
        /// the same linked model being placed more than once. Unloaded links are only left out and
        /// reported, and the method still returns true. Duplicate placements return false and leave
        /// DocumentDesignOptions empty.
        /// </summary>
        public bool GetLinkDocument(Document document)
        {
            bool ret = true;
            // The host goes in first with a null transform. That way a link that resolves to an
            // already registered document is caught as a duplicate by the ContainsKey check in
            // GetLinkDocumentSub.
            TransformDatas.Add(document, null);
            string old = "";
            var duplications = new List<string>();
            foreach (string s in GetLinkDocumentSub(document, duplications))
            {
                old += s + "\n\n";
            }
            // The collected link names are joined with blank lines into one warning. The result is
            // not affected, so export continues without those links.
            if (  "" != old)
            {
                MessageBox.Show(MainWindow, "リンクドキュメントがロードされていません。\n\n" + old + "このドキュメントは出力されません。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // Any duplicate makes the whole model unusable, because the same document can hold
            // only one transform in TransformDatas.
            if (0 < duplications.Count)
            {
                old = "";
                foreach (var s in duplications)
                {
                    old += s + "\n\n";
                }
                MessageBox.Show(MainWindow, "モデル内に同じリンクドキュメントのインスタンスが複数個配置されています。\n\n" + old + "インスタンスが一つになる様に、その他のインスタンスを削除してください。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
                ret = false;
            }
            else
            {
                // Reads design options for the host and for every registered link, because each
                // document keeps its own option sets.
                foreach (Document linkDocument in TransformDatas.Keys)
                {
                    DocumentDesignOptions.Add(linkDocument, this.GetDasignOptions(linkDocument));
                }
            }
            return ret;
        }
        /// <summary>
        /// Walks only the link instances placed directly in the given document, because it is
        /// called once, with the host. Each instance lands in one of three outcomes: an unloaded
        /// link adds its name to the returned list; a second instance of a document already
        /// registered adds its name to duplications; otherwise the link document is stored with
        /// GetTotalTransform().
        /// </summary>
        private List<string> GetLinkDocumentSub(Document document, List<string> duplications)
        {
            List<string> ret = new List<string>();
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            IList<Autodesk.Revit.DB.Element> linkInstances = (filteredElementCollector.OfCategory(BuiltInCategory.OST_RvtLinks).WhereElementIsNotElementType()).ToElements();
            foreach (RevitLinkInstance linkInstance in linkInstances)
            {
                Document linkDocument = linkInstance.GetLinkDocument();
                if (linkDocument == null)
                {
                    ret.Add(linkInstance.Name);
                }
                else if (this.TransformDatas.ContainsKey(linkDocument))
                {
                    // Adds the name once, so three copies of one link give a single entry in the
                    // warning text.
                    if(!duplications.Contains(linkInstance.Name)) duplications.Add(linkInstance.Name);
                }
                else
                {
                    this.TransformDatas.Add(linkDocument, linkInstance.GetTotalTransform());
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds option-set name → (option UniqueId → IsPrimary). For example, options A (primary)
        /// and B in set "S" give {"S": {A: true, B: false}}. Two sets that share a name merge under
        /// one key.
        /// </summary>
        public Dictionary<string, Dictionary<string, bool>> GetDasignOptions(Document document)
        {
            var ret = new Dictionary<string, Dictionary<string, bool>>();
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            IList<Autodesk.Revit.DB.Element> elements = (filteredElementCollector.OfClass(typeof(DesignOption)).ToElements());
            foreach (DesignOption element in elements)
            {
                // An option without the set parameter, or whose set element is not found, is filed
                // under the empty-string key.
                string set = "";
                var parameter = element.get_Parameter(BuiltInParameter.OPTION_SET_ID);
                if(null != parameter)
                {
                    var optionSet = document.GetElement(parameter.AsElementId());
                    if (optionSet != null)
                    {
                        set = optionSet.Name;
                    }
                }
                if (!ret.ContainsKey(set))
                {
                    ret.Add(set, new Dictionary<string, bool>());
                }
                ret[set].Add(element.UniqueId, element.IsPrimary);
            }
            return ret;
        }
        /// <summary>
        /// Adds one entry per class only when ContainsClass finds a section of that class's name,
        /// so the parameter list decides what is exported. Most classes are found by element class
        /// or by category, with OfClass(FamilyInstance) narrowing the family categories. Always
        /// returns true.
        /// </summary>
        public bool GetElements(Document document)
        {
            Dictionary<Type, ICollection<Element>> data = new Dictionary<Type, ICollection<Element>>();
            // Registered before any collection. A second call for the same document throws at this
            // line before anything is collected.
            DocumentDatas.Add(document, data);
            if (ContainsClass(typeof(ProjectInformation).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(ProjectInfo)).ToElements());
                data.Add(typeof(ProjectInformation), elements);
            }
            if (ContainsClass(typeof(Level).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.Level)).ToElements());
                data.Add(typeof(Level), elements);
            }
            if (ContainsClass(typeof(Grid).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.Grid)).ToElements());
                data.Add(typeof(Grid), elements);
            }
            if (ContainsClass(typeof(Room).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_Rooms).ToElements());
                data.Add(typeof(Room), elements);
            }
            if (ContainsClass(typeof(Area).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_Areas).ToElements());
                data.Add(typeof(Area), elements);
            }
            if (ContainsClass(typeof(Space).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_MEPSpaces).ToElements());
                data.Add(typeof(Space), elements);
            }
            if (ContainsClass(typeof(Zone).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.Mechanical.Zone)).ToElements());
                data.Add(typeof(Zone), elements);
            }
            if (ContainsClass(typeof(Wall).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.Wall)).ToElements());
                data.Add(typeof(Wall), elements);
            }
            if (ContainsClass(typeof(Floor).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.Floor)).ToElements());
                data.Add(typeof(Floor), elements);
            }
            if (ContainsClass(typeof(Ceiling).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.Ceiling)).ToElements());
                data.Add(typeof(Ceiling), elements);
            }
            if (ContainsClass(typeof(Roof).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.RoofBase)).ToElements());
                data.Add(typeof(Roof), elements);
            }
            if (ContainsClass(typeof(Opening).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.Opening)).ToElements());
                data.Add(typeof(Opening), elements);
            }
            // Architectural and structural column instances are merged into one list under Column.
            // The ToElements list of architectural columns is extended in place with the
            // structural ones, so architectural columns come first.
            if (ContainsClass(typeof(Column).Name))
            {
                FilteredElementCollector structuralCollector = new FilteredElementCollector(document);
                IList<Element> structuralColumns = (structuralCollector.OfCategory(BuiltInCategory.OST_StructuralColumns).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).ToElements());
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_Columns).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).ToElements());
                foreach (Element structuralColumn in structuralColumns)
                {
                    elements.Add(structuralColumn);
                }
                data.Add(typeof(Column), elements);
            }
            if (ContainsClass(typeof(Girder).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_StructuralFraming).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).ToElements());
                data.Add(typeof(Girder), elements);
            }
            if (ContainsClass(typeof(Door).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_Doors).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).ToElements());
                data.Add(typeof(Door), elements);
            }
            if (ContainsClass(typeof(OpeningWindow).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_Windows).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).ToElements());
                data.Add(typeof(OpeningWindow), elements);
            }
            if (ContainsClass(typeof(Panel).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_CurtainWallPanels).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).ToElements());
                data.Add(typeof(Panel), elements);
            }
            // Without export authority, the MEP classes below still get an entry, but an empty
            // one. Downstream code then sees the class as present with no elements, rather than
            // finding the key missing.
            if (ContainsClass(typeof(Equipment).Name))
            {
                if(ElreTor.CustomAuthority.Authority_Export)
                {
                    FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                    ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_MechanicalEquipment).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).ToElements());
                    data.Add(typeof(Equipment), elements);
                }
                else
                {
                    data.Add(typeof(Equipment), new List<Element>());
                }
            }
            if (ContainsClass(typeof(Lighting).Name))
            {
                if(ElreTor.CustomAuthority.Authority_Export)
                {
                    FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                    ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_LightingFixtures).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).ToElements());
                    data.Add(typeof(Lighting), elements);
                }
                else
                {
                    data.Add(typeof(Lighting), new List<Element>());
                }
            }
            if (ContainsClass(typeof(Electric).Name))
            {
                if(ElreTor.CustomAuthority.Authority_Export)
                {
                    FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                    ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_ElectricalEquipment).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).ToElements());
                    data.Add(typeof(Electric), elements);
                }
                else
                {
                    data.Add(typeof(Electric), new List<Element>());
                }
            }
            if (ContainsClass(typeof(Plumbing).Name))
            {
                if(ElreTor.CustomAuthority.Authority_Export)
                {
                    FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                    ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_PlumbingFixtures).OfClass(typeof(Autodesk.Revit.DB.FamilyInstance)).ToElements());
                    data.Add(typeof(Plumbing), elements);
                }
                else
                {
                    data.Add(typeof(Plumbing), new List<Element>());
                }
            }
            return true;
        }
        /// <summary>
        /// Works like GetElements for type elements. Wall, floor, ceiling and roof types are found
        /// by class. Door and window types are FamilySymbols filtered by category, because those
        /// types share the FamilySymbol class with other families. Always returns true.
        /// </summary>
        public bool GetTypes(Document document)
        {
            Dictionary<Type, ICollection<Element>> data = new Dictionary<Type, ICollection<Element>>();
            DocumentDatas.Add(document, data);
            if (ContainsClass(typeof(ProjectInformation).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(ProjectInfo)).ToElements());
                data.Add(typeof(ProjectInformation), elements);
            }
            if (ContainsClass(typeof(WallType).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.WallType)).ToElements());
                data.Add(typeof(WallType), elements);
            }
            if (ContainsClass(typeof(FloorType).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.FloorType)).ToElements());
                data.Add(typeof(FloorType), elements);
            }
            if (ContainsClass(typeof(CeilingType).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.CeilingType)).ToElements());
                data.Add(typeof(CeilingType), elements);
            }
            if (ContainsClass(typeof(RoofType).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfClass(typeof(Autodesk.Revit.DB.RoofType)).ToElements());
                data.Add(typeof(RoofType), elements);
            }
            if (ContainsClass(typeof(DoorType).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_Doors).OfClass(typeof(Autodesk.Revit.DB.FamilySymbol)).ToElements());
                data.Add(typeof(DoorType), elements);
            }
            if (ContainsClass(typeof(WindowType).Name))
            {
                FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
                ICollection<Element> elements = (filteredElementCollector.OfCategory(BuiltInCategory.OST_Windows).OfClass(typeof(Autodesk.Revit.DB.FamilySymbol)).ToElements());
                data.Add(typeof(WindowType), elements);
            }
            return true;
        }
        /// <summary>
        /// Creates a new Analysis and runs it over every document, substituting Identity for the
        /// host's null transform. Each link's geometry is thereby passed with its placement in the
        /// host.
        /// </summary>
        public void GetWallsColumns()
        {
            this.Analysis = new Analysis();
            foreach (Document d in TransformDatas.Keys)
            {
                Autodesk.Revit.DB.Transform t = TransformDatas[d];
                if(t == null)
                {
                    t = Autodesk.Revit.DB.Transform.Identity;
                }

                Analysis.GetWallsColumns(d, t);
            }
        }
        /// <summary>
        /// Creates a new PositionAnalysis and runs it document by document. It stops at, and
        /// returns true for, the first document where PositionAnalysis.GetRoomsSpaces returns true,
        /// so later documents are not visited. It returns false only if none returns true.
        /// </summary>
        public bool GetRoomsSpaces()
        {
            this.PositionAnalysis = new PositionAnalysis();
            foreach (Document d in TransformDatas.Keys)
            {
                Autodesk.Revit.DB.Transform t = TransformDatas[d];
                if (t == null)
                {
                    t = Autodesk.Revit.DB.Transform.Identity;
                }

                // The early return also means the host, the first key in TransformDatas, is tried
                // before any link.
                if (PositionAnalysis.GetRoomsSpaces(d, t))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Instance export. The steps run in this order: wall/column analysis, then resetting the
        /// static target path and temporary file list, then an optional temporary column edit, then
        /// RootProcess, then rollback, and then, unless RootProcess was cancelled, merging,
        /// completing and writing the final file. Temporary files are deleted on both the cancelled
        /// and the completed path. Returns true only when the file was written.
        /// </summary>
        public bool Execute(string fileName, vwmOutput vwmOutput)
        {
            bool ret = false;
            // The analysis runs before the IgnoreColumn edit below, so it sees the columns as they
            // are in the model.
            this.GetWallsColumns();
            FileName = fileName;
            // A new list per run, so temporary files from an earlier export are not merged into
            // this one.
            OutputFiles = new List<KeyValuePair<string, string>>();

            List<Autodesk.Revit.DB.Transaction> transactions = new List<Autodesk.Revit.DB.Transaction>();

            // When the IgnoreColumn setting is exactly "true", the structural-behaviour parameter
            // of the host's columns is changed from 1 to 0 inside transactions that stay open
            // while RootProcess runs and are rolled back afterwards. The export sees the changed
            // values, and the saved model does not.
            if ("true" == SystemData.ConfigParam("IgnoreColumn"))
            {
                foreach (KeyValuePair<Document, Autodesk.Revit.DB.Transform> data in TransformDatas)
                {
                    // Only the host, marked by its null transform, is edited.
                    if (null == data.Value)
                    {
                        Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(data.Key);
                        transaction.Start("B-LOOP for Revit Output");
                        // A host without a Column entry gets an empty list, so the transaction
                        // still starts and is still rolled back.
                        foreach (var column in DocumentDatas[data.Key].TryGetValue(typeof(Column), out ICollection<Element> columns) ? columns : new List<Element>())
                        {
                            var p = (column as FamilyInstance).get_Parameter(BuiltInParameter.STRUCTURAL_BEHAVIOR);
                            if(null != p)
                            {
                                // Only the value 1 is rewritten; any other value and a missing
                                // parameter are left alone.
                                if (1 == p.AsInteger())
                                {
                                    p.Set(0);
                                }
                            }
                        }
                        // The transaction is kept, neither committed nor rolled back, so the edits
                        // remain in effect during RootProcess.
                        transactions.Add(transaction);
                    }
                }
                // Regenerating after all edits makes dependent model data reflect the changed
                // columns before RootProcess reads them.
                foreach (KeyValuePair<Document, Autodesk.Revit.DB.Transform> data in TransformDatas)
                {
                    if (null == data.Value)
                    {
                        data.Key.Regenerate();
                    }
                }
            }
            // Nothing else is called on rp before Cancel and the results are read, so the export
            // work has finished by the time this constructor returns. The temporary column edits
            // are still in place while it runs.
            var rp = new RootProcess(vwmOutput, DocumentDatas, TransformDatas, DocumentDesignOptions, ParameterListVersion);
            // Rolling back restores the column parameters, and disposing releases the
            // transactions, whether or not the export was cancelled.
            foreach (Autodesk.Revit.DB.Transaction transaction in transactions) 
            {
                transaction.RollBack();
                transaction.Dispose();
            }

            if (!rp.Cancel)
            {
                // The merged root is the base. The values below then replace what MargeFile took
                // from the last temporary file, including ParameterListVersion, with RootProcess's
                // values and the current dialog state.
                Root root = MargeFile();
                root.Units = rp.Units;
                root.OriginalApplicationName = rp.OriginalApplicationName;
                root.OriginalApplicationVersion = rp.OriginalApplicationVersion;
                root.ApplicationName = rp.ApplicationName;
                root.ApplicationVersion = rp.ApplicationVersion;
                root.FormatVersion = rp.FormatVersion;
                root.ParameterListVersion = rp.ParameterListVersion;
                root.Date = rp.Date;
                // BoundaryCore selects 3; otherwise the value is 1.
                root.RoomBoundaryLocation = vwmSetBoundary.Object.BoundaryCore ? 3 : 1;
                root.authorities = ElreTor.CustomAuthority.Authority;
                // Marks each merged level by whether the floor list entry that holds its GUID has
                // that same GUID as its selected name.
                Dictionary<Level, bool> bLevel = new Dictionary<Level, bool>();
                foreach(Level level in root.Levels)
                {
                    // A level is matched on element 2 of a floor list entry's _LevelGuids; a level
                    // no entry holds is not a floor's selected level.
                    var floorListItem = vwmSetFloor.Object.FloorList.FirstOrDefault(x => x._LevelGuids.Exists(y => y[2] == level.GUID));
                    bLevel.Add(level, null != floorListItem && floorListItem.SelectedName.Key == level.GUID);
                }


                // Selected levels come first, each group sorted by GUID. For example, selected "b"
                // and "c" with unselected "a" give the order b, c, a.
                List<Level> levels = bLevel.Where(x => x.Value == true).Select(x => x.Key).OrderBy(x => x.GUID).ToList();
                levels.AddRange(bLevel.Where(x => x.Value == false).Select(x => x.Key).OrderBy(x => x.GUID).ToList());

                root.Levels = levels;
                // Materials are sorted by GUID so that the merge order of the temporary files does
                // not change their order in the output.
                root.Materials = root.Materials.OrderBy(x => x.GUID).ToList();
                // Each base floor becomes a TypicalFloor whose CommonFloors are the selected names
                // of every floor list entry that chose it as base. For example, base F1 chosen by
                // F2 and F3 gives GUID F1 with [F2, F3], plus F1 itself if its own base selection
                // is F1.
                foreach (FloorListItem listItem in vwmOutput.FloorCtr.FloorList)
                {
                    if (listItem.IsBaseFloor)
                    {
                        TypicalFloor typicalFloor = new TypicalFloor();
                        typicalFloor.GUID = listItem.SelectedName.Key;
                        typicalFloor.CommonFloors = vwmOutput.FloorCtr.FloorList.Where(x => x.SelectedBaseFloor.Key == listItem.SelectedName.Key).Select(x => x.SelectedName.Key).ToList();
                        root.TypicalFloors.Add(typicalFloor);
                    }
                    // The four equipment variants are built only with this authority. Each reads
                    // its base-floor flag from the entry's EquipmentFloorListItem, but collects
                    // CommonFloors from EquipmentFloorCtr.FloorList by that variant's own
                    // base-floor selection.
                    if (ElreTor.CustomAuthority.Authority_EquipmentFloor)
                    {
                        if (listItem.EquipmentFloorListItem.IsVentilationBaseFloor)
                        {
                            TypicalFloor typicalFloor = new TypicalFloor();
                            typicalFloor.GUID = listItem.SelectedName.Key;
                            typicalFloor.CommonFloors = vwmOutput.EquipmentFloorCtr.FloorList.Where(x => x.SelectedVentilationBaseFloor.Key == listItem.SelectedName.Key).Select(x => x.SelectedName.Key).ToList();
                            root.VentilationTypicalFloors.Add(typicalFloor);
                        }
                        if (listItem.EquipmentFloorListItem.IsAirConditioningBaseFloor)
                        {
                            TypicalFloor typicalFloor = new TypicalFloor();
                            typicalFloor.GUID = listItem.SelectedName.Key;
                            typicalFloor.CommonFloors = vwmOutput.EquipmentFloorCtr.FloorList.Where(x => x.SelectedAirConditioningBaseFloor.Key == listItem.SelectedName.Key).Select(x => x.SelectedName.Key).ToList();
                            root.AirConditioningTypicalFloors.Add(typicalFloor);
                        }
                        if (listItem.EquipmentFloorListItem.IsLightingBaseFloor)
                        {
                            TypicalFloor typicalFloor = new TypicalFloor();
                            typicalFloor.GUID = listItem.SelectedName.Key;
                            typicalFloor.CommonFloors = vwmOutput.EquipmentFloorCtr.FloorList.Where(x => x.SelectedLightingBaseFloor.Key == listItem.SelectedName.Key).Select(x => x.SelectedName.Key).ToList();
                            root.LightingTypicalFloors.Add(typicalFloor);
                        }
                        if (listItem.EquipmentFloorListItem.IsHotWaterSupplyBaseFloor)
                        {
                            TypicalFloor typicalFloor = new TypicalFloor();
                            typicalFloor.GUID = listItem.SelectedName.Key;
                            typicalFloor.CommonFloors = vwmOutput.EquipmentFloorCtr.FloorList.Where(x => x.SelectedHotWaterSupplyBaseFloor.Key == listItem.SelectedName.Key).Select(x => x.SelectedName.Key).ToList();
                            root.HotWaterSupplyTypicalFloors.Add(typicalFloor);
                        }
                    }
                }
                root.CopyFittings = vwmOutput.FloorCtr.FittingCopy;
                var options = new JsonSerializerOptions
                {
                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.Create(UnicodeRanges.All),
                    WriteIndented = false
                };
                string json = JsonSerializer.Serialize(root, typeof(Root), options);
                System.IO.File.WriteAllText(fileName, json);
                ret = true;
            }

            // Temporary files are deleted on both the cancelled and the completed path, because
            // they were needed only for the merge.
            foreach (string fp in OutputFiles.Select(x => x.Key))
            {
                System.IO.File.Delete(fp);
            }
            return ret;
        }

        /// <summary>
        /// Type export. The run and the merge follow the instance overload, but there is no
        /// wall/column analysis, no temporary column edit, no level ordering, no boundary setting
        /// and no typical floors. Only Materials are sorted. Returns true only when the file was
        /// written.
        /// </summary>
        public bool Execute(string fileName, vwmOutputTypes vwmOutputTypes)
        {
            bool ret = false;
            FileName = fileName;
            OutputFiles = new List<KeyValuePair<string, string>>();

            var rp = new RootProcess(vwmOutputTypes, DocumentDatas, TransformDatas, DocumentDesignOptions, ParameterListVersion);
            if (!rp.Cancel)
            {
                Root root = MargeFile();
                root.Units = rp.Units;
                root.OriginalApplicationName = rp.OriginalApplicationName;
                root.OriginalApplicationVersion = rp.OriginalApplicationVersion;
                root.ApplicationName = rp.ApplicationName;
                root.ApplicationVersion = rp.ApplicationVersion;
                root.FormatVersion = rp.FormatVersion;
                root.ParameterListVersion = rp.ParameterListVersion;
                root.Date = rp.Date;
                root.authorities = ElreTor.CustomAuthority.Authority;
                root.Materials = root.Materials.OrderBy(x => x.GUID).ToList();
                var options = new JsonSerializerOptions
                {
                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.Create(UnicodeRanges.All), WriteIndented = false
                };

                string json = JsonSerializer.Serialize(root, typeof(Root), options);
                System.IO.File.WriteAllText(fileName, json);
                ret = true;
            }

            foreach (string fp in OutputFiles.Select(x => x.Key))
            {
                System.IO.File.Delete(fp);
            }
            return ret;
        }
        /// <summary>
        /// Downloads the online parameter list as text and returns its lines with carriage returns
        /// removed. Returns null after a warning when no address is configured, when the download
        /// throws, or when it yields empty text. ReadParameterList treats null as "no online data"
        /// and falls back to the local files.
        /// </summary>
        public string[] DownLoadParameterList(nint mainWindowHandle)
        {
            string address = Application.WebConfig?.ParameterListFile;

            if (ElreTor.CustomAuthority.Authority_Sbs)
            {
                address = Application.WebConfig?.ParameterListFile;
            }

            // Both a null WebConfig and an empty address end up here, so the warning does not tell
            // the two apart.
            if ((null == address) || (0 == address.Length))
            {
                MessageBox.Show(mainWindowHandle, "オンラインパラメータリストを開くことができません。\nアドレスが設定されていません。\nローカル設定で出力します。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }
            string ret = "";
            try
            {
                ret = FileUpdaterBase.DownloadText(address, null);
            }
            catch (Exception)
            {
                MessageBox.Show(mainWindowHandle, "オンラインパラメータリストを開くことができません。\nアドレスをご確認ください。\n" + address + "\nローカル設定で出力します。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }
            // An empty download is handled like a failure, so an empty list never replaces the
            // local one.
            if (string.IsNullOrEmpty(ret))
            {
                MessageBox.Show(mainWindowHandle, "オンラインパラメータリストを開くことができません。\nアドレスをご確認ください。\n" + address + "\nローカル設定で出力します。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }
            // Removing every \r before splitting on \n handles both CRLF and LF files. A trailing
            // newline leaves a final empty line, which the parser skips.
            return ret.Replace("\r", "").Split('\n');
        }
        /// <summary>
        /// Parses parameter-list lines into _ParameterList. Lines that are empty, whose first field
        /// is empty, or whose first field starts with '#' are skipped. A first field starting with
        /// '*' opens a section named by the rest, so "*Wall" opens "Wall". Other lines must have 3
        /// to 5 fields and need an open section. Returns 0 on success, or the 1-based number of the
        /// line that failed. Sections added before a failure stay in the map.
        /// </summary>
        public int EvaluteParameterList(string[] dataLines)
        {
            int outLine = 0;
            List<string[]> parameter = null;
            int lineCounter = 1;
            try
            {
                for (int i = 0; i < dataLines.Length; i++)
                {
                    // Only the very first line may be a header. If its first field parses as a
                    // date, the next line is taken as the version and parsing resumes at the line
                    // after that. The lineCounter increments keep the reported line numbers
                    // 1-based.
                    if (i == 0 && DateTime.TryParse(dataLines[i].Split(ParameterListDelimiter)[0], out DateTime dt))
                    {
                        // 日付部分
                        i++;
                        lineCounter++;
                        this.ParameterListVersion = dataLines[i];
                        i++;
                        lineCounter++;
                    }
                    string wLine = dataLines[i];
                    if (false == string.IsNullOrEmpty(wLine))
                    {
                        string[] wDatas = wLine.Split(ParameterListDelimiter);
                        // The empty-string test runs first, so wDatas[0][0] is never read from an
                        // empty field.
                        if (("" != wDatas[0]) && ('#' != wDatas[0][0]))
                        {
                            // The section list is shared by reference with _ParameterList, so each
                            // row added below lands in that section directly.
                            if ('*' == wDatas[0][0])
                            {
                                parameter = new List<string[]>();
                                this._ParameterList.Add(wDatas[0].Substring(1), parameter);
                            }
                            else
                            {
                                if (null != parameter)
                                {
                                    if ((3 > wDatas.Length) || (5 < wDatas.Length))
                                    {
                                        throw new Exception("カラム数エラー");
                                    }
                                    parameter.Add(wDatas);
                                }
                                else
                                {
                                    // A data row before any '*' line has no section to belong to
                                    // and ends the parse as an error.
                                    throw new Exception("クラス名なしエラー");
                                }
                            }
                        }
                    }
                    // Counts the line just handled, so that when a later line throws, lineCounter
                    // already holds that line's 1-based number.
                    lineCounter++;
                }
            }
            catch
            {
                // Any exception, including a duplicate section name from Dictionary.Add, becomes
                // the current line number instead of propagating.
                outLine = lineCounter;
            }
            return outLine;
        }
        /// <summary>
        /// Chooses the parameter list by the date in the first field of each candidate's first
        /// line: the online data, the local list file, and a backup with the same name and a .dat
        /// extension. Candidates with the same date are grouped, and the newest group wins. Returns
        /// false when no usable list can be parsed.
        /// </summary>
        public bool ReadParameterList(nint mainWindowHandle, string[] onlineData)
        {
            bool isLocal = true;
            // Both files live in the executable's directory. The file name comes from system
            // settings.
            string readFile = System.IO.Path.Combine(SystemData.ExecutePath, SystemData.SystemParam("ParameterListFile"));
            string backupFile = System.IO.Path.Combine(SystemData.ExecutePath, System.IO.Path.GetFileNameWithoutExtension(readFile) + ".dat");
            // A missing list file is restored from the backup. With neither a list file nor a
            // backup, the method can continue only on online data, and without that it fails at
            // once.
            if (!System.IO.File.Exists(readFile))
            {
                if (System.IO.File.Exists(backupFile))
                {
                    System.IO.File.Copy(backupFile, readFile, overwrite: true);
                }
                else if (null == onlineData)
                {
                    MessageBox.Show(mainWindowHandle, "パラメータ設定ファイル\n" + readFile + "\nが存在せず、インストールデータも存在しません。\n出力ができません。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
            }
            if (isLocal)
            {
                System.IO.StreamReader wStream = null;
                string now = "";
                // Only the first line of each local file is read here, for its date. A missing
                // file leaves the string empty, which does not parse as a date.
                if (System.IO.File.Exists(readFile))
                {
                    wStream = new System.IO.StreamReader(readFile, Encoding.UTF8);
                    now = wStream.ReadLine();
                    wStream.Close();
                }

                string original = "";
                if (System.IO.File.Exists(backupFile))
                {
                    wStream = new System.IO.StreamReader(backupFile, Encoding.UTF8);
                    original = wStream.ReadLine();
                    wStream.Close();
                }

                DateTime nowDateTime = new DateTime(1900, 1, 1, 0, 0, 0);
                DateTime originalDateTime = new DateTime(1900, 1, 1, 0, 0, 0);
                DateTime onlineDateTime = new DateTime(1900, 1, 1, 0, 0, 0);
                // Maps date → source tags. For example, the online list and the local list file
                // carrying the same date share one key, with tags "online" and "now".
                Dictionary<DateTime, List<string>> dates = new Dictionary<DateTime, List<string>>();
                if ((null != onlineData) && (DateTime.TryParse(onlineData[0].Split(ParameterListDelimiter)[0], out onlineDateTime)))
                {
                    if (!dates.ContainsKey(onlineDateTime))
                    {
                        dates.Add(onlineDateTime, new List<string>());
                    }
                    dates[onlineDateTime].Add("online");
                }
                if (DateTime.TryParse(now.Split(ParameterListDelimiter)[0], out nowDateTime))
                {
                    if (!dates.ContainsKey(nowDateTime))
                    {
                        dates.Add(nowDateTime, new List<string>());
                    }
                    dates[nowDateTime].Add("now");
                }
                if (DateTime.TryParse(original.Split(ParameterListDelimiter)[0], out originalDateTime))
                {
                    if (!dates.ContainsKey(originalDateTime))
                    {
                        dates.Add(originalDateTime, new List<string>());
                    }
                    dates[originalDateTime].Add("original");
                }
                List<string> lastUse = new List<string>();
                // Reset so that the online branch must explicitly succeed. Otherwise the local
                // path below runs.
                isLocal = false;
                if (0 < dates.Count)
                {
                    // Picks the tags of the newest date. If no candidate had a parseable date,
                    // lastUse stays empty and the local file is parsed as is.
                    lastUse = dates.OrderByDescending(x => x.Key).ToList()[0].Value;
                    if (lastUse.Contains("online"))
                    {
                        // A newer online list is parsed from memory and is saved over the local
                        // file only when it parses. A parse error falls through to the local path below.
                        int errorLine = this.EvaluteParameterList(onlineData);
                        if (0 < errorLine)
                        {
                            MessageBox.Show(mainWindowHandle, "オンラインパラメータリストの" + errorLine.ToString("D") + "行目読み込み中にエラーが発生しました。\nローカル設定で出力します。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                        else
                        {
                            // The online text is saved over the local list file only when that
                            // file does not already carry the same date, so an up-to-date local
                            // copy is not rewritten.
                            if (!lastUse.Contains("now"))
                            {
                                System.IO.StreamWriter wStreamWriter = new System.IO.StreamWriter(readFile, false, System.Text.Encoding.UTF8);
                                foreach (string l in onlineData)
                                {
                                    wStreamWriter.WriteLine(l);
                                }
                                wStreamWriter.Close();
                            }
                            // A successful online parse skips the local path entirely.
                            isLocal = true;
                        }
                    }
                }
                if (!isLocal)
                {
                    // When the backup is newer than the current list file, it is copied over the
                    // file before parsing, so the newest local copy is used.
                    if (lastUse.Contains("original") && (!lastUse.Contains("now")))
                    {
                        System.IO.File.Copy(backupFile, readFile, overwrite: true);
                    }
                    isLocal = true;
                    List<string> lines = new List<string>();
                    try
                    {
                        wStream = new System.IO.StreamReader(readFile, Encoding.UTF8);
                        while (!wStream.EndOfStream)
                        {
                            string wLine = wStream.ReadLine();
                            lines.Add(wLine);
                        }
                        wStream.Close();
                    }
                    catch
                    {
                        MessageBox.Show(mainWindowHandle, "パラメータ設定ファイル\n" + readFile + "\nの読込中にエラーが発生しました。\n出力ができません。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
                        isLocal = false;
                    }
                    if (isLocal)
                    {
                        // Clearing discards any sections a failed online parse left behind, so the
                        // two lists are not mixed.
                        this._ParameterList.Clear();
                        int errorLine = this.EvaluteParameterList(lines.ToArray());
                        if (0 < errorLine)
                        {
                            MessageBox.Show(mainWindowHandle, "パラメータ設定ファイル\n" + readFile + "\nの" + errorLine.ToString("D") + "行目読み込み中にエラーが発生しました。\n出力ができません。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Hand);
                            isLocal = false;
                        }
                    }
                }
            }
            return isLocal;
        }
        /// <summary>
        /// Returns whether the loaded parameter list has a section with this class name, which is
        /// how GetElements and GetTypes decide what to collect. This needs Output.Object to be set
        /// and ReadParameterList to have filled the sections; before that it returns false for
        /// every class.
        /// </summary>
        static public bool ContainsClass(string className)
        {
            return Output.Object._ParameterList.ContainsKey(className);
        }

        /// <summary>
        /// Looks up rows by the name of the runtime type's direct base class, not of the type
        /// itself. For example, an object whose class derives from a class named Wall gets the
        /// "Wall" section. A missing section yields a new empty list that is not stored.
        /// </summary>
        static public List<string[]> GetParameters(ElementBase elementBase)
        {
            string wType = elementBase.GetType().BaseType.Name;
            List<string[]> wFamilyParameter = null;
            if (Output.Object._ParameterList.ContainsKey(wType))
            {
                wFamilyParameter = Output.Object._ParameterList[wType];
            }
            else
            {
                wFamilyParameter = new List<string[]>();
            }
            return wFamilyParameter;
        }
        /// <summary>
        /// Resolves one parameter-list row to a parameter of the element, or null. A 4- or 5-field
        /// row is looked up by its GUID column. A 3-field row is looked up by its number column as
        /// a BuiltInParameter. When neither yields a lookup, the element is searched by the name
        /// column.
        /// </summary>
        static public Autodesk.Revit.DB.Parameter Getparameter(Autodesk.Revit.DB.Element element, string[] parameterData)
        {
            Autodesk.Revit.DB.Parameter parameter = null;
            bool isOutput = true;
            int outputLevel = 0;
            // A missing or non-numeric output-level column counts as 0.
            if ((ParameterOutputLevel < parameterData.Length) && (false == int.TryParse(parameterData[ParameterOutputLevel], out outputLevel)))
            {
                outputLevel = 0;
            }
            // Rows with a non-zero output level are suppressed entirely, returning null, while
            // "Spaces_NoParameter" is the selected area scheme.
            if ((0 != outputLevel) && ("Spaces_NoParameter" == vwmSelectSpatial.Object.GetSelectedAreaScheme()))
            {
                isOutput = false;
            }
            if (isOutput)
            {
                string guid = "";
                BuiltInParameter buildInParameter = BuiltInParameter.INVALID;
                // With a GUID column present, the number column is ignored even when the GUID is
                // empty. A non-empty value that is not a valid GUID makes new Guid throw
                // FormatException.
                if (ParameterGuid < parameterData.Length)
                {
                    guid = parameterData[ParameterGuid];
                    if (!string.IsNullOrEmpty(guid))
                    {
                        parameter = element.get_Parameter(new Guid(guid));

                    }
                }
                else
                {
                    // Reached only for 3-field rows. Any integer is cast to the enum as is.
                    string build = parameterData[ParameterNumber];
                    int iBuild = 0;
                    if (int.TryParse(build, out iBuild))
                    {
                        buildInParameter = (BuiltInParameter)iBuild;
                        if (buildInParameter != BuiltInParameter.INVALID)
                        {
                            parameter = element.get_Parameter(buildInParameter);
                        }
                    }
                }
                // Examples: the row "Foo,k,xyz" has a non-numeric number column, so it is looked
                // up by the name "Foo". A 5-field row with an empty GUID column also falls back to
                // its name.
                if (string.IsNullOrEmpty(guid) && (buildInParameter == BuiltInParameter.INVALID))
                {
                    parameter = element.LookupParameter(parameterData[ParameterName]);
                }
            }
            return parameter;
        }
        /// <summary>
        /// Serializes a partial Root with the same encoder settings as the final file and stores it
        /// in a new temporary file. The path and subName are recorded in OutputFiles for MargeFile,
        /// whose switch decides which collections of this part are kept.
        /// </summary>
        static public bool FileOut(Root dataRoot, string subName, bool idDecriment = false)
        {
            var options = new JsonSerializerOptions
            {
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.Create(UnicodeRanges.All),
                WriteIndented = false
            };
            string json = JsonSerializer.Serialize(dataRoot, typeof(Root), options);

            // GetTempFileName creates a uniquely named empty file. It is registered before being
            // written, so Execute deletes it even if writing fails afterwards, as long as Execute
            // itself reaches its cleanup.
            string temp = System.IO.Path.GetTempFileName();
            OutputFiles.Add(new KeyValuePair<string, string>(temp, subName));
            System.IO.File.WriteAllText(temp, json);

            return true;
        }

        /// <summary>
        /// Disposes each item, drops the list's reference to it, and empties the list, so the list
        /// no longer holds the disposed objects.
        /// </summary>
        static public void ClearList<T>(List<T> list) where T : class, IDisposable
        {
            for(int i = 0; i < list.Count; i++)
            {
                list[i].Dispose();
                list[i] = null;
            }
            list.Clear();
        }

        /// <summary>
        /// Rebuilds one Root from the temporary files in OutputFiles order. Each file's tag selects
        /// which of its collections are appended; an unknown tag contributes nothing from the
        /// switch. Root-level values come from the last file alone.
        /// </summary>
        static public Root MargeFile()
        {
            Root root = new Root();

            for (int i = 0; i < Output.OutputFiles.Count; i++)
            {
                string json = System.IO.File.ReadAllText(Output.OutputFiles[i].Key);
                var options = new JsonSerializerOptions
                {
                    Encoder = System.Text.Encodings.Web.JavaScriptEncoder.Create(UnicodeRanges.All),
                    WriteIndented = false
                };
                var dataRoot = JsonSerializer.Deserialize<Root>(json, options);

                // Example: a file tagged "Wall" contributes only its Walls and WallTypes, even if
                // other collections in it are filled.
                switch (OutputFiles[i].Value)
                {
                    // Besides grids, "Grid" files also carry project information and levels.
                    case "Grid":
                        root.ProjectInformations.AddRange(dataRoot.ProjectInformations);
                        root.Levels.AddRange(dataRoot.Levels);
                        root.Grids.AddRange(dataRoot.Grids);
                        break;
                    case "Room":
                        root.Rooms.AddRange(dataRoot.Rooms);
                        break;
                    case "Area":
                        root.Areas.AddRange(dataRoot.Areas);
                        root.AreaSchemes.AddRange(dataRoot.AreaSchemes);
                        break;
                    case "Space":
                        root.Spaces.AddRange(dataRoot.Spaces);
                        break;
                    case "Zone":
                        root.Zones.AddRange(dataRoot.Zones);
                        break;
                    case "Wall":
                        root.Walls.AddRange(dataRoot.Walls);
                        root.WallTypes.AddRange(dataRoot.WallTypes);
                        break;
                    case "Floor":
                        root.Floors.AddRange(dataRoot.Floors);
                        root.FloorTypes.AddRange(dataRoot.FloorTypes);
                        break;
                    case "Ceiling":
                        root.Ceilings.AddRange(dataRoot.Ceilings);
                        root.CeilingTypes.AddRange(dataRoot.CeilingTypes);
                        break;
                    case "Roof":
                        root.Roofs.AddRange(dataRoot.Roofs);
                        root.RoofTypes.AddRange(dataRoot.RoofTypes);
                        break;
                    case "Opening":
                        root.Openings.AddRange(dataRoot.Openings);
                        break;
                    case "Column":
                        root.Columns.AddRange(dataRoot.Columns);
                        root.ColumnTypes.AddRange(dataRoot.ColumnTypes);
                        break;
                    case "Girder":
                        root.Girders.AddRange(dataRoot.Girders);
                        root.GirderTypes.AddRange(dataRoot.GirderTypes);
                        break;
                    case "Door":
                        root.Doors.AddRange(dataRoot.Doors);
                        root.DoorTypes.AddRange(dataRoot.DoorTypes);
                        break;
                    case "Window":
                        root.Windows.AddRange(dataRoot.Windows);
                        root.WindowTypes.AddRange(dataRoot.WindowTypes);
                        break;
                    case "Panel":
                        root.Panels.AddRange(dataRoot.Panels);
                        root.PanelTypes.AddRange(dataRoot.PanelTypes);
                        break;
                    case "Equipment":
                        root.Equipments.AddRange(dataRoot.Equipments);
                        root.EquipmentTypes.AddRange(dataRoot.EquipmentTypes);
                        break;
                    case "Lighting":
                        root.Lightings.AddRange(dataRoot.Lightings);
                        root.LightingTypes.AddRange(dataRoot.LightingTypes);
                        break;
                    case "Electric":
                        root.Electrics.AddRange(dataRoot.Electrics);
                        root.ElectricTypes.AddRange(dataRoot.ElectricTypes);
                        break;
                    case "Plumbing":
                        root.Plumbings.AddRange(dataRoot.Plumbings);
                        root.PlumbingTypes.AddRange(dataRoot.PlumbingTypes);
                        break;
                    case "Document":
                        root.DocumentInformations.AddRange(dataRoot.DocumentInformations);
                        root.Materials.AddRange(dataRoot.Materials);
                        root.PropertySets.AddRange(dataRoot.PropertySets);
                        break;
                }
                // The last file's ParameterListVersion, ProjectInformations, ExportedModelType
                // and, with Sbs authority, BuildingArea are taken over. Execute then replaces the
                // version with RootProcess's value.
                if (i == Output.OutputFiles.Count - 1)
                {
                    root.ParameterListVersion = dataRoot.ParameterListVersion;
                    root.ProjectInformations.AddRange(dataRoot.ProjectInformations);
                    root.ExportedModelType = dataRoot.ExportedModelType;
                    if (ElreTor.CustomAuthority.Authority_Sbs) 
                    {
                        root.BuildingArea = dataRoot.BuildingArea;
                    }
                }
            }
            return root;
        }

    }
}
