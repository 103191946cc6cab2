// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): additions to the core stand-in for
// floors, ceilings, roofs, openings and their types, compound structures (layers), materials and
// thermal properties, as the SyraNex export (003 Features/Output) reads them. Each member returns
// what a test or the example put in; thermal properties and roof footprints the stand-in has none of. Test helpers: `new Floor(doc, floorType, level)`,
// `type.CompoundStructure = new CompoundStructure()` with `.Layers.Add(...)`.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>Types of host objects; a null CompoundStructure is a type with no layers.</summary>
    public partial class HostObjAttributes : ElementType
    {
        public HostObjAttributes(Document document, string name, BuiltInCategory category) : base(document, name, category) { }
        public CompoundStructure CompoundStructure { get; set; }
        /// <summary>
        /// This stub returns the very object held in CompoundStructure, so edits to it change the
        /// type at once. Revit instead returns a copy, and only SetCompoundStructure writes changes
        /// back.
        /// </summary>
        public CompoundStructure GetCompoundStructure() { return CompoundStructure; }
        /// <summary>The stand-in's types have no thermal properties.</summary>
        public ThermalProperties ThermalProperties => null;
    }

    public partial class Wall
    {
        public bool IsStackedWall => WallType?.Kind == WallKind.Stacked;
        public bool IsStackedWallMember => StackedWallOwnerId != ElementId.InvalidElementId;
        public ElementId StackedWallOwnerId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class Floor : HostObject
    {
        public Floor(Document document, FloorType floorType, Level level) : base(document, BuiltInCategory.OST_Floors, floorType, level)
        {
            FloorType = floorType;
        }
        public FloorType FloorType { get; set; }
    }
    public partial class FloorType : HostObjAttributes
    {
        public FloorType(Document document, string name) : base(document, name, BuiltInCategory.OST_Floors) { }
    }
    public partial class Ceiling : HostObject
    {
        public Ceiling(Document document, CeilingType type, Level level) : base(document, BuiltInCategory.OST_Ceilings, type, level) { }
    }
    public partial class CeilingType : HostObjAttributes
    {
        public CeilingType(Document document, string name) : base(document, name, BuiltInCategory.OST_Ceilings) { }
    }
    public partial class RoofBase : HostObject
    {
        public RoofBase(Document document, RoofType type, Level level) : base(document, BuiltInCategory.OST_Roofs, type, level)
        {
            RoofType = type;
        }
        public RoofType RoofType { get; set; }
    }
    public partial class FootPrintRoof : RoofBase
    {
        public FootPrintRoof(Document document, RoofType type, Level level) : base(document, type, level) { }
        /// <summary>The stand-in's roofs have no footprint loops.</summary>
        public ModelCurveArrArray GetProfiles() { return new ModelCurveArrArray(); }
    }
    public partial class ModelCurveArrArray : ItemArray<ModelCurveArray>
    {
    }
    public partial class RoofType : HostObjAttributes
    {
        public RoofType(Document document, string name) : base(document, name, BuiltInCategory.OST_Roofs) { }
    }
    public partial class Opening : Element
    {
        public Opening(Document document, Element host) : base(document) { Host = host; }
        public Element Host { get; set; }
    }

    public enum MaterialFunctionAssignment { None, Structure, Substrate, Insulation, Finish1, Finish2, Membrane, StructuralDeck }

    public partial class CompoundStructureLayer
    {
        public CompoundStructureLayer() { }
        public CompoundStructureLayer(double width, MaterialFunctionAssignment function, ElementId materialId)
        {
            Width = width; Function = function; MaterialId = materialId;
        }
        public double Width { get; set; }
        public MaterialFunctionAssignment Function { get; set; }
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public int LayerId { get; set; }
    }

    public partial class CompoundStructure
    {
        public List<CompoundStructureLayer> Layers { get; } = new();
        /// <summary>
        /// This stub returns the live Layers list, so changes to it reach the structure directly.
        /// Revit's GetLayers returns a copy.
        /// </summary>
        public IList<CompoundStructureLayer> GetLayers() { return Layers; }
    }

    public partial class Material : Element
    {
        public Material(Document document, string name) : base(document) { Name = name; }
        public ElementId ThermalAssetId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class PropertySetElement : Element
    {
        public PropertySetElement(Document document, string name) : base(document) { Name = name; }
    }

    public partial class ThermalProperties
    {
        public double Absorptance { get; }
        public double HeatTransferCoefficient { get; }
        public double ThermalMass { get; }
        public double ThermalResistance { get; }
        public int Roughness { get; }
    }

    public partial class FamilyThermalProperties
    {
        public double HeatTransferCoefficient { get; }
        public double SolarHeatGainCoefficient { get; }
        public double ThermalResistance { get; }
        public double VisualLightTransmittance { get; }
        public string AnalyticConstructionName { get; }
        public string AnalyticConstructionTypeId { get; }
    }
}
