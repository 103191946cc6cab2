/*
 * Collects, per Revit document, the elements an export will need and the data to place them in the
 * host's coordinates. The constructor registers the instance as the static Output.Object and calls
 * GetLinkDocument. That call maps the host document to a null transform and each loaded link to
 * its total transform in TransformDatas, then gathers design options per document. GetElementsMain
 * later walks TransformDatas and, through GetElements, fills DocumentDatas with one element
 * collection per class that the parsed parameter list names, so the list must already be loaded
 * into Output.Object. Count ends as the total number of collected elements.
 */
using Autodesk.Revit.DB;
using Belnedex;
using SyraNex;
using SyraNex.RevitAnalysis;
using SyraNex.WebFileUpdater;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Windows;
using static SyraNex.BLoopHelper;

namespace SyraNex
{
    public partial class Output : IDisposable
    {
        /// <summary>
        /// Column positions inside one parsed parameter-list row, a string array split on
        /// ParameterListDelimiter: name, key, built-in parameter number, shared-parameter GUID and
        /// output level. A row holds three to five columns, so the last two indexes may be absent.
        /// </summary>
        private const int ParameterName = 0;
        private const int ParameterKey = 1;
        private const int ParameterNumber = 2;
        private const int ParameterGuid = 3;
        private const int ParameterOutputLevel = 4;
        private const char ParameterListDelimiter = ',';

        /// <summary>
        /// Current instance, set by the constructor and cleared by Dispose or by a failed link
        /// scan. The static ContainsClass and GetParameters read the parameter list through it, so
        /// they need a live instance.
        /// </summary>
        public static Output Object { get; private set; } = null;

        /// <summary>出力ファイル名</summary>
        public static string FileName { get; protected set; } = "";

        public Analysis Analysis { get; private set; }
        /// <summary>距離計算用Element取得用辞書</summary>
        /// <remarks>
        /// <para>Key   : document</para>
        /// <para>Value :
        /// <para>         Key : ElementのType名　or Parameter</para>
        /// <para>         Value: ElementのCategory名</para>
        /// <para>       Valueが複数の場合も或る</para>
        /// <para>       Typeが存在しない場合はTypeの変わりにInstanceで検索</para>
        /// </para>
        /// </remarks>
        private Dictionary<Document, Dictionary<Type, ICollection<Element>>> DocumentDatas { get; set; } = new Dictionary<Document, Dictionary<Type, ICollection<Element>>>();
        /// <summary>
        /// Every document taking part in the export: the host is stored with a null transform, each
        /// loaded link with the transform of its link instance. The key order drives the
        /// per-document loops of the geometry and export methods, and Documents is derived from
        /// these keys.
        /// </summary>
        private Dictionary<Document, Transform> TransformDatas { get; set; } = new Dictionary<Document, Transform>();
        /// <summary>
        /// Per document, design options grouped by option set name, then by option UniqueId, with
        /// whether that option is primary. GetLinkDocument fills it only when no duplicate link
        /// instances were found.
        /// </summary>
        private Dictionary<Document, Dictionary<string, Dictionary<string, bool>>> DocumentDesignOptions { get; set; } = new Dictionary<Document, Dictionary<string, Dictionary<string, bool>>>();
        public PositionAnalysis PositionAnalysis { get; private set; }
        /// <summary>
        /// Builds a fresh list on each access, so changing it does not alter TransformDatas.
        /// </summary>
        public List<Document> Documents { get { return TransformDatas.Keys.ToList(); } }
        public IntPtr MainWindow { get; private set; } = IntPtr.Zero;
        /// <summary>出力ファイル名 & ファイル名の整形用配列辞書</summary>
        /// <remarks>
        /// <para> Key   : OutputFileName</para>
        /// <para> Value : dataRootのファイル名の途中までの文字列</para>
        /// <para>          （基本的には_以降で良いが数値のフロアを入れ替える場合はその後ろを追加して入れ替える）</para>
        /// </remarks>
        public static List<KeyValuePair<string, string>> OutputFiles { get; set; } = null;
        public vwmOutput VwmOutput { get; set; }
        /// <summary>
        /// Parsed parameter list: the key is a class name taken from a '*' header line without the
        /// '*', and the value is the rows that follow that header, each row split into columns.
        /// </summary>
        private Dictionary<string, List<string[]>> _ParameterList = new Dictionary<string, List<string[]>>();
        /// <summary>
        /// 取得するElementの数
        /// 取得しているプロジェクトの数 + プロジェクト内の取得するタイプの数
        /// </summary>
        public int Count { get; protected set; }
        /// <summary>
        /// Second line of a parameter list whose first line starts with a date; it stays empty when
        /// the list has no such header. Execute passes it to RootProcess.
        /// </summary>
        private string ParameterListVersion { get; set; } = "";

        /// <summary>
        /// Publishes this instance before scanning links and withdraws it again when
        /// GetLinkDocument reports duplicate link instances. Missing links only produce a warning
        /// and leave Output.Object set.
        /// </summary>
        public Output(Document document, IntPtr windowHandle) : base()
        {
            Output.Object = this;
            this.MainWindow = windowHandle;
            if (!GetLinkDocument(document))
            {
                Output.Object = null;
            }
        }

        /// <summary>
        /// Drops the analysis, the static instance and the shared ParameterProcess.Units, so static
        /// helpers that read Output.Object must not be used after disposal.
        /// </summary>
        public void Dispose()
        {
            Analysis = null;
            Output.Object = null;
            ParameterProcess.Units = null;
        }

        /// <summary>
        /// 全部取ってくる
        /// Document,Document毎のデータ取得
        /// </summary>
        public void GetElementsMain()
        {

            // Relies on GetLinkDocument having filled TransformDatas. Each document gets exactly
            // one DocumentDatas entry here, so a second call on the same instance throws from
            // Dictionary.Add.
            foreach (Document document in TransformDatas.Keys)
            {
                GetElements(document);
            }
            // Count is the sum over all documents and classes. For example, 10 walls and 5 doors
            // in the host plus 3 walls in one link give 18. Classes stored with an empty list add
            // nothing.
            int count = 0;
            foreach (Dictionary<Type, ICollection<Element>> dicC in DocumentDatas.Values)
            {
                foreach (ICollection<Element> cElements in dicC.Values)
                {
                    count += cElements.Count;
                }
            }
            Count = count;
        }

        /// <summary>
        /// モデルドキュメントにロードされているリンクドキュメントを取り出す。
        /// </summary>
        public bool GetLinkDocument(Document document)
        {
            bool ret = true;
            // The host goes in first with a null transform so that later loops can tell it apart
            // from links. Calling this twice with the same document throws from Dictionary.Add.
            TransformDatas.Add(document, null);
            string notFoundLinkDocument = "";
            List<string> duplications = new List<string>();
            // Names of link instances whose document is not loaded come back as the return value.
            // Names of instances that share an already registered document are added to
            // duplications.
            foreach (string notFound in GetLinkDocumentSub(document, duplications))
            {
                notFoundLinkDocument = notFoundLinkDocument + notFound + "\n\n";
            }
            // Unloaded links are only reported and never make this method return false. They are
            // absent from TransformDatas, so they are not exported.
            if ("" != notFoundLinkDocument)
            {
                MessageBox.Show(MainWindow, "リンクドキュメントがロードされていません。\n\n" + notFoundLinkDocument + "このドキュメントは出力されません。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            // Duplicated link instances make the whole setup fail: the method returns false
            // without gathering design options, and the constructor then clears Output.Object.
            if (0 < duplications.Count)
            {
                string duplication = "";
                foreach (string nameLinkInstance in duplications)
                {
                    duplication = duplication + nameLinkInstance + "\n\n";
                }
                MessageBox.Show(MainWindow, "モデル内に同じリンクドキュメントのインスタンスが複数個配置されています。\n\n" + duplication + "インスタンスが一つになる様に、その他のインスタンスを削除してください。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                ret = false;
            }
            else
            {
                // Runs over the host and every loaded link, because TransformDatas already holds
                // all of them at this point.
                foreach (Document doc in TransformDatas.Keys)
                {
                    DocumentDesignOptions.Add(doc, GetDasignOptions(doc));
                }
            }
            return ret;
        }

        /// <summary>引数で受けたドキュメント群からリンクドキュメントを取り出しリンクドキュメント毎の変換用データを取得する</summary>
        private List<string> GetLinkDocumentSub(Document document, List<string> duplications)
        {
            List<string> ret = new List<string>();

            FilteredElementCollector fec = new FilteredElementCollector(document);
            // Only link instances placed directly in the given document are examined. Instances
            // rather than link types are read, so two placements of one file both reach the
            // duplicate check.
            foreach (RevitLinkInstance revitLinkInstance in fec.OfCategory(BuiltInCategory.OST_RvtLinks).WhereElementIsNotElementType().ToElements())
            {
                Document linkDocument = revitLinkInstance.GetLinkDocument();
                // GetLinkDocument yields null when the link is not loaded; the instance name is
                // reported instead.
                if (null == linkDocument)
                {
                    ret.Add(revitLinkInstance.Name);
                    continue;
                }
                // A second instance of an already registered document is recorded once by name,
                // and the transform of the first instance seen stays in TransformDatas.
                if (TransformDatas.ContainsKey(linkDocument))
                {
                    if (!duplications.Contains(revitLinkInstance.Name))
                    {
                        duplications.Add(revitLinkInstance.Name);
                    }
                }
                else
                {
                    TransformDatas.Add(linkDocument, revitLinkInstance.GetTotalTransform());
                }
            }
            return ret;
        }

        /// <summary>
        /// Example: an option set named S with options A (primary) and B yields {S: {uidA: true,
        /// uidB: false}}. Options whose set cannot be resolved fall under the empty-string key.
        /// </summary>
        public Dictionary<string, Dictionary<string, bool>> GetDasignOptions(Document document)
        {
            Dictionary<string, Dictionary<string, bool>> designOptions = new Dictionary<string, Dictionary<string, bool>>();

            FilteredElementCollector fec = new FilteredElementCollector(document);

            foreach (DesignOption designOption in fec.OfClass(typeof(DesignOption)).ToElements())
            {
                // デザインオプションセットのIDを取る
                string key = "";
                // OPTION_SET_ID holds the id of the option set element, and that element's Name
                // becomes the grouping key.
                Parameter param = designOption.get_Parameter(BuiltInParameter.OPTION_SET_ID);
                if (null != param)
                {
                    Element biPI = document.GetElement(param.AsElementId());
                    if (null != biPI)
                    {
                        key = biPI.Name;
                    }
                }

                // UniqueId is unique within a document, so the inner Add does not collide for
                // options of one document.
                if (!designOptions.ContainsKey(key)) designOptions.Add(key, new Dictionary<string, bool>());
                // 辞書に登録、プライマリかどうかを保持する
                designOptions[key].Add(designOption.UniqueId, designOption.IsPrimary);
            }
            return designOptions;
        }

        /// <summary>Revitのドキュメント群から取得するElementを決定する</summary>
        public bool GetElements(Document document)
        {
            // Registered before filling so the entry exists even if no class is requested. Each
            // block below runs only when ContainsClass finds the simple name of its key type among
            // the class headers, and stores its collection under that key type. For example, a
            // '*Wall' header enables the Wall block.
            Dictionary<Type, ICollection<Element>> elements = new Dictionary<Type, ICollection<Element>>();
            DocumentDatas.Add(document, elements);
            // プロジェクト情報
            if (ContainsClass(typeof(ProjectInformation).Name))
            {
                FilteredElementCollector fecPI = new FilteredElementCollector(document);
                // The dictionary key is ProjectInformation, while the collector queries Revit's
                // ProjectInfo class.
                ICollection<Element> biPi = fecPI.OfClass(typeof(ProjectInfo)).ToElements();
                elements.Add(typeof(ProjectInformation), biPi);
            }

            // レベル
            if (ContainsClass(typeof(Level).Name))
            {
                FilteredElementCollector fecLevel = new FilteredElementCollector(document);
                // Revit classes are written with their full namespace here and below, while the
                // key and the check use the unqualified type name.
                ICollection<Element> level = fecLevel.OfClass(typeof(Autodesk.Revit.DB.Level)).ToElements();
                elements.Add(typeof(Level), level);
            }

            // 通り芯
            if (ContainsClass(typeof(Grid).Name))
            {
                FilteredElementCollector fecGrid = new FilteredElementCollector(document);
                ICollection<Element> grid = fecGrid.OfClass(typeof(Autodesk.Revit.DB.Grid)).ToElements();
                elements.Add(typeof(Grid), grid);
            }

            // ルーム
            if (ContainsClass(typeof(Room).Name))
            {
                FilteredElementCollector fecRoom = new FilteredElementCollector(document);
                // Rooms, areas and spaces are gathered by built-in category rather than by class.
                ICollection<Element> room = fecRoom.OfCategory(BuiltInCategory.OST_Rooms).ToElements();
                elements.Add(typeof(Room), room);
            }

            // エリア
            if (ContainsClass(typeof(Area).Name))
            {
                FilteredElementCollector fecArea = new FilteredElementCollector(document);
                ICollection<Element> area = fecArea.OfCategory(BuiltInCategory.OST_Areas).ToElements();
                elements.Add(typeof(Area), area);
            }

            // スペース
            if (ContainsClass(typeof(Space).Name))
            {
                FilteredElementCollector fecSpace = new FilteredElementCollector(document);
                ICollection<Element> space = fecSpace.OfCategory(BuiltInCategory.OST_MEPSpaces).ToElements();
                elements.Add(typeof(Space), space);
            }

            // ゾーン
            if (ContainsClass(typeof(Zone).Name))
            {
                FilteredElementCollector fecZone = new FilteredElementCollector(document);
                ICollection<Element> zone = fecZone.OfClass(typeof(Autodesk.Revit.DB.Mechanical.Zone)).ToElements();
                elements.Add(typeof(Zone), zone);
            }

            // 壁
            if (ContainsClass(typeof(Wall).Name))
            {
                FilteredElementCollector fecWall = new FilteredElementCollector(document);
                ICollection<Element> wall = fecWall.OfClass(typeof(Autodesk.Revit.DB.Wall)).ToElements();
                elements.Add(typeof(Wall), wall);
            }
            // 床
            if (ContainsClass(typeof(Floor).Name))
            {
                FilteredElementCollector fecFloor = new FilteredElementCollector(document);
                ICollection<Element> floor = fecFloor.OfClass(typeof(Autodesk.Revit.DB.Floor)).ToElements();
                elements.Add(typeof(Floor), floor);
            }
            // 天井
            if (ContainsClass(typeof(Ceiling).Name))
            {
                FilteredElementCollector fecCeiling = new FilteredElementCollector(document);
                ICollection<Element> ceiling = fecCeiling.OfClass(typeof(Autodesk.Revit.DB.Ceiling)).ToElements();
                elements.Add(typeof(Ceiling), ceiling);
            }
            // 屋根
            if (ContainsClass(typeof(Roof).Name))
            {
                FilteredElementCollector fecRoof = new FilteredElementCollector(document);
                // RoofBase covers every roof class derived from it, and the result is stored under
                // the Roof key.
                ICollection<Element> roof = fecRoof.OfClass(typeof(RoofBase)).ToElements();
                elements.Add(typeof(Roof), roof);
            }
            // 開口
            if (ContainsClass(typeof(Opening).Name))
            {
                FilteredElementCollector fecOpening = new FilteredElementCollector(document);
                ICollection<Element> opening = fecOpening.OfClass(typeof(Autodesk.Revit.DB.Opening)).ToElements();
                elements.Add(typeof(Opening), opening);
            }
            // 柱
            if (ContainsClass(typeof(Column).Name))
            {
                // Structural and architectural columns are two categories. Both are read and
                // merged into one collection under the Column key.
                FilteredElementCollector fecColumn_S = new FilteredElementCollector(document);
                IList<Element> columns_S = fecColumn_S.OfCategory(BuiltInCategory.OST_StructuralColumns).OfClass(typeof(FamilyInstance)).ToElements();
                FilteredElementCollector fecColumn_A = new FilteredElementCollector(document);
                ICollection<Element> columns_A = fecColumn_A.OfCategory(BuiltInCategory.OST_Columns).OfClass(typeof(FamilyInstance)).ToElements();
                // ToElements returns a modifiable list, so structural columns can be appended to
                // the architectural result.
                foreach (Element cl in columns_S)
                {
                    columns_A.Add(cl);
                }
                elements.Add(typeof(Column), columns_A);
            }
            // 梁
            if (ContainsClass(typeof(Girder).Name))
            {
                FilteredElementCollector fecGirder = new FilteredElementCollector(document);
                // The Girder key collects the structural framing category. Here and in the
                // following categories only family instances are kept, which excludes their types.
                ICollection<Element> girder = fecGirder.OfCategory(BuiltInCategory.OST_StructuralFraming).OfClass(typeof(FamilyInstance)).ToElements();
                elements.Add(typeof(Girder), girder);
            }
            // ドア
            if (ContainsClass(typeof(Door).Name))
            {
                FilteredElementCollector fecDoor = new FilteredElementCollector(document);
                ICollection<Element> door = fecDoor.OfCategory(BuiltInCategory.OST_Doors).OfClass(typeof(FamilyInstance)).ToElements();
                elements.Add(typeof(Door), door);
            }
            // 窓
            if (ContainsClass(typeof(OpeningWindow).Name))
            {
                FilteredElementCollector fecWindow = new FilteredElementCollector(document);
                ICollection<Element> window = fecWindow.OfCategory(BuiltInCategory.OST_Windows).OfClass(typeof(FamilyInstance)).ToElements();
                elements.Add(typeof(OpeningWindow), window);
            }
            // カーテンパネル
            if (ContainsClass(typeof(Panel).Name))
            {
                FilteredElementCollector fecPanel = new FilteredElementCollector(document);
                ICollection<Element> panel = fecPanel.OfCategory(BuiltInCategory.OST_CurtainWallPanels).OfClass(typeof(FamilyInstance)).ToElements();
                elements.Add(typeof(Panel), panel);
            }

            // 機器
            if (ContainsClass(typeof(Equipment).Name))
            {
                // The equipment, lighting, electrical and plumbing blocks each need the
                // equipment-export authority. Without it the key is still added with an empty
                // list, so later code finds the class present but with no elements, and Count
                // gains nothing.
                if (ElreTor.CustumAuthority.Authority.Contains("equipment-export"))
                {
                    FilteredElementCollector fecMech = new FilteredElementCollector(document);
                    ICollection<Element> mech = fecMech.OfCategory(BuiltInCategory.OST_MechanicalEquipment).OfClass(typeof(FamilyInstance)).ToElements();
                    elements.Add(typeof(Equipment), mech);
                }
                else
                {
                    elements.Add(typeof(Equipment), new List<Element>());
                }
            }
            // 照明
            if (ContainsClass(typeof(Lighting).Name))
            {
                if (ElreTor.CustumAuthority.Authority.Contains("equipment-export"))
                {
                    FilteredElementCollector fecLight = new FilteredElementCollector(document);
                    ICollection<Element> light = fecLight.OfCategory(BuiltInCategory.OST_LightingFixtures).OfClass(typeof(FamilyInstance)).ToElements();
                    elements.Add(typeof(Lighting), light);
                }
                else
                {
                    elements.Add(typeof(Lighting), new List<Element>());
                }
            }
            // 電気設備
            if (ContainsClass(typeof(Electric).Name))
            {
                if (ElreTor.CustumAuthority.Authority.Contains("equipment-export"))
                {
                    FilteredElementCollector fecElectrical = new FilteredElementCollector(document);
                    ICollection<Element> electrical = fecElectrical.OfCategory(BuiltInCategory.OST_ElectricalFixtures).OfClass(typeof(FamilyInstance)).ToElements();
                    elements.Add(typeof(Electric), electrical);
                }
                else
                {
                    elements.Add(typeof(Electric), new List<Element>());
                }
            }
            // 給排水設備
            if (ContainsClass(typeof(Plumbing).Name))
            {
                if (ElreTor.CustumAuthority.Authority.Contains("equipment-export"))
                {
                    FilteredElementCollector fecPlumb = new FilteredElementCollector(document);
                    ICollection<Element> plumb = fecPlumb.OfCategory(BuiltInCategory.OST_PlumbingFixtures).OfClass(typeof(FamilyInstance)).ToElements();
                    elements.Add(typeof(Plumbing), plumb);
                }
                else
                {
                    elements.Add(typeof(Plumbing), new List<Element>());
                }
            }
            // Always returns true; GetElementsMain ignores the result.
            return true;
        }
    }
}
