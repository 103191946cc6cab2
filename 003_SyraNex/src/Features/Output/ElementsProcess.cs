/*
 * Turns Revit elements into SyraNex output objects. Each *Process class derives from an output
 * type, and its constructor copies one Revit element, type, material or thermal record into the
 * inherited members. Each constructor that takes an element, type, material, area scheme or
 * property set first passes the new object to ElementBaseProcess.ElementBaseSet. It then copies
 * whatever that kind offers: location, total transform, room and space links, compound layers or
 * thermal data. LayerProcess and MaterialProcess also write to the shared RootProcess.Object,
 * adding each material and property set at most once by UniqueId, so RootProcess.Object and its
 * Document must be ready before any type is converted. Most Dispose overrides empty and null the
 * lists and sub-objects they fill, then call the base Dispose.
 */
using Autodesk.Revit.DB;

using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using System;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// 構造[ガーダー・(ビーム)]
    /// </summary>
    public class GirderProcess : Girder
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GirderProcess()
        {
        }

        /// <summary>
        /// Builds a girder from a family instance in a fixed order: base data, then location, then
        /// total transform, then every face of its solids, each wrapped in a FaceProcess and added
        /// to the inherited Geometry list.
        /// </summary>
        public GirderProcess(FamilyInstance girder)
        {
            // The third argument is true here, as for doors, windows, panels and the wall, floor,
            // ceiling and roof types. The equipment, fixture, material, area scheme and property
            // set classes pass false.
            ElementBaseProcess.ElementBaseSet(this, girder, true);

            // Location and Transform are only assigned when Revit supplies them, so either can
            // remain at its inherited default after construction.
            if (girder.Location is not null)
            {
                Location = new LocationProcess(girder.Location);
            }
            if (girder.GetTotalTransform() is not null)
            {
                Transform = new TransformProcess(girder.GetTotalTransform());
            }

            // Geometry is read at medium detail, with hidden objects left out and references
            // computed. The faces exported are the visible medium-detail ones, and each Face
            // obtained carries a Revit Reference.
            Options op = new Options();
            op.ComputeReferences = true;
            op.DetailLevel = ViewDetailLevel.Medium;
            op.IncludeNonVisibleObjects = false;

            // get_Geometry can return null. In that case no faces are added and Geometry keeps
            // whatever it already held.
            GeometryElement gElem = girder.get_Geometry(op);
            if (null != gElem)
            {
                // fNum counts across all solids, not per solid. For example, a girder made of two
                // solids with 6 faces each yields faces numbered 0 to 5 and then 6 to 11.
                int fNum = 0;
                foreach (GeometryObject gObj in ElementBaseProcess.WithInstanceGeometry(gElem))
                {
                    // Only solids contribute faces, including solids held inside an instance;
                    // curves and other geometry objects are skipped.
                    Solid gSld = gObj as Solid;
                    if (null != gSld)
                    {
                        foreach (Autodesk.Revit.DB.Face face in gSld.Faces)
                        {
                            Geometry.Add(new FaceProcess(face, fNum));
                            fNum++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Geometry is emptied through Output.ClearList before the reference is dropped, then
        /// Location is released; Transform is left for the base class.
        /// </summary>
        public override void Dispose()
        {
            Output.ClearList(Geometry);
            Geometry = null;
            Location.Dispose();
            Location = null;

            base.Dispose();
        }
    }





    /// <summary>
    /// 建具[ドア]
    /// </summary>
    public class DoorProcess : Door
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DoorProcess()
        {

        }

        /// <summary>
        /// 建具[ドア]の設定
        /// </summary>
        /// <param name="door">建具[ドア]の情報</param>
        public DoorProcess(FamilyInstance door)
        {
            // Base data is set first so that the room, location and transform steps below write on
            // top of an already initialised object.
            ElementBaseProcess.ElementBaseSet(this, door, true);

			// FromRoom and ToRoom are read in separate try blocks. An exception from one does not
			// stop the other or the rest of the constructor, and a failed read or a null room
			// leaves that property at its previous value.
			try
            {
				if (door.FromRoom is not null)
				{
					FromRoom = door.FromRoom.UniqueId;
				}
			}
            catch
            {
				
			}

			try
			{
				if (door.ToRoom is not null)
				{
					ToRoom = door.ToRoom.UniqueId;
				}
			}
			catch
			{
				
			}

			// The location built here is needed by the placement step below, which writes into its
			// Point.
			if (door.Location is not null)
            {
                Location = new LocationProcess(door.Location);
            }

            // GetPlacement runs after Location is created because its result replaces the Point
            // that LocationProcess produced. When it returns null, the point from the Revit
            // location stays.
            XYZ placement = ElementBaseProcess.GetPlacement(door);
            if (placement is not null)
            {
                Location.Point = PointProcess.XYZ(placement, false);
            }

            // GetTotalTransform is evaluated once for the null check and again for the conversion.
            // Transform is only set when Revit returns a transform.
            if (door.GetTotalTransform() is not null)
            {
                Transform = new TransformProcess(door.GetTotalTransform());
            }
        }

        /// <summary>
        /// Only Location is released here, and only when it was set, because the constructor may
        /// have skipped it.
        /// </summary>
        public override void Dispose()
        {
            if (Location is not null)
            {
                Location.Dispose();
                Location = null;
            }

            base.Dispose();
        }
    }





    /// <summary>
    /// 建具[窓]
    /// </summary>
    public class OpeningWindowProcess : OpeningWindow
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OpeningWindowProcess()
        {

        }

        /// <summary>
        /// 建具[窓]の設定
        /// </summary>
        /// <param name="window">建具[窓]の情報</param>
        public OpeningWindowProcess(FamilyInstance window)
        {
            // Follows the same sequence as DoorProcess: base data, guarded room links, location,
            // placement override, then transform.
            ElementBaseProcess.ElementBaseSet(this, window, true);

			// As with doors, each room lookup is isolated in its own try block. An exception
			// leaves FromRoom or ToRoom unchanged and construction continues.
			try
			{
				if (window.FromRoom is not null)
				{
					FromRoom = window.FromRoom.UniqueId;
				}
			}
			catch
			{
				
			}

			try
			{
				if (window.ToRoom is not null)
				{
					ToRoom = window.ToRoom.UniqueId;
				}
			}
			catch
			{
				
			}

			if (window.Location is not null)
            {
                Location = new LocationProcess(window.Location);
            }

            // The placement point is written into the Location created just above, replacing the
            // point derived from the Revit location whenever GetPlacement returns a value.
            XYZ placement = ElementBaseProcess.GetPlacement(window);
            if (placement is not null)
            {
                Location.Point = PointProcess.XYZ(placement, false);
            }

            if (window.GetTotalTransform() is not null)
            {
                Transform = new TransformProcess(window.GetTotalTransform());
            }
        }

        /// <summary>
        /// Releases Location only if the constructor created it, then hands over to the base
        /// Dispose.
        /// </summary>
        public override void Dispose()
        {
            if (Location is not null)
            {
                Location.Dispose();
                Location = null;
            }
            base.Dispose();
        }
    }





    /// <summary>
    /// 建具[パネル]
    /// </summary>
    public class PanelProcess : Panel
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PanelProcess()
        {

        }

        /// <summary>
        /// 建具[パネル]の設定
        /// </summary>
        /// <param name="panel">建具[パネル]の情報</param>
        public PanelProcess(FamilyInstance panel)
        {
            // Panels record a level reference and a location, but no room links and no placement
            // override.
            ElementBaseProcess.ElementBaseSet(this, panel, true);

            // A LevelId equal to InvalidElementId leaves Level untouched. Otherwise the level
            // element is fetched through RootProcess.Object.Document rather than the panel's own
            // document, and its UniqueId is stored.
            if (ElementId.InvalidElementId != panel.LevelId)
            {
                if (null != panel.LevelId)
                {
                    Level = RootProcess.Object.Document.GetElement(panel.LevelId).UniqueId;
                }
                else
                {
                    Level = null;
                }
            }

            // Location and Transform are each optional and set only when Revit provides them.
            if (panel.Location is not null)
            {
                Location = new LocationProcess(panel.Location);
            }

            if (panel.GetTotalTransform() is not null)
            {
                Transform = new TransformProcess(panel.GetTotalTransform());
            }
        }

        public override void Dispose()
        {
            if (Location is not null)
            {
                Location.Dispose();
                Location = null;
            }
            base.Dispose();
        }
    }





    /// <summary>
    /// その他[設備]
    /// </summary>
    public class EquipmentProcess : Equipment
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EquipmentProcess()
        {
        }

        /// <summary>
        /// その他[設備]の設定
        /// </summary>
        /// <param name="equipment">その他[設備]の情報</param>
        public EquipmentProcess(FamilyInstance equipment)
        {
            // Equipment and the lighting, electric and plumbing classes share one pattern: base
            // data with false, optional location and transform, then the hosting room and space as
            // UniqueIds.
            ElementBaseProcess.ElementBaseSet(this, equipment, false);

            if (equipment.Location is not null)
            {
                Location = new LocationProcess(equipment.Location);
            }

            if (equipment.GetTotalTransform() is not null)
            {
                Transform = new TransformProcess(equipment.GetTotalTransform());
            }

            // When the instance has no room, RoomGUID becomes an empty string rather than null, so
            // the property always holds a string after construction. SpaceGUID below follows the
            // same rule.
            if (equipment.Room is not null)
            {
                RoomGUID = equipment.Room.UniqueId;
            }
            else
            {
                RoomGUID = "";
            }

            if (equipment.Space is not null)
            {
                SpaceGUID = equipment.Space.UniqueId;
            }
            else
            {
                SpaceGUID = "";
            }
        }

        /// <summary>
        /// Location is released and dropped before the base Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            Location.Dispose();
            Location = null;

            base.Dispose();
        }
    }





    /// <summary>
    /// 設備[照明器具]
    /// </summary>
    public class LightingProcess : Lighting
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LightingProcess()
        {

        }

        /// <summary>
        /// 設備[照明器具]の設定
        /// </summary>
        /// <param name="equipment">設備[照明器具]の情報</param>
        public LightingProcess(FamilyInstance equipment)
        {
            // Same steps as EquipmentProcess: base data with false, optional location and
            // transform, then room and space UniqueIds defaulting to empty strings.
            ElementBaseProcess.ElementBaseSet(this, equipment, false);

            if (equipment.Location is not null)
            {
                Location = new LocationProcess(equipment.Location);
            }

            if (equipment.GetTotalTransform() is not null)
            {
                Transform = new TransformProcess(equipment.GetTotalTransform());
            }

            // Empty strings stand for no room or no space.
            if (equipment.Room is not null)
            {
                RoomGUID = equipment.Room.UniqueId;
            }
            else
            {
                RoomGUID = "";
            }

            if (equipment.Space is not null)
            {
                SpaceGUID = equipment.Space.UniqueId;
            }
            else
            {
                SpaceGUID = "";
            }
        }


        public override void Dispose()
        {
            Location.Dispose();
            Location = null;

            base.Dispose();
        }
    }





    /// <summary>
    /// 設備[電力分電盤]
    /// </summary>
    public class ElectricProcess : Electric
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ElectricProcess()
        {

        }

        /// <summary>
        /// 設備[電力分電盤]の設定
        /// </summary>
        /// <param name="equipment">設備[電力分電盤]の情報</param>
        public ElectricProcess(FamilyInstance equipment)
        {
            // Same conversion as EquipmentProcess for an electrical instance. The room and space
            // fields are always assigned, either a UniqueId or an empty string.
            ElementBaseProcess.ElementBaseSet(this, equipment, false);

            if (equipment.Location is not null)
            {
                Location = new LocationProcess(equipment.Location);
            }

            if (equipment.GetTotalTransform() is not null)
            {
                Transform = new TransformProcess(equipment.GetTotalTransform());
            }

            if (equipment.Room is not null)
            {
                RoomGUID = equipment.Room.UniqueId;
            }
            else
            {
                RoomGUID = "";
            }

            if (equipment.Space is not null)
            {
                SpaceGUID = equipment.Space.UniqueId;
            }
            else
            {
                SpaceGUID = "";
            }
        }
        public override void Dispose()
        {
            Location.Dispose();
            Location = null;

            base.Dispose();
        }
    }





    /// <summary>
    /// 設備[衛生機器]
    /// </summary>
    public class PlumbingProcess : Plumbing
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PlumbingProcess()
        {

        }

        /// <summary>
        /// 設備[衛生機器]の設定
        /// </summary>
        /// <param name="equipment">設備[衛生機器]の情報</param>
        public PlumbingProcess(FamilyInstance equipment)
        {
            // Same conversion as EquipmentProcess for a plumbing instance, including the
            // empty-string defaults for RoomGUID and SpaceGUID.
            ElementBaseProcess.ElementBaseSet(this, equipment, false);

            if (equipment.Location is not null)
            {
                Location = new LocationProcess(equipment.Location);
            }

            if (equipment.GetTotalTransform() is not null)
            {
                Transform = new TransformProcess(equipment.GetTotalTransform());
            }

            if (equipment.Room is not null)
            {
                RoomGUID = equipment.Room.UniqueId;
            }
            else
            {
                RoomGUID = "";
            }

            if (equipment.Space is not null)
            {
                SpaceGUID = equipment.Space.UniqueId;
            }
            else
            {
                SpaceGUID = "";
            }
        }
        public override void Dispose()
        {
            Location.Dispose();
            Location = null;

            base.Dispose();
        }
    }











    /// <summary>
    /// 壁タイプ
    /// </summary>
    public class WallTypeProcess : WallType
    {
        /// <summary>
        /// Sets nothing itself. The overload that takes a Revit wall type is the one that reads
        /// data.
        /// </summary>
        public WallTypeProcess()
        {

        }

        /// <summary>
        /// 壁タイプの設定
        /// </summary>
        /// <param name="wallType">壁要素</param>
        public WallTypeProcess(Autodesk.Revit.DB.WallType wallType)
        {
            // Fills base data, then the wall kind name, the compound layers in Revit order, and
            // the thermal properties when present.
            ElementBaseProcess.ElementBaseSet(this, wallType, true);

            // Kind stores the enum member name as text, for example "Basic" for a basic wall.
            // Enum.GetName returns null for a value that has no named member.
            Kind = Enum.GetName(typeof(Autodesk.Revit.DB.WallKind), wallType.Kind);

            // GetCompoundStructure can return null for types without a layered structure, and then
            // CompoundStructure keeps its inherited contents.
            Autodesk.Revit.DB.CompoundStructure compoundStructure = wallType.GetCompoundStructure();
            if (compoundStructure is not null)
            {
                // Each LayerProcess may register its material in RootProcess.Object.Materials as a
                // side effect, so converting types also fills the shared material list.
                foreach (Autodesk.Revit.DB.CompoundStructureLayer layer in compoundStructure.GetLayers())
                {
                    CompoundStructure.Add(new LayerProcess(layer));
                }
            }

            // ThermalProperties is left unset when Revit reports none for the type.
            if (wallType.ThermalProperties is not null)
            {
                ThermalProperties = new ThermalPropertiesProcess(wallType.ThermalProperties);
            }
        }

        /// <summary>
        /// Layers are emptied through Output.ClearList and the list dropped. ThermalProperties is
        /// only dereferenced, since it holds plain copied values.
        /// </summary>
        public override void Dispose()
        {
            Output.ClearList(CompoundStructure);
            CompoundStructure = null;
            ThermalProperties = null;
            base.Dispose();
        }
    }

    /// <summary>
    /// 壁[層]の設定
    /// </summary>
    public class LayerProcess : Layer
    {
        /// <summary>
        /// Sets nothing itself. The overload taking a CompoundStructureLayer reads the layer data.
        /// </summary>
        public LayerProcess()
        {

        }

        /// <summary>
        /// 壁[層]の設定
        /// </summary>
        /// <param name="layer">層[層]の情報</param>
        public LayerProcess(Autodesk.Revit.DB.CompoundStructureLayer layer)
        {
            // Width is not copied raw. It is formatted by PointProcess.FormatLength and parsed
            // back into a double, so it carries whatever rounding or conversion that formatting
            // applies.
            Id = layer.LayerId;
            Width = double.Parse(PointProcess.FormatLength(layer.Width));

            // The material is resolved through RootProcess.Object.Document, so that document must
            // already be set. A layer with no material yields null here and takes the empty-string
            // branch.
            Autodesk.Revit.DB.Element material = RootProcess.Object.Document.GetElement(layer.MaterialId);
            if (material is not null)
            {
                MaterialId = material.UniqueId;

                // Materials are shared across layers and types. If two wall types use the same
                // material, the first layer adds a MaterialProcess and the second finds the same
                // GUID and skips, leaving one entry per UniqueId.
                if (RootProcess.Object.Materials.Exists(x => x.GUID == MaterialId) is false)
                {
                    RootProcess.Object.Materials.Add(new MaterialProcess((Autodesk.Revit.DB.Material)material));
                }
            }
            else
            {
                // An empty MaterialId marks a layer without a material, so MaterialId is never
                // null after construction.
                MaterialId = "";
            }
        }

        /// <summary>
        /// Nothing is released: a layer only holds values and the material's UniqueId string, and
        /// the shared material entry belongs to RootProcess.Object.
        /// </summary>
        public override void Dispose()
        {
        }
    }





    /// <summary>
    /// 床タイプ
    /// </summary>
    public class FloorTypeProcess : FloorType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FloorTypeProcess()
        {

        }

        /// <summary>
        /// 床タイプの設定
        /// </summary>
        /// <param name="floorType">床要素</param>
        public FloorTypeProcess(Autodesk.Revit.DB.FloorType floorType)
        {
            // Same conversion as WallTypeProcess except that floors have no Kind. The layers are
            // added in the order GetLayers returns them.
            ElementBaseProcess.ElementBaseSet(this, floorType, true);

            Autodesk.Revit.DB.CompoundStructure compoundStructure = floorType.GetCompoundStructure();
            if (compoundStructure is not null)
            {
                foreach (Autodesk.Revit.DB.CompoundStructureLayer layer in compoundStructure.GetLayers())
                {
                    CompoundStructure.Add(new LayerProcess(layer));
                }
            }

            // ThermalProperties stays unset when the floor type has none.
            if (floorType.ThermalProperties is not null)
            {
                ThermalProperties = new ThermalPropertiesProcess(floorType.ThermalProperties);
            }
        }

        /// <summary>
        /// Empties and drops the layer list and thermal reference before the base Dispose, matching
        /// WallTypeProcess.
        /// </summary>
        public override void Dispose()
        {
            Output.ClearList(CompoundStructure);
            CompoundStructure = null;
            ThermalProperties = null;
            base.Dispose();
        }
    }





    /// <summary>
    /// 天井タイプ
    /// </summary>
    public class CeilingTypeProcess : CeilingType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CeilingTypeProcess()
        {

        }

        /// <summary>
        /// 天井タイプの設定
        /// </summary>
        /// <param name="ceilingType">天井要素</param>
        public CeilingTypeProcess(Autodesk.Revit.DB.CeilingType ceilingType)
        {
            // Same conversion as FloorTypeProcess for ceiling types. The layers register their
            // materials in RootProcess.Object.Materials.
            ElementBaseProcess.ElementBaseSet(this, ceilingType, true);

            Autodesk.Revit.DB.CompoundStructure compoundStructure = ceilingType.GetCompoundStructure();
            if (compoundStructure is not null)
            {
                foreach (Autodesk.Revit.DB.CompoundStructureLayer layer in compoundStructure.GetLayers())
                {
                    CompoundStructure.Add(new LayerProcess(layer));
                }
            }

            if (ceilingType.ThermalProperties is not null)
            {
                ThermalProperties = new ThermalPropertiesProcess(ceilingType.ThermalProperties);
            }
        }

        /// <summary>
        /// Empties and drops the layer list and thermal reference before the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            Output.ClearList(CompoundStructure);
            CompoundStructure = null;
            ThermalProperties = null;
            base.Dispose();
        }
    }





    /// <summary>
    /// 屋根タイプ
    /// </summary>
    public class RoofTypeProcess : RoofType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoofTypeProcess()
        {

        }

        /// <summary>
        /// 屋根タイプの設定
        /// </summary>
        /// <param name="roofType">屋根要素</param>
        public RoofTypeProcess(Autodesk.Revit.DB.RoofType roofType)
        {
            // Same conversion as FloorTypeProcess for roof types: base data, optional layers, then
            // optional thermal properties.
            ElementBaseProcess.ElementBaseSet(this, roofType, true);

            Autodesk.Revit.DB.CompoundStructure compoundStructure = roofType.GetCompoundStructure();
            if (compoundStructure is not null)
            {
                foreach (Autodesk.Revit.DB.CompoundStructureLayer layer in compoundStructure.GetLayers())
                {
                    CompoundStructure.Add(new LayerProcess(layer));
                }
            }

            if (roofType.ThermalProperties is not null)
            {
                ThermalProperties = new ThermalPropertiesProcess(roofType.ThermalProperties);
            }
        }

        /// <summary>
        /// Empties and drops the layer list and thermal reference before the base Dispose.
        /// </summary>
        public override void Dispose()
        {
            Output.ClearList(CompoundStructure);
            CompoundStructure = null;
            ThermalProperties = null;
            base.Dispose();
        }
    }





    /// <summary>
    /// 構造[柱タイプ]
    /// </summary>
    public class ColumnTypeProcess : ColumnType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ColumnTypeProcess()
        {

        }

        /// <summary>
        /// 構造[柱タイプ]の設定
        /// </summary>
        /// <param name="columnType">構造[柱タイプ]情報</param>
        public ColumnTypeProcess(FamilySymbol columnType)
        {
            // Family-based types carry FamilyThermalProperties instead of layers. When
            // GetThermalProperties returns null, the property keeps its inherited default.
            ElementBaseProcess.ElementBaseSet(this, columnType, true);

            Autodesk.Revit.DB.FamilyThermalProperties familyThermalProperties = columnType.GetThermalProperties();
            if (familyThermalProperties is not null)
            {
                FamilyThermalProperties = new FamilyThermalPropertiesProcess(familyThermalProperties);
            }
        }

        /// <summary>
        /// Only the thermal reference is dropped, since it is the one sub-object this class fills.
        /// </summary>
        public override void Dispose()
        {
            FamilyThermalProperties = null;
            base.Dispose();
        }
    }





    /// <summary>
    /// 構造[ガーダー・(ビーム)タイプ]
    /// </summary>
    public class GirderTypeProcess : GirderType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GirderTypeProcess()
        {

        }

        /// <summary>
        /// 構造[ガーダー・(ビーム)タイプ]の設定
        /// </summary>
        /// <param name="girderType">構造[ガーダー・(ビーム)タイプ]情報</param>
        public GirderTypeProcess(FamilySymbol girderType)
        {
            // Same conversion as ColumnTypeProcess, applied to a girder family symbol.
            ElementBaseProcess.ElementBaseSet(this, girderType, true);

            Autodesk.Revit.DB.FamilyThermalProperties familyThermalProperties = girderType.GetThermalProperties();
            if (familyThermalProperties is not null)
            {
                FamilyThermalProperties = new FamilyThermalPropertiesProcess(familyThermalProperties);
            }
        }

        public override void Dispose()
        {
            FamilyThermalProperties = null;
            base.Dispose();
        }
    }





    /// <summary>
    /// 建具[ドアタイプ]
    /// </summary>
    public class DoorTypeProcess : DoorType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DoorTypeProcess()
        {

        }

        /// <summary>
        /// 建具[ドアタイプ]の設定
        /// </summary>
        /// <param name="doorType">建具[ドアタイプ]情報</param>
        public DoorTypeProcess(FamilySymbol doorType)
        {
            // Same conversion as ColumnTypeProcess, applied to a door family symbol. The thermal
            // data is copied only when the symbol returns some.
            ElementBaseProcess.ElementBaseSet(this, doorType, true);

            Autodesk.Revit.DB.FamilyThermalProperties familyThermalProperties = doorType.GetThermalProperties();
            if (familyThermalProperties is not null)
            {
                FamilyThermalProperties = new FamilyThermalPropertiesProcess(familyThermalProperties);
            }
        }

        public override void Dispose()
        {
            FamilyThermalProperties = null;
            base.Dispose();
        }
    }





    /// <summary>
    /// 建具[窓タイプ]
    /// </summary>
    public class WindowTypeProcess : WindowType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WindowTypeProcess()
        {

        }

        /// <summary>
        /// 建具[窓タイプ]の設定
        /// </summary>
        /// <param name="windowType">建具[窓タイプ]情報</param>
        public WindowTypeProcess(FamilySymbol windowType)
        {
            // Same conversion as ColumnTypeProcess, applied to a window family symbol.
            ElementBaseProcess.ElementBaseSet(this, windowType, true);

            Autodesk.Revit.DB.FamilyThermalProperties familyThermalProperties = windowType.GetThermalProperties();
            if (familyThermalProperties is not null)
            {
                FamilyThermalProperties = new FamilyThermalPropertiesProcess(familyThermalProperties);
            }
        }

        public override void Dispose()
        {
            FamilyThermalProperties = null;
            base.Dispose();
        }
    }





    /// <summary>
    /// 建具[パネルタイプ]
    /// </summary>
    public class PanelTypeProcess : PanelType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PanelTypeProcess()
        {

        }

        /// <summary>
        /// 建具[パネルタイプ]の設定
        /// </summary>
        /// <param name="panelType">建具[パネルタイプ]情報</param>
        public PanelTypeProcess(FamilySymbol panelType)
        {
            // Same conversion as ColumnTypeProcess, applied to a panel family symbol.
            ElementBaseProcess.ElementBaseSet(this, panelType, true);

            Autodesk.Revit.DB.FamilyThermalProperties familyThermalProperties = panelType.GetThermalProperties();
            if (familyThermalProperties is not null)
            {
                FamilyThermalProperties = new FamilyThermalPropertiesProcess(familyThermalProperties);
            }
        }

        public override void Dispose()
        {
            FamilyThermalProperties = null;
            base.Dispose();
        }
    }





    /// <summary>
    /// その他[設備タイプ]
    /// </summary>
    public class EquipmentTypeProcess : EquipmentType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EquipmentTypeProcess()
        {

        }

        /// <summary>
        /// その他[設備タイプ]の設定
        /// </summary>
        /// <param name="equipmentType">その他[設備タイプ]情報</param>
        public EquipmentTypeProcess(FamilySymbol equipmentType)
        {
            // Equipment types record only base data, passing false like the equipment instances.
            // They read no thermal or layer information.
            ElementBaseProcess.ElementBaseSet(this, equipmentType, false);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }





    /// <summary>
    /// 設備[照明器具タイプ]
    /// </summary>
    public class LightingTypeProcess : LightingType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LightingTypeProcess()
        {

        }

        /// <summary>
        /// 設備[照明器具のタイプ]の設定
        /// </summary>
        /// <param name="equipmentType">設備[照明器具タイプ]情報</param>
        public LightingTypeProcess(FamilySymbol equipmentType)
        {
            // Base data only, with false as the third argument.
            ElementBaseProcess.ElementBaseSet(this, equipmentType, false);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }





    /// <summary>
    /// 設備[電力分電盤タイプ]
    /// </summary>
    public class ElectricTypeProcess : ElectricType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ElectricTypeProcess()
        {

        }

        /// <summary>
        /// 設備[電力分電盤タイプ]の設定
        /// </summary>
        /// <param name="equipmentType">設備[電力分電盤タイプ]情報</param>
        public ElectricTypeProcess(FamilySymbol equipmentType)
        {
            // Base data only, with false as the third argument.
            ElementBaseProcess.ElementBaseSet(this, equipmentType, false);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }





    /// <summary>
    /// 設備[衛生機器タイプ]
    /// </summary>
    public class PlumbingTypeProcess : PlumbingType
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PlumbingTypeProcess()
        {

        }

        /// <summary>
        /// 設備[衛生機器タイプ]の設定
        /// </summary>
        /// <param name="equipmentType">設備[衛生機器タイプ]情報</param>
        public PlumbingTypeProcess(FamilySymbol equipmentType)
        {
            // Base data only, with false as the third argument.
            ElementBaseProcess.ElementBaseSet(this, equipmentType, false);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }





    /// <summary>
    /// 材料
    /// </summary>
    public class MaterialProcess : Material
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MaterialProcess()
        {

        }

        /// <summary>
        /// 材料の設定
        /// </summary>
        /// <param name="material">材料情報</param>
        public MaterialProcess(Autodesk.Revit.DB.Material material)
        {
            {
                // Materials are usually created from LayerProcess after a duplicate check.
                // Constructing one directly does not add it to RootProcess.Object.Materials.
                ElementBaseProcess.ElementBaseSet(this, material, false);

                // The thermal asset is resolved from the material's own document. The as cast
                // yields null when the id points to nothing or to an element that is not a
                // PropertySetElement, and then ThermalAsset is left unset.
                PropertySetElement propertySet = material.Document.GetElement(material.ThermalAssetId) as PropertySetElement;
                if (propertySet is not null)
                {
                    ThermalAsset = propertySet.UniqueId;

                    // Property sets are deduplicated by UniqueId in the shared list, so materials
                    // that share one thermal asset produce a single PropertySetProcess entry.
                    if (RootProcess.Object.PropertySets.Exists(x => x.GUID == propertySet.UniqueId) is false)
                    {
                        RootProcess.Object.PropertySets.Add(new PropertySetProcess(propertySet));
                    }
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }





    /// <summary>
    /// 面積スキーム
    /// </summary>
    public class AreaSchemeProcess : AreaScheme
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AreaSchemeProcess()
        {

        }

        /// <summary>
        /// 面積スキームの設定
        /// </summary>
        /// <param name="areaScheme">面積スキーム情報</param>
        public AreaSchemeProcess(Autodesk.Revit.DB.AreaScheme areaScheme)
        {
            // Area schemes record only base data, with false as the third argument.
            ElementBaseProcess.ElementBaseSet(this, areaScheme, false);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }





    /// <summary>
    /// プロパティセット
    /// </summary>
    public class PropertySetProcess : PropertySet
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PropertySetProcess()
        {

        }

        public PropertySetProcess(PropertySetElement propertySet)
        {
            // After the base data, Name is copied directly from the property set element.
            ElementBaseProcess.ElementBaseSet(this, propertySet, false);
            Name = propertySet.Name;
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }





    /// <summary>
    /// 熱的特性
    /// </summary>
    public class ThermalPropertiesProcess : ThermalProperties
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ThermalPropertiesProcess()
        {

        }

        /// <summary>
        /// 熱的特性情報の設定
        /// </summary>
        /// <param name="thermalProperties">熱的特性情報</param>
        public ThermalPropertiesProcess(Autodesk.Revit.DB.ThermalProperties thermalProperties)
        {
            // The five values are copied as Revit returns them, with no formatting or parsing,
            // unlike LayerProcess.Width.
            ThermalMass = thermalProperties.ThermalMass;
            ThermalResistance = thermalProperties.ThermalResistance;
            HeatTransferCoefficient = thermalProperties.HeatTransferCoefficient;
            Roughness = thermalProperties.Roughness;
            Absorptance = thermalProperties.Absorptance;
        }
    }





    /// <summary>
    /// 熱的特性
    /// </summary>
    public class FamilyThermalPropertiesProcess : FamilyThermalProperties
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FamilyThermalPropertiesProcess()
        {

        }

        /// <summary>
        /// 熱的特性情報の設定
        /// </summary>
        /// <param name="thermalProperties">熱的特性情報</param>
        public FamilyThermalPropertiesProcess(Autodesk.Revit.DB.FamilyThermalProperties thermalProperties)
        {
            // The six family thermal values are copied unchanged, including the analytic
            // construction name and type id as given by Revit.
            ThermalResistance = thermalProperties.ThermalResistance;
            AnalyticConstructionName = thermalProperties.AnalyticConstructionName;
            AnalyticConstructionTypeId = thermalProperties.AnalyticConstructionTypeId;
            VisualLightTransmittance = thermalProperties.VisualLightTransmittance;
            SolarHeatGainCoefficient = thermalProperties.SolarHeatGainCoefficient;
            HeatTransferCoefficient = thermalProperties.HeatTransferCoefficient;
        }
    }
}
