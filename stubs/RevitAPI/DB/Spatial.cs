// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Rooms, spaces, areas and their boundaries, walls, and links to other documents. Test helpers:
// `new Space(doc, level, "101", "Office", point)`, `space.BoundaryLoops.Add(...)`, `new RevitLinkType(doc, linkDoc)`.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class SpatialElement : Element
    {
        /// <summary>Test helper: a spatial element on the level with number and name (the ROOM_NUMBER /
        /// ROOM_NAME / ROOM_LEVEL_ID / ROOM_AREA parameters), located at the point when one is given.</summary>
        public SpatialElement(Document document, BuiltInCategory category, Level level, string number, string name, XYZ point = null)
            : base(document, category)
        {
            LevelId = level?.Id ?? ElementId.InvalidElementId;
            if (point is not null) Location = new LocationPoint(point);
            AddParameter(BuiltInParameter.ROOM_NUMBER, StorageType.String, number);
            AddParameter(BuiltInParameter.ROOM_NAME, StorageType.String, name);
            AddParameter(BuiltInParameter.ROOM_LEVEL_ID, StorageType.ElementId, LevelId, isReadOnly: true);
            AddParameter(BuiltInParameter.ROOM_AREA, StorageType.Double, 0.0, SpecTypeId.Area, isReadOnly: true);
        }

        public override string Name => get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() ?? string.Empty;
        public string Number => get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString() ?? string.Empty;

        public Level Level => Document?.GetElement(LevelId) as Level;

        /// <summary>The area (internal units): the ROOM_AREA value.</summary>
        public double Area => get_Parameter(BuiltInParameter.ROOM_AREA)?.AsDouble() ?? 0;

        /// <summary>Test helper: the boundary loops GetBoundarySegments returns.</summary>
        public List<IList<BoundarySegment>> BoundaryLoops { get; } = new List<IList<BoundarySegment>>();

        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) => BoundaryLoops.ToList();
    }

    public partial class SpatialElement
    {
        /// <summary>Rooms and spaces are in the document's last phase (the ROOM_PHASE_ID parameter); areas have none.</summary>
        private protected void PlaceInLastPhase()
            => AddParameter(BuiltInParameter.ROOM_PHASE_ID, StorageType.ElementId, Document.Elements.OfType<Phase>().LastOrDefault()?.Id ?? ElementId.InvalidElementId, isReadOnly: true);
    }

    public partial class Area : SpatialElement
    {
        public Area(Document document, Level level, string number, string name, XYZ point = null)
            : base(document, BuiltInCategory.OST_Areas, level, number, name, point) { }

        public AreaScheme AreaScheme { get; set; }
    }

    public partial class AreaScheme : Element
    {
        public AreaScheme(Document document, string name) : base(document, BuiltInCategory.OST_AreaSchemes)
        {
            Name = name;
            AddParameter(BuiltInParameter.AREA_SCHEME_NAME, StorageType.String, name);
        }
    }

    public partial class BoundarySegment
    {
        /// <summary>Test helper: a boundary piece along the curve, bounded by the element given.</summary>
        public BoundarySegment(Curve curve, ElementId elementId, ElementId linkElementId = null)
        {
            _curve = curve;
            ElementId = elementId ?? ElementId.InvalidElementId;
            LinkElementId = linkElementId ?? ElementId.InvalidElementId;
        }

        private readonly Curve _curve;
        public Curve GetCurve() => _curve;
        public ElementId ElementId { get; }
        public ElementId LinkElementId { get; }
    }

    public enum SpatialElementBoundaryLocation { Finish = 0, Center = 1, CoreBoundary = 2, CoreCenter = 3 }

    public partial class SpatialElementBoundaryOptions
    {
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; } = SpatialElementBoundaryLocation.Finish;
        public bool StoreFreeBoundaryFaces { get; set; }
    }

    public partial class CurveElement : Element
    {
        public CurveElement(Document document, Curve curve, BuiltInCategory category = BuiltInCategory.OST_Lines) : base(document, category)
        {
            GeometryCurve = curve;
            Location = new LocationCurve(curve);
        }

        public Curve GeometryCurve { get; set; }
    }

    public partial class ModelCurve : CurveElement
    {
        public ModelCurve(Document document, Curve curve) : base(document, curve) { }
    }

    public partial class HostObject : Element
    {
        /// <summary>A host element of the type, on the level, named after its type.</summary>
        public HostObject(Document document, BuiltInCategory category, ElementType type, Level level) : base(document, category)
        {
            TypeId = type?.Id;
            LevelId = level?.Id ?? ElementId.InvalidElementId;
            Name = type?.Name ?? string.Empty;
        }
    }

    public partial class WallType : HostObjAttributes
    {
        public WallType(Document document, string name, double width) : base(document, name, BuiltInCategory.OST_Walls)
        {
            Width = width;
        }

        public double Width { get; set; }
        public WallKind Kind { get; set; } = WallKind.Basic;
    }

    public enum WallKind { Unknown = -1, Basic = 0, Curtain = 1, Stacked = 2 }

    public partial class Wall : HostObject
    {
        /// <summary>Test helper: a wall of the type along the curve, on the level.</summary>
        public Wall(Document document, WallType wallType, Curve curve, Level level) : base(document, BuiltInCategory.OST_Walls, wallType, level)
        {
            WallType = wallType;
            Location = new LocationCurve(curve);
            AddParameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING, StorageType.Integer, 1, SpecTypeId.Boolean.YesNo);
        }

        public WallType WallType { get; set; }
        public double Width => WallType?.Width ?? 0;
        public bool Flipped { get; set; }
    }

    /// <summary>A link type: the linked document is loaded until Unload.</summary>
    public partial class RevitLinkType : ElementType
    {
        private Document _linkedDocument;

        /// <summary>Test helper: a link type for the document (its path is the link's path).</summary>
        public RevitLinkType(Document document, Document linkedDocument) : base(document, linkedDocument?.Title ?? string.Empty, BuiltInCategory.OST_RvtLinks)
        {
            _linkedDocument = linkedDocument;
            PathName = linkedDocument?.PathName ?? string.Empty;
        }

        public string PathName { get; }
        public bool IsNestedLink { get; set; }
        internal Document LinkedDocument => _linkedDocument;

        public bool IsLoaded() => _linkedDocument is not null;

        public static bool IsLoaded(Document document, ElementId typeId)
            => (document.GetElement(typeId) as RevitLinkType)?.IsLoaded() ?? false;

        /// <summary>Unloads the link; the linked document stays registered under its path on the
        /// application, so Reload (or OpenDocumentFile) finds it again.</summary>
        public void Unload(object saveCoordinatesDelegate)
        {
            if (_linkedDocument is null) return;
            Document.Application.RegisterDocument(PathName, _linkedDocument);
            _linkedDocument = null;
        }

        public LinkLoadResult Reload()
        {
            _linkedDocument = Document.Application.FindRegisteredDocument(PathName);
            return new LinkLoadResult(_linkedDocument is not null ? LinkLoadResultType.LinkLoaded : LinkLoadResultType.LinkNotFound);
        }
    }

    public enum LinkLoadResultType { LinkLoaded = 0, LinkNotFound = 1 }

    public partial class LinkLoadResult
    {
        internal LinkLoadResult(LinkLoadResultType type) { LoadResult = type; }
        public LinkLoadResultType LoadResult { get; }
    }

    public partial class RevitLinkInstance : Instance
    {
        /// <summary>Test helper: an instance of the link type, placed by the transform.</summary>
        public RevitLinkInstance(Document document, RevitLinkType linkType, Transform transform = null)
            : base(document, BuiltInCategory.OST_RvtLinks)
        {
            TypeId = linkType?.Id;
            Name = linkType?.Name ?? string.Empty;
            Transform = transform ?? Transform.Identity;
        }

        public Document GetLinkDocument() => (Document?.GetElement(GetTypeId()) as RevitLinkType)?.LinkedDocument;
    }

    public partial class Instance : Element
    {
        public Instance(Document document, BuiltInCategory category) : base(document, category) { }
        internal Transform Transform { get; set; } = Transform.Identity;
        public Transform GetTotalTransform() => Transform;
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public partial class Room : SpatialElement
    {
        /// <summary>Test helper: placed in the document's last phase (the ROOM_PHASE_ID parameter).</summary>
        public Room(Document document, Level level, string number, string name, XYZ point = null)
            : base(document, BuiltInCategory.OST_Rooms, level, number, name, point)
        {
            PlaceInLastPhase();
        }

        public double UnboundedHeight { get; set; }
        public double Volume { get; set; }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space : SpatialElement
    {
        /// <summary>Test helper: placed in the document's last phase (the ROOM_PHASE_ID parameter).</summary>
        public Space(Document document, Level level, string number, string name, XYZ point = null)
            : base(document, BuiltInCategory.OST_MEPSpaces, level, number, name, point)
        {
            PlaceInLastPhase();
        }

        public double UnboundedHeight { get; set; }
        public double Volume { get; set; }
        /// <summary>The stand-in puts no space in a room.</summary>
        public Autodesk.Revit.DB.Architecture.Room Room => null;
    }
}

