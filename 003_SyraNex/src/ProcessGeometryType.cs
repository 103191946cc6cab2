/*
 * Converts Revit element types for walls, floors, ceilings, roofs, columns and girders into the
 * program's type classes. Each constructor copies shared fields through
 * ElementBaseProcess.ElementBaseSett. Types with a compound structure then turn each layer into a
 * LayerProcess and copy their thermal properties, while column and girder family symbols copy
 * family thermal properties instead. LayerProcess also adds each layer's material to the shared
 * RootProcess.Object.Materials list, so RootProcess.Object must hold its Document and Materials
 * before these constructors run.
 */
using System;

using Autodesk.Revit.DB;

namespace SyraNex
{
    public class WallTypeProcess : WallType
    {
        public WallTypeProcess()
        {

        }

        public WallTypeProcess(Autodesk.Revit.DB.WallType wallType) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, wallType);

            // Kind is stored as the enum member's name, so WallKind.Basic becomes "Basic".
            this.Kind = Enum.GetName(typeof(WallKind), wallType.Kind);

            // A type without a compound structure leaves CompoundStructure empty; otherwise layers
            // are added in GetLayers order.
            CompoundStructure wallStructure = wallType.GetCompoundStructure();
            if (wallStructure != null)
            {
                foreach (CompoundStructureLayer layer in wallStructure.GetLayers())
                {
                    this.CompoundStructure.Add(new LayerProcess(layer));
                }
            }

            // ThermalProperties stays unset when the type has none.
            if (wallType.ThermalProperties != null)
            {
                this.ThermalProperties = new ThermalPropertiesProcess(wallType.ThermalProperties);
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.CompoundStructure);
            this.CompoundStructure = null;

            this.ThermalProperties = null;

            base.Dispose();
        }
    }

    /// <summary>
    /// One compound-structure layer holding its id, width and a material reference.
    /// </summary>
    public class LayerProcess : Layer
    {
        public LayerProcess()
        {

        }

        public LayerProcess(CompoundStructureLayer layer)
        {

            this.Id = layer.LayerId;
            // The width is rounded through the same formatter that wall widths use.
            this.Width = double.Parse(PointProcess.FormatLength(layer.Width));

            // The material id is resolved in the root document. When no element is found, an empty
            // string is stored and no material is added.
            Element elm = RootProcess.Object.Document.GetElement(layer.MaterialId);
            if (elm != null)
            {
                this.MaterialId = elm.UniqueId;

                // The material list is shared by all types. A material used by several layers is
                // converted only once, matched by its UniqueId against each entry's GUID.
                if (!RootProcess.Object.Materials.Exists(x => x.GUID == this.MaterialId))
                {
                    RootProcess.Object.Materials.Add(new MaterialProcess((Autodesk.Revit.DB.Material)elm));
                }
            }
            else
            {
                this.MaterialId = "";
            }
        }

        public override void Dispose()
        {

        }
    }

    public class FloorTypeProcess : FloorType
    {
        public FloorTypeProcess()
        {

        }

        public FloorTypeProcess(Autodesk.Revit.DB.FloorType floorType) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, floorType);

            CompoundStructure floorStructure = floorType.GetCompoundStructure();
            if (floorStructure != null)
            {
                foreach (CompoundStructureLayer layer in floorStructure.GetLayers())
                {
                    this.CompoundStructure.Add(new LayerProcess(layer));
                }
            }

            if (floorType.ThermalProperties != null)
            {
                this.ThermalProperties = new ThermalPropertiesProcess(floorType.ThermalProperties);
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.CompoundStructure);
            this.CompoundStructure = null;

            this.ThermalProperties = null;

            base.Dispose();
        }
    }

    public class CeilingTypeProcess : CeilingType
    {
        public CeilingTypeProcess()
        {

        }

        public CeilingTypeProcess(Autodesk.Revit.DB.CeilingType ceilingType) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, ceilingType);

            CompoundStructure ceilingStructure = ceilingType.GetCompoundStructure();
            if (ceilingStructure != null)
            {
                foreach (CompoundStructureLayer layer in ceilingStructure.GetLayers())
                {
                    this.CompoundStructure.Add(new LayerProcess(layer));
                }
            }

            if (ceilingType.ThermalProperties != null)
            {
                this.ThermalProperties = new ThermalPropertiesProcess(ceilingType.ThermalProperties);
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.CompoundStructure);
            this.CompoundStructure = null;

            this.ThermalProperties = null;

            base.Dispose();
        }
    }

    public class RoofTypeProcess : RoofType
    {
        public RoofTypeProcess()
        {

        }

        public RoofTypeProcess(Autodesk.Revit.DB.RoofType roofType) : base()
        {
            ElementBaseProcess.ElementBaseSett(this, roofType);

            CompoundStructure roofStructure = roofType.GetCompoundStructure();
            if (roofStructure != null)
            {
                foreach (CompoundStructureLayer layer in roofStructure.GetLayers())
                {
                    this.CompoundStructure.Add(new LayerProcess(layer));
                }
            }

            if (roofType.ThermalProperties != null)
            {
                this.ThermalProperties = new ThermalPropertiesProcess(roofType.ThermalProperties);
            }
        }

        public override void Dispose()
        {
            Output.ClearList(this.CompoundStructure);
            this.CompoundStructure = null;

            this.ThermalProperties = null;

            base.Dispose();
        }
    }

    public class ColumnTypeProcess : ColumnType
    {
        public ColumnTypeProcess()
        {

        }

        /// <summary>
        /// Column type read from a family symbol, so it copies family thermal properties instead of
        /// layers.
        /// </summary>
        public ColumnTypeProcess(FamilySymbol columnType) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, columnType);

            FamilyThermalProperties thermalProperties = columnType.GetThermalProperties();
            if (thermalProperties != null)
            {
                this.FamilyThermalProperties = new FamilyThermalPropertiesProcess(thermalProperties);
            }
        }

        public override void Dispose()
        {
            this.FamilyThermalProperties = null;
            base.Dispose();
        }
    }

    public class GirderTypeProcess : GirderType
    {
        public GirderTypeProcess()
        {

        }

        /// <summary>
        /// Girder type read from a family symbol, with the same steps as a column type.
        /// </summary>
        public GirderTypeProcess(FamilySymbol girderType) : base()
        {

            ElementBaseProcess.ElementBaseSett(this, girderType);

            FamilyThermalProperties thermalProperties = girderType.GetThermalProperties();
            if (thermalProperties != null)
            {
                this.FamilyThermalProperties = new FamilyThermalPropertiesProcess(thermalProperties);
            }
        }

        public override void Dispose()
        {
            this.FamilyThermalProperties = null;
            base.Dispose();
        }
    }
}
