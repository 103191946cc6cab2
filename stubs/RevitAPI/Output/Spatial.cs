// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): the levels, rooms, spaces, areas,
// area schemes, zones, phases, design options, base points, project information and links that the
// SyraNex export (003 Features/Output) reads. Each member returns what a test or the example put in.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public partial class Level : Element
    {
        public double Elevation { get; set; }
        public double ProjectElevation { get; set; }
    }

    public partial class Grid : Element
    {
        public Curve Curve { get; set; }
    }

    public enum SpatialElementBoundaryLocation { Finish, Center, CoreBoundary, CoreCenter }
    public enum SpatialElementType { Room, Space, Area }

    public partial class SpatialElementBoundaryOptions
    {
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; } = SpatialElementBoundaryLocation.Finish;
        public bool StoreFreeBoundaryFaces { get; set; }
    }

    public partial class BoundarySegment
    {
        public BoundarySegment(Curve curve, ElementId elementId) { Curve = curve; ElementId = elementId ?? ElementId.InvalidElementId; }
        private Curve Curve { get; }
        public ElementId ElementId { get; }
        public ElementId LinkElementId { get; set; } = ElementId.InvalidElementId;
        public Curve GetCurve() { return Curve; }
    }

    /// <summary>
    /// Boundaries are kept per boundary location: a test puts the loops it wants returned for each.
    /// </summary>
    public partial class SpatialElement : Element
    {
        public double Area { get; set; }
        public double Perimeter { get; set; }
        public string Number { get; set; }
        public Level Level { get; set; }
        public Dictionary<SpatialElementBoundaryLocation, IList<IList<BoundarySegment>>> Boundaries { get; } = new();
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options)
        {
            return Boundaries.TryGetValue(options.SpatialElementBoundaryLocation, out var loops) ? loops
                : Boundaries.Values.FirstOrDefault() ?? new List<IList<BoundarySegment>>();
        }
    }

    public partial class AreaScheme : Element
    {
        public bool IsGrossBuildingArea { get; set; }
    }

    public partial class Area : SpatialElement
    {
        public AreaScheme AreaScheme { get; set; }
        public bool IsGrossInterior { get; set; }
    }

    public partial class Phase : Element { }

    public enum ElementOnPhaseStatus { None, Past, Existing, Demolished, New, Temporary, Future }

    public partial class DesignOption : Element
    {
        public bool IsPrimary { get; set; }
    }

    public partial class BasePoint : Element
    {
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
        public string ClientName { get; set; }
        public string Address { get; set; }
        public string BuildingName { get; set; }
        public string Author { get; set; }
        public string OrganizationName { get; set; }
        public string OrganizationDescription { get; set; }
        public string IssueDate { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// A link instance hands back the document a test linked to it (null for an unloaded link).
    /// </summary>
    public partial class RevitLinkInstance : Element
    {
        public Document LinkDocument { get; set; }
        public Transform TotalTransform { get; set; } = Transform.Identity;
        public Document GetLinkDocument() { return LinkDocument; }
        public Transform GetTotalTransform() { return TotalTransform; }
    }

    public partial class AreaVolumeSettings : Element
    {
        public Dictionary<SpatialElementType, SpatialElementBoundaryLocation> BoundaryLocations { get; } = new();
        public static AreaVolumeSettings GetAreaVolumeSettings(Document document)
        {
            var settings = document.Elements.OfType<AreaVolumeSettings>().FirstOrDefault();
            if (settings == null)
            {
                settings = new AreaVolumeSettings { Document = document };
                document.Elements.Add(settings);
            }
            return settings;
        }
        public SpatialElementBoundaryLocation GetSpatialElementBoundaryLocation(SpatialElementType type)
        {
            return BoundaryLocations.TryGetValue(type, out var location) ? location : SpatialElementBoundaryLocation.Finish;
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public partial class Room : SpatialElement
    {
        public double UnboundedHeight { get; set; }
        public double Volume { get; set; }
        public Level UpperLimit { get; set; }
        public double LimitOffset { get; set; }
        public double BaseOffset { get; set; }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space : SpatialElement
    {
        public double UnboundedHeight { get; set; }
        public double Volume { get; set; }
        public Level UpperLimit { get; set; }
        public double LimitOffset { get; set; }
        public double BaseOffset { get; set; }
        public Zone Zone { get; set; }
    }

    public partial class Zone : Element
    {
        public SpaceSet Spaces { get; set; } = new SpaceSet();
    }

    public partial class SpaceSet : System.Collections.IEnumerable
    {
        public List<Space> Items { get; } = new();
        public System.Collections.IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }
}
