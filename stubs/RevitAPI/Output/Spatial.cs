// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): additions to the core spatial
// stand-in (DB/Spatial.cs) for grids, zones, phases, design options, base points, project information
// and boundary settings that the SyraNex export (003 Features/Output) reads. Each member returns what
// a test or the example put in; zones hold no spaces and boundaries are at the finish face.
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public partial class Grid : Element
    {
        public Grid(Document document, Curve curve, string name) : base(document, BuiltInCategory.OST_Grids) { Curve = curve; Name = name; }
        public Curve Curve { get; set; }
    }

    public enum SpatialElementType { Room, Space, Area }

    public enum ElementOnPhaseStatus { None, Past, Existing, Demolished, New, Temporary, Future }

    public partial class DesignOption : Element
    {
        public DesignOption(Document document, string name) : base(document) { Name = name; }
        public bool IsPrimary { get; set; }
    }

    public partial class BasePoint : Element
    {
        public BasePoint(Document document, bool isShared) : base(document, isShared ? BuiltInCategory.OST_SharedBasePoint : BuiltInCategory.OST_ProjectBasePoint) { IsShared = isShared; }
        public XYZ Position { get; set; } = XYZ.Zero;
        public bool IsShared { get; set; }
        public static BasePoint GetProjectBasePoint(Document document)
        {
            return document.Elements.OfType<BasePoint>().FirstOrDefault(x => !x.IsShared);
        }
    }

    public partial class ProjectInfo : Element
    {
        public string Number { get; set; }
    }

    public partial class AreaVolumeSettings : Element
    {
        private AreaVolumeSettings(Document document) : base(document) { }
        /// <summary>The document's settings, made on first use.</summary>
        public static AreaVolumeSettings GetAreaVolumeSettings(Document document)
        {
            return document.Elements.OfType<AreaVolumeSettings>().FirstOrDefault() ?? new AreaVolumeSettings(document);
        }
        /// <summary>The stand-in measures every kind of spatial element at the finish face.</summary>
        public SpatialElementBoundaryLocation GetSpatialElementBoundaryLocation(SpatialElementType type)
        {
            return SpatialElementBoundaryLocation.Finish;
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public partial class Room
    {
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space
    {
        public Zone Zone { get; set; }
    }

    public partial class Zone : Element
    {
        public Zone(Document document, string name) : base(document, BuiltInCategory.OST_HVAC_Zones) { Name = name; }
        /// <summary>The stand-in puts no space in a zone.</summary>
        public SpaceSet Spaces => new SpaceSet();
    }

    public partial class SpaceSet : ItemArray<Space>
    {
    }
}
