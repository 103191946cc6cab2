using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// ルート情報
    /// </summary>
    public class Root
    {
        /// <summary>
        /// 単位設定
        /// </summary>
        public List<Unit> Units { get; set; }

        /// <summary>
        /// 室境界の位置
        /// </summary>
        public int RoomBoundaryLocation { get; set; }

        /// <summary>
        /// 単一建物の総延床面積
        /// </summary>
        public double BuildingArea { get; set; }

        /// <summary>
        /// 接合部材の出力有無
        /// </summary>
        public bool CopyFittings { get; set; }

        /// <summary>
        /// 文書情報
        /// </summary>
        public List<DocumentInformation> DocumentInformations { get; set; } = new List<DocumentInformation>();

        /// <summary>
        /// プロジェクト情報
        /// </summary>
        public List<ProjectInformation> ProjectInformations { get; set; } = new List<ProjectInformation>();

        /// <summary>
        /// 階情報
        /// </summary>
        public List<Level> Levels { get; set; } = new List<Level>();

        /// <summary>
        /// 通り芯情報
        /// </summary>
        public List<Grid> Grids { get; set; } = new List<Grid>();

        /// <summary>
        /// 室・ゾーン情報
        /// </summary>
        public List<Room> Rooms { get; set; } = new List<Room>();

        /// <summary>
        /// 平面図領域情報
        /// </summary>
        public List<Area> Areas { get; set; } = new List<Area>();

        /// <summary>
        /// スペース情報
        /// </summary>
        public List<Space> Spaces { get; set; } = new List<Space>();

        /// <summary>
        /// ゾーン情報
        /// </summary>
        public List<Zone> Zones { get; set; } = new List<Zone>();

        /// <summary>
        /// 部位[外壁]
        /// </summary>
        public List<Wall> Walls { get; set; } = new List<Wall>();

        /// <summary>
        /// 部位[床]
        /// </summary>
        public List<Floor> Floors { get; set; } = new List<Floor>();

        /// <summary>
        /// 部位[天井]
        /// </summary>
        public List<Ceiling> Ceilings { get; set; } = new List<Ceiling>();

        /// <summary>
        /// 部位[屋根]
        /// </summary>
        public List<Roof> Roofs { get; set; } = new List<Roof>();

        /// <summary>
        /// 建物の開口部
        /// </summary>
        public List<Opening> Openings { get; set; } = new List<Opening>();

        /// <summary>
        /// 構造[柱]
        /// </summary>
        public List<Column> Columns { get; set; } = new List<Column>();

        /// <summary>
        /// 構造[ガーダー・(ビーム)]
        /// </summary>
        public List<Girder> Girders { get; set; } = new List<Girder>();

        /// <summary>
        /// 建具[ドア]
        /// </summary>
        public List<Door> Doors { get; set; } = new List<Door>();

        /// <summary>
        /// 建具[窓]
        /// </summary>
        public List<OpeningWindow> Windows { get; set; } = new List<OpeningWindow>();

        /// <summary>
        /// 建具[パネル]
        /// </summary>
        public List<Panel> Panels { get; set; } = new List<Panel>();

        /// <summary>
        /// その他[設備]
        /// </summary>
        public List<Equipment> Equipments { get; set; } = new List<Equipment>();

        /// <summary>
        /// 設備[照明器具]
        /// </summary>
        public List<Lighting> Lightings { get; set; } = new List<Lighting>();

        /// <summary>
        /// 設備[電力分電盤]
        /// </summary>
        public List<Electric> Electrics { get; set; } = new List<Electric>();

        /// <summary>
        /// 設備[衛生機器]
        /// </summary>
        public List<Plumbing> Plumbings { get; set; } = new List<Plumbing>();

        /// <summary>
        /// 壁タイプ
        /// </summary>
        public List<WallType> WallTypes { get; set; } = new List<WallType>();

        /// <summary>
        /// 床タイプ
        /// </summary>
        public List<FloorType> FloorTypes { get; set; } = new List<FloorType>();

        /// <summary>
        /// 天井タイプ
        /// </summary>
        public List<CeilingType> CeilingTypes { get; set; } = new List<CeilingType>();

        /// <summary>
        /// 屋根タイプ
        /// </summary>
        public List<RoofType> RoofTypes { get; set; } = new List<RoofType>();

        /// <summary>
        /// 構造[柱タイプ]
        /// </summary>
        public List<ColumnType> ColumnTypes { get; set; } = new List<ColumnType>();

        /// <summary>
        /// 構造[ガーダー・(ビーム)タイプ]
        /// </summary>
        public List<GirderType> GirderTypes { get; set; } = new List<GirderType>();

        /// <summary>
        /// 建具[ドアタイプ]
        /// </summary>
        public List<DoorType> DoorTypes { get; set; } = new List<DoorType>();

        /// <summary>
        /// 建具[窓タイプ]
        /// </summary>
        public List<WindowType> WindowTypes { get; set; } = new List<WindowType>();

        /// <summary>
        /// 建具[パネルタイプ]
        /// </summary>
        public List<PanelType> PanelTypes { get; set; } = new List<PanelType>();

        /// <summary>
        /// その他[設備タイプ]
        /// </summary>
        public List<EquipmentType> EquipmentTypes { get; set; } = new List<EquipmentType>();

        /// <summary>
        /// 設備[照明器具タイプ]
        /// </summary>
        public List<LightingType> LightingTypes { get; set; } = new List<LightingType>();

        /// <summary>
        /// 設備[電力分電盤タイプ]
        /// </summary>
        public List<ElectricType> ElectricTypes { get; set; } = new List<ElectricType>();

        /// <summary>
        /// 設備[衛生機器タイプ]
        /// </summary>
        public List<PlumbingType> PlumbingTypes { get; set; } = new List<PlumbingType>();

        /// <summary>
        /// 材料
        /// </summary>
        public List<Material> Materials { get; set; } = new List<Material>();

        /// <summary>
        /// 面積スキーム
        /// </summary>
        public List<AreaScheme> AreaSchemes { get; set; } = new List<AreaScheme>();

        /// <summary>
        /// プロパティセット
        /// </summary>
        public List<PropertySet> PropertySets { get; set; } = new List<PropertySet>();

		/// <summary>
		/// 元アプリケーション名
		/// </summary>
		public string OriginalApplicationName { get; set; } = "";

		/// <summary>
		/// 元アプリケーションバージョン
		/// </summary>
		public string OriginalApplicationVersion { get; set; } = "";

		/// <summary>
		/// アプリケーション名
		/// </summary>
		public string ApplicationName { get; set; } = "";

        /// <summary>
        /// アプリケーションバージョン
        /// </summary>
        public string ApplicationVersion { get; set; } = "";

        /// <summary>
        /// 入出力スキーマバージョン
        /// </summary>
        public string FormatVersion { get; set; } = "";

        /// <summary>
        /// パラメーターリストのバージョン
        /// </summary>
        public string ParameterListVersion { get; set; } = "";

        /// <summary>
        /// (日付)YYYY-MM-DD
        /// </summary>
        public string Date { get; set; } = "";

        /// <summary>
        /// モデルの範囲(すべて、選択したモデルのみ、簡易モデル)を切り替えるかの設定です
        /// </summary>
        public string ExportedModelType { get; set; } = "";

        /// <summary>
        /// 標準階設定
        /// </summary>
        public List<TypicalFloor> TypicalFloors { get; set; } = new List<TypicalFloor>();

        /// <summary>
        /// 標準階設定[換気]
        /// </summary>
        public List<TypicalFloor> VentilationTypicalFloors { get; set; } = new List<TypicalFloor>();

        /// <summary>
        /// 標準階設定[空調]
        /// </summary>
        public List<TypicalFloor> AirConditioningTypicalFloors { get; set; } = new List<TypicalFloor>();

        /// <summary>
        /// 標準階設定[照明]
        /// </summary>
        public List<TypicalFloor> LightingTypicalFloors { get; set; } = new List<TypicalFloor>();

        /// <summary>
        /// 標準階設定[給湯]
        /// </summary>
        public List<TypicalFloor> HotWaterSupplyTypicalFloors { get; set; } = new List<TypicalFloor>();

        /// <summary>
        /// Unlike the other members, this one is in lower case; serialized names that come from
        /// member names depend on it, so renaming it changes the output.
        /// </summary>
        public List<string> authorities { get; set; } = new List<string>();
    }

    /// <summary>
    /// 共通標準階
    /// </summary>
    public class TypicalFloor
    {
        /// <summary>
        /// GUID
        /// </summary>
        public string GUID { get; set; }

        /// <summary>
        /// 共通標準階情報
        /// </summary>
        public List<string> CommonFloors { get; set; } = new List<string>();
    }
}
