// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): walls, floors, ceilings, roofs,
// openings and their types, compound structures, materials and thermal properties, as the SyraNex
// export (003 Features/Output) reads them. Each member returns what a test or the example put in.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class HostObject : Element { }
    public partial class HostObjAttributes : ElementType
    {
        /// <summary>Null for a type with no layers (curtain walls, stacked walls, in-place types).</summary>
        public CompoundStructure CompoundStructure { get; set; }
        public CompoundStructure GetCompoundStructure() { return CompoundStructure; }
        public ThermalProperties ThermalProperties { get; set; }
    }

    public enum WallKind { Unknown, Basic, Curtain, Stacked }

    public partial class Wall : HostObject
    {
        public WallType WallType { get; set; }
        public double Width { get; set; }
        public bool Flipped { get; set; }
        public XYZ Orientation { get; set; } = XYZ.BasisY;
    }
    public partial class WallType : HostObjAttributes
    {
        public WallKind Kind { get; set; } = WallKind.Basic;
        public double Width { get; set; }
    }
    public partial class Floor : HostObject
    {
        public FloorType FloorType { get; set; }
    }
    public partial class FloorType : HostObjAttributes { }
    public partial class Ceiling : HostObject { }
    public partial class CeilingType : HostObjAttributes { }
    public partial class RoofBase : HostObject
    {
        public RoofType RoofType { get; set; }
    }
    public partial class FootPrintRoof : RoofBase { }
    public partial class RoofType : HostObjAttributes { }
    public partial class Opening : Element
    {
        public Element Host { get; set; }
        public bool IsRectBoundary { get; set; }
        public IList<XYZ> BoundaryRect { get; set; } = new List<XYZ>();
        public CurveArray BoundaryCurves { get; set; } = new CurveArray();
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
        public IList<CompoundStructureLayer> GetLayers() { return Layers; }
        public int LayerCount => Layers.Count;
        public double GetWidth() { return Layers.Sum(x => x.Width); }
    }

    public partial class Material : Element
    {
        public string MaterialClass { get; set; }
        public string MaterialCategory { get; set; }
        public ElementId ThermalAssetId { get; set; } = ElementId.InvalidElementId;
    }

    public partial class PropertySetElement : Element { }

    public partial class ThermalProperties
    {
        public double Absorptance { get; set; }
        public double HeatTransferCoefficient { get; set; }
        public double ThermalMass { get; set; }
        public double ThermalResistance { get; set; }
        public int Roughness { get; set; }
    }

    public partial class FamilyThermalProperties
    {
        public double HeatTransferCoefficient { get; set; }
        public double SolarHeatGainCoefficient { get; set; }
        public double ThermalResistance { get; set; }
        public double VisualLightTransmittance { get; set; }
        public string AnalyticConstructionName { get; set; }
        public string AnalyticConstructionTypeId { get; set; }
    }
}
