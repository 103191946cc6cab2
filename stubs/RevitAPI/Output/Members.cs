// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): additions to the core stand-in for
// members of instances, types and elements that the SyraNex export (003 Features/Output) reads. Each
// member returns what a test or the example put in, or what the stand-in's plain model has (no rotation,
// no rooms of an instance, no thermal properties, every element new in every phase).

namespace Autodesk.Revit.DB
{
    public partial class FamilyInstance
    {
        /// <summary>The stand-in places instances without rotation and between no rooms.</summary>
        public Transform GetTotalTransform() { return Transform.Identity; }
        public Architecture.Room FromRoom => null;
        public Architecture.Room ToRoom => null;
    }

    public partial class FamilySymbol
    {
        /// <summary>The stand-in's types have no thermal properties.</summary>
        public FamilyThermalProperties GetThermalProperties() { return null; }
    }

    public partial class Element
    {
        /// <summary>The design option the element belongs to (null: the main model).</summary>
        public DesignOption DesignOption { get; set; }
        /// <summary>Every element of the stand-in is new in every phase.</summary>
        public ElementOnPhaseStatus GetPhaseStatus(ElementId phaseId) { return ElementOnPhaseStatus.New; }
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

    /// <summary>The project's position on the site: the stand-in's projects sit at the origin.</summary>
    public partial class ProjectLocation : Element
    {
        public ProjectLocation(Document document, string name) : base(document) { Name = name; }
        public Transform GetTotalTransform() { return Transform.Identity; }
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
}
