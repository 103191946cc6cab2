/*
 * Plain data classes describe building elements for output: rooms, areas, spaces and zones; walls,
 * floors, ceilings, roofs, openings, columns and girders; placed fixtures; their type classes,
 * materials and property sets. Geometry nests as Boundary → Segment → Curve, or Face → Loop →
 * Point. Coordinates, Transform vectors and the point fields of Location and Curve are held as
 * strings, not numbers. Elements refer to one another only by string values such as Host,
 * FromRoom, RoomGUID, Spaces and MaterialId, never by object. Each Dispose here is empty or only
 * calls base.Dispose, so disposing releases nothing these classes own.
 */
using System;
using System.Collections.Generic;

namespace SyraNex.Features.Output;

/// <summary>
/// Carries every field of Curve plus the single-point fields Point, LocationPoint and Rotation, so
/// one object can describe either a curve placement or a point placement.
/// </summary>
public class Location : IDisposable
{
    /// <summary>
    /// Starts as an empty string rather than null, so a fresh instance reads as empty.
    /// </summary>
    public string Type { get; set; } = "";
    public string StartPoint { get; set; }
    public string EndPoint { get; set; }
    public string Center { get; set; }
    public bool Clockwise { get; set; }
    /// <summary>
    /// Stored as text and initialised to "-1.0" rather than empty, so a reader that parses it gets
    /// -1.0 when nothing was assigned.
    /// </summary>
    public string Radius { get; set; } = "-1.0";
    public List<Point> Points { get; set; } = new List<Point>();
    /// <summary>
    /// A single coordinate string, unlike the Points list of Point objects above.
    /// </summary>
    public string Point { get; set; }
    public string LocationPoint { get; set; }
    /// <summary>
    /// The only numeric placement field; all positions in this class are strings.
    /// </summary>
    public double Rotation { get; set; }

    public Location()
    {
    }
    
    public virtual void Dispose()
    {
    }
}

/// <summary>
/// Same fields as the first part of Location; a Segment holds one Curve for each piece of a
/// Boundary outline.
/// </summary>
public class Curve : IDisposable
{
    public string Type { get; set; } = "";
    public string StartPoint { get; set; }
    public string EndPoint { get; set; }
    public string Center { get; set; }
    public bool Clockwise { get; set; }
    public string Radius { get; set; } = "-1.0";
    public List<Point> Points { get; set; } = new List<Point>();

    public Curve()
    {
    }

    public virtual void Dispose()
    {
    }
}

public class Point : IDisposable
{
    /// <summary>
    /// Defaults to 0, so points never given an Id all share 0.
    /// </summary>
    public int Id { get; set; }
    /// <summary>
    /// Free text; nothing here checks its format, so writer and reader must agree on it.
    /// </summary>
    public string Coordinate { get; set; }

    public Point()
    {
    }

    public virtual void Dispose()
    {
    }
} 

/// <summary>
/// 部屋図形データクラス
/// </summary>
public class Room : ElementBase
{
    /// <summary>
    /// Initialised to an empty Point rather than null, so callers can set Point.Coordinate straight
    /// away.
    /// </summary>
    public Point Point { get; set; } = new Point();
    /// <summary>
    /// One Boundary per outline loop, each holding its Segments in order.
    /// </summary>
    public List<Boundary> Boundaries { get; set; } = new List<Boundary>();

    public Room()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 領域データクラス
/// </summary>
public class Boundary : IDisposable
{
    public int Id { get; set; }
    /// <summary>
    /// Segments are kept in list order; nothing here checks that they join end to end.
    /// </summary>
    public List<Segment> Segments { get; set; } = new List<Segment>();

    public Boundary()
    {
    }

    public virtual void Dispose()
    {
    }
}

/// <summary>
/// 図形データクラス
/// </summary>
public class Segment : IDisposable
{
    public int Id { get; set; }
    /// <summary>
    /// A string key rather than a reference to an element object.
    /// </summary>
    public string ElementID { get; set; } = "";
    /// <summary>
    /// Has no initializer, so it stays null until assigned, unlike the list properties, which start
    /// empty.
    /// </summary>
    public Curve Curve { get; set; }

    public Segment()
    {
    }

    public virtual void Dispose()
    {
    }
}

/// <summary>
/// 面積データクラス
/// </summary>
public class Area : ElementBase
{
    /// <summary>
    /// Starts as an empty Point, as in Room.
    /// </summary>
    public Point Point { get; set; } = new Point();
    public List<Boundary> Boundaries { get; set; } = new List<Boundary>();

    public Area()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 空間データクラス
/// </summary>
public class Space : ElementBase
{
    /// <summary>
    /// Room and Zone hold identifiers as strings; nothing here keeps them consistent with
    /// Zone.Spaces.
    /// </summary>
    public string Room { get; set; } = "";
    public string Zone { get; set; } = "";
    public Point Point { get; set; } = new Point();
    public List<Boundary> Boundaries { get; set; } = new List<Boundary>();

    public Space()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// ゾーンデータクラス
/// </summary>
public class Zone : ElementBase
{
    /// <summary>
    /// Spaces are listed only by string, so this list and each Space.Zone must be kept in step by
    /// the code that fills them.
    /// </summary>
    public List<string> Spaces { get; set; } = new List<string>();

    public Zone()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 壁データクラス
/// </summary>
public class Wall : ElementBase
{
    public double Width { get; set; }
    public bool Flipped { get; set; }
    /// <summary>
    /// Each Face holds Loops, and each Loop holds Points with string coordinates.
    /// </summary>
    public List<Face> Geometry { get; set; } = new List<Face>();
    public string StackedWallOwner { get; set; } = "";
    public bool IsStackedWall { get; set; }
    public bool IsStackedWallMember { get; set; }
    /// <summary>
    /// No initializer, so a wall whose placement was never set keeps null here.
    /// </summary>
    public Location Location { get; set; }

    public Wall()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 面データクラス
/// </summary>
public class Face : IDisposable
{
    public int Id { get; set; } 
    /// <summary>
    /// Starts empty; a Face with no Loops is allowed by these classes.
    /// </summary>
    public List<Loop> Loops { get; set; } = new List<Loop>();

    public Face()
    {
    }

    public virtual void Dispose()
    {
    }
}

/// <summary>
/// ループデータクラス
/// </summary>
public class Loop : IDisposable
{
    public int Id { get; set; } 
    public List<Point> Points { get; set; } = new List<Point>();

    public Loop()
    {
    }

    public virtual void Dispose()
    {
    }
}

/// <summary>
/// 床データクラス
/// </summary>
public class Floor : ElementBase
{
    public List<Face> Geometry { get; set; } = new List<Face>();

    public Floor()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 天井データクラス
/// </summary>
public class Ceiling : ElementBase
{
    public List<Face> Geometry { get; set; } = new List<Face>();

    public Ceiling()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 屋根データクラス
/// </summary>
public class Roof : ElementBase
{
    /// <summary>
    /// Roof carries both outline loops, in Boundaies, and face geometry.
    /// </summary>
    public List<Boundary> Boundaies { get; set; } = new List<Boundary>();
    public List<Face> Geometry { get; set; } = new List<Face>();

    public Roof()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 開口部データクラス
/// </summary>
public class Opening : ElementBase
{
    /// <summary>
    /// Identifier string of the hosting element; empty when none was set.
    /// </summary>
    public string Host { get; set; } = "";
    public List<Face> Geometry { get; set; } = new List<Face>();

    public Opening()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 柱データクラス
/// </summary>
public class Column : ElementBase
{
    public bool IsStructuralColumn { get; set; }
    public Location Location { get; set; }
    /// <summary>
    /// The Transform class of this namespace, four strings, not the Revit Transform.
    /// </summary>
    public Transform Transform { get; set; }
    public List<Face> Geometry { get; set; } = new List<Face>();

    public Column()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 変換行列クラス
/// </summary>
public class Transform
{

    /// <summary>
    /// Basis vectors and origin are strings only, so this class cannot transform a point by itself.
    /// </summary>
    public  string  BasisX { get; set; }
    public  string  BasisY { get; set; }
    public  string  BasisZ  { get; set; }
    public  string  Origin  { get; set; }

    public Transform()
    {
    }
}

/// <summary>
/// 梁データクラス
/// </summary>
public class Girder : ElementBase
{
    public Location Location { get; set; }
    public Transform Transform { get; set; }
    public List<Face> Geometry { get; set; } = new List<Face>();

    public Girder()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 扉データクラス
/// </summary>
public class Door : ElementBase
{
    public Location Location { get; set; }
    public Transform Transform { get; set; }
    /// <summary>
    /// Room links are strings and default to empty rather than null.
    /// </summary>
    public string FromRoom { get; set; } = "";
    public string ToRoom { get; set; } = "";

    public Door()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 窓データクラス
/// </summary>
public class OpeningWindow : ElementBase
{
    public Location Location { get; set; }
    public Transform Transform { get; set; }
    public string FromRoom { get; set; } = "";
    public string ToRoom { get; set; } = "";

    public OpeningWindow()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// パネルデータクラス
/// </summary>
public class Panel : ElementBase
{
    public Location Location { get; set; }
    public Transform Transform { get; set; }
    public string Level { get; set; } = "";

    public Panel()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 設備器具データクラス
/// </summary>
public class Equipment : ElementBase
{
    public Location Location { get; set; }
    public Transform Transform { get; set; }
    /// <summary>
    /// The empty default matches what GetLoacationInSpacing returns when no room or space contains
    /// the point.
    /// </summary>
    public string RoomGUID { get; set; } = "";
    public string SpaceGUID { get; set; } = "";

    public Equipment()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 照明器具データクラス
/// </summary>
public class Lighting : ElementBase
{
    public Location Location { get; set; }
    public Transform Transform { get; set; }
    public string RoomGUID { get; set; } = "";
    public string SpaceGUID { get; set; } = "";

    public Lighting()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 電気機器データクラス
/// </summary>
public class Electric : ElementBase
{
    public Location Location { get; set; }
    public Transform Transform { get; set; }
    public string RoomGUID { get; set; } = "";
    public string SpaceGUID { get; set; } = "";
    
    public Electric()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// プロンビング機器データクラス
/// </summary>
public class Plumbing : ElementBase
{
    public Location Location { get; set; }
    public Transform Transform { get; set; }
    public string RoomGUID { get; set; } = "";
    public string SpaceGUID { get; set; } = "";

    public Plumbing()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 壁タイプデータクラス
/// </summary>
public class WallType : ElementBase
{
    public string Kind { get; set; } = "";
    /// <summary>
    /// Null until assigned; CompoundStructure below starts empty.
    /// </summary>
    public ThermalProperties ThermalProperties { get; set; }
    /// <summary>
    /// Layers in list order; each refers to its material only through Layer.MaterialId.
    /// </summary>
    public List<Layer> CompoundStructure { get; set; } = new List<Layer>();

    public WallType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// コンポーネントデータクラス
///  壁、床、屋根等から利用
/// </summary>
public class Layer : IDisposable
{
    public int Id { get; set; }
    /// <summary>
    /// A double, defaulting to 0 when unset.
    /// </summary>
    public double Width { get; set; }
    /// <summary>
    /// A string id, not a Material object, so a lookup elsewhere is needed to reach the material.
    /// </summary>
    public string MaterialId  { get; set; } = "";

    public Layer()
    {
    }

    public virtual void Dispose()
    {
    }
}

/// <summary>
/// 床タイプデータクラス
/// </summary>
public class FloorType : ElementBase
{
    public ThermalProperties ThermalProperties { get; set; }
    public List<Layer> CompoundStructure { get; set; } = new List<Layer>();

    public FloorType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 天井タイプデータクラス
/// </summary>
public class CeilingType : ElementBase
{
    public ThermalProperties ThermalProperties { get; set; }
    public List<Layer> CompoundStructure { get; set; } = new List<Layer>();

    public CeilingType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 屋根タイプデータクラス
/// </summary>
public class RoofType : ElementBase
{
    public ThermalProperties ThermalProperties { get; set; }
    public List<Layer> CompoundStructure { get; set; } = new List<Layer>();

    public RoofType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 柱タイプデータクラス
/// </summary>
public class ColumnType : ElementBase
{
    /// <summary>
    /// Family-based types use FamilyThermalProperties instead of ThermalProperties with a layer
    /// list.
    /// </summary>
    public FamilyThermalProperties FamilyThermalProperties { get; set; }

    public ColumnType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 梁タイプデータクラス
/// </summary>
public class GirderType : ElementBase
{
    public FamilyThermalProperties FamilyThermalProperties { get; set; }

    public GirderType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 扉タイプデータクラス
/// </summary>
public class DoorType : ElementBase
{
    public FamilyThermalProperties FamilyThermalProperties { get; set; }

    public DoorType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 窓タイプデータクラス
/// </summary>
public class WindowType : ElementBase
{
    public FamilyThermalProperties FamilyThermalProperties { get; set; }

    public WindowType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// パネルタイプデータクラス
/// </summary>
public class PanelType : ElementBase
{
    public FamilyThermalProperties FamilyThermalProperties { get; set; }

    public PanelType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 設備器具タイプデータクラス
/// </summary>
public class EquipmentType : ElementBase
{
    /// <summary>
    /// Adds no members of its own beyond what ElementBase provides.
    /// </summary>
    public EquipmentType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 照明器具タイプデータクラス
/// </summary>
public class LightingType : ElementBase
{
    public LightingType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 電気機器タイプデータクラス
/// </summary>
public class ElectricType : ElementBase
{
    public ElectricType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// プロンビング機器タイプデータクラス
/// </summary>
public class PlumbingType : ElementBase
{
    public PlumbingType()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 材質データクラス
/// </summary>
public class Material : ElementBase
{
    /// <summary>
    /// Held as a string that starts empty.
    /// </summary>
    public string  ThermalAsset { get; set; } = "";

    public Material()
    {
    }
    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// ゾーニングデータクラス
/// </summary>
public class AreaScheme : ElementBase
{
    public AreaScheme()  
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}
/// <summary>
/// プロパティセットクラス
/// </summary>
public class PropertySet : ElementBase
{
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public string Name { get; set; } = "";
    public PropertySet()
    {
    }

    public override void Dispose()
    {
        base.Dispose();
    }
}

/// <summary>
/// 熱特性データクラス
/// </summary>
public class ThermalProperties
{
    /// <summary>
    /// All numeric fields start at 0; Roughness is the one integer.
    /// </summary>
    public double ThermalMass { get; set; }
    public double ThermalResistance { get; set; }
    public double HeatTransferCoefficient { get; set; }
    public int    Roughness { get; set; }
    public double Absorptance { get; set; }

    public ThermalProperties()
    {
    }
}

/// <summary>
/// 図形特性情報データクラス
/// </summary>
public class FamilyThermalProperties
{
    public double ThermalResistance { get; set; }
    public double VisualLightTransmittance { get; set; }
    public double SolarHeatGainCoefficient { get; set; }
    public double HeatTransferCoefficient { get; set; }
    /// <summary>
    /// The two string fields start empty, while the numeric ones start at 0.
    /// </summary>
    public string AnalyticConstructionName { get; set; } = "";
    public string AnalyticConstructionTypeId { get; set; } = "";

    public FamilyThermalProperties()
    {
    }
}
