// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): additions to the core stand-in for
// members of instances, types and elements that the SyraNex export (003 Features/Output) reads. Each
// member returns what a test or the example put in.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        public Transform TotalTransform { get; set; } = Transform.Identity;
        public Transform GetTotalTransform() { return TotalTransform; }
        public Architecture.Room FromRoom { get; set; }
        public Architecture.Room ToRoom { get; set; }
    }

    public partial class FamilySymbol
    {
        public FamilyThermalProperties ThermalProperties { get; set; }
        public FamilyThermalProperties GetThermalProperties() { return ThermalProperties; }
    }

    public partial class Element
    {
        /// <summary>The design option the element belongs to (null: the main model).</summary>
        public DesignOption DesignOption { get; set; }
        /// <summary>Status per phase id as a test sets it; a phase not set gives New.</summary>
        public Dictionary<ElementId, ElementOnPhaseStatus> PhaseStatuses { get; } = new();
        public ElementOnPhaseStatus GetPhaseStatus(ElementId phaseId)
        {
            return PhaseStatuses.TryGetValue(phaseId, out var status) ? status : ElementOnPhaseStatus.New;
        }
    }

    /// <summary>A curtain panel and its type.</summary>
    public partial class Panel : FamilyInstance
    {
        public Panel(Document document, PanelType type, XYZ point, Level level = null) : base(document, type, point, level) { }
    }

    public partial class PanelType : FamilySymbol
    {
        public PanelType(Document document, Family family, string name) : base(document, family, name) { }
    }

    /// <summary>The project's position on the site: its transform is what a test gives it.</summary>
    public partial class ProjectLocation : Element
    {
        public ProjectLocation(Document document, string name) : base(document) { Name = name; }
        public Transform TotalTransform { get; set; } = Transform.Identity;
        public Transform GetTotalTransform() { return TotalTransform; }
    }

    public partial class Document
    {
        private ProjectLocation activeProjectLocation;
        /// <summary>The active location; a document is made with one named "Internal" at the origin.</summary>
        public ProjectLocation ActiveProjectLocation
        {
            get { return activeProjectLocation ??= new ProjectLocation(this, "Internal"); }
            set { activeProjectLocation = value; }
        }
    }

    public abstract partial class GeometryObject : System.IDisposable
    {
        public void Dispose() { }
    }

    public partial class CurveExtents
    {
        public double GetEndParameter(int index) { return index == 0 ? StartParameter : EndParameter; }
    }
}
