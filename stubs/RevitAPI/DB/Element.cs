// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Element, ElementType, Category, CategorySet, ElementSet, locations and levels.
// Elements are built in memory by their public constructors (test helpers): `new Level(doc, "1F", 0)`
// adds the level to the document and gives it an id; parameters are added with AddParameter.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element : IDisposable
    {
        internal readonly List<Parameter> ParameterList = new List<Parameter>();
        private string _name = string.Empty;

        /// <summary>Test helper: makes the element and adds it to the document (when one is given), in the
        /// given category. The element gets the parameters bound to that category.</summary>
        public Element(Document document, BuiltInCategory category = BuiltInCategory.INVALID)
        {
            if (document is not null)
            {
                Category = document.Settings.Categories.get_Item(category);
                document.AddElement(this);
            }
        }

        internal void AttachTo(Document document, ElementId id, string uniqueId)
        {
            Document = document;
            Id = id;
            UniqueId = uniqueId;
        }

        public Document Document { get; private set; }
        public ElementId Id { get; private set; } = ElementId.InvalidElementId;
        public string UniqueId { get; private set; } = string.Empty;
        public bool IsValidObject { get; internal set; } = true;
        public virtual string Name { get => _name; internal set => _name = value ?? string.Empty; }
        public Category Category { get; set; }
        public Location Location { get; set; }
        public virtual ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public virtual ElementId GetTypeId() => TypeId ?? ElementId.InvalidElementId;
        /// <summary>Test helper: the type of an element that is not a family instance.</summary>
        public ElementId TypeId { get; set; }

        public ParameterSet Parameters => new ParameterSet(ParameterList);

        public Parameter LookupParameter(string name) => ParameterList.FirstOrDefault(p => p.Definition.Name == name);

        public Parameter get_Parameter(BuiltInParameter parameterId)
            => parameterId == BuiltInParameter.INVALID ? null
               : ParameterList.FirstOrDefault(p => (p.Definition as InternalDefinition)?.BuiltInParameter == parameterId);

        public Parameter get_Parameter(Guid guid) => ParameterList.FirstOrDefault(p => p.IsShared && p.GUID == guid);

        public Parameter get_Parameter(Definition definition)
        {
            if (definition is null) return null;
            return ParameterList.FirstOrDefault(p => Definition.Same(p.Definition, definition));
        }

        /// <summary>Test helper: adds a built-in parameter named after the enum member. For doubles give the
        /// spec; the value reads back in the spec's display unit (Document.DefaultDisplayUnit).</summary>
        public Parameter AddParameter(BuiltInParameter builtInParameter, StorageType storageType, object value = null,
            ForgeTypeId spec = null, bool isReadOnly = false)
            => AddParameter(new InternalDefinition(builtInParameter.ToString(), spec ?? Definition.DefaultSpec(storageType), builtInParameter),
                storageType, value, isReadOnly);

        /// <summary>Test helper: a plain project parameter (not shared, not built-in).</summary>
        public Parameter AddParameter(string name, StorageType storageType, object value = null, ForgeTypeId spec = null, bool isReadOnly = false)
            => AddParameter(new InternalDefinition(name, spec ?? Definition.DefaultSpec(storageType)), storageType, value, isReadOnly);

        private Parameter AddParameter(InternalDefinition definition, StorageType storageType, object value, bool isReadOnly)
        {
            var parameter = new Parameter(this, definition, storageType, isReadOnly);
            parameter.RawValue = value is int i && storageType == StorageType.Double ? (double)i : value;
            ParameterList.Add(parameter);
            return parameter;
        }

        /// <summary>Gives the element a parameter (with no value) of each definition it has none of.</summary>
        internal void AddMissingParameters(IEnumerable<Definition> definitions)
        {
            foreach (InternalDefinition definition in definitions)
            {
                if (get_Parameter(definition) is null)
                    AddParameterRecorded(new Parameter(this, definition, Definition.StorageOf(definition.GetDataType()), false));
            }
        }

        internal void AddParameterRecorded(Parameter parameter)
        {
            ParameterList.Add(parameter);
            Document?.Record(() => ParameterList.Remove(parameter));
        }

        internal void RemoveParametersRecorded(Func<Parameter, bool> match)
        {
            foreach (var p in ParameterList.Where(match).ToList())
            {
                var index = ParameterList.IndexOf(p);
                ParameterList.RemoveAt(index);
                Document?.Record(() => ParameterList.Insert(Math.Min(index, ParameterList.Count), p));
            }
        }

        /// <summary>Test helper: the box get_BoundingBox returns.</summary>
        public BoundingBoxXYZ BoundingBox { get; set; }
        public BoundingBoxXYZ get_BoundingBox(View view) => BoundingBox;

        /// <summary>Test helper: the geometry get_Geometry returns.</summary>
        public List<GeometryObject> Geometry { get; } = new List<GeometryObject>();
        public GeometryElement get_Geometry(Options options) => Geometry.Count == 0 ? null : new GeometryElement(Geometry);

        internal virtual IEnumerable<Element> GetDependents() => Enumerable.Empty<Element>();
        internal virtual void OnDeleted() { }

        public void Dispose() { }
        public override string ToString() => GetType().Name + " " + Name + " (" + Id + ")";
    }

    public partial class ElementType : Element
    {
        public ElementType(Document document, string name, BuiltInCategory category = BuiltInCategory.INVALID) : base(document, category)
        {
            Name = name;
        }

        public virtual string FamilyName { get; set; } = string.Empty;

        /// <summary>Copies the type under a new name (a name already used by a type of the same kind is
        /// refused with an ArgumentException). Needs an open transaction.</summary>
        public virtual ElementType Duplicate(string name)
        {
            Document.EnsureModifiable();
            CheckNewName(name, Document.Elements.OfType<ElementType>().Where(t => t.GetType() == GetType() && t.FamilyName == FamilyName));
            var copy = new ElementType(Document, name, Category?.BuiltInCategory ?? BuiltInCategory.INVALID) { FamilyName = FamilyName };
            CopyParametersTo(copy);
            return copy;
        }

        internal static void CheckNewName(string name, IEnumerable<ElementType> siblings)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name is empty.");
            if (siblings.Any(t => t.Name == name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
        }

        internal void CopyParametersTo(Element copy)
        {
            foreach (var p in ParameterList)
            {
                var existing = copy.ParameterList.FirstOrDefault(q => Definition.Same(q.Definition, p.Definition));
                if (existing is not null) existing.RawValue = p.RawValue;
                else copy.ParameterList.Add(p.CopyFor(copy));
            }
        }
    }

    public partial class Category
    {
        internal Category(BuiltInCategory builtInCategory, string name)
        {
            BuiltInCategory = builtInCategory;
            Name = name;
            Id = new ElementId(builtInCategory);
        }

        public ElementId Id { get; }
        public string Name { get; set; }
        public BuiltInCategory BuiltInCategory { get; }

        public static Category GetCategory(Document document, BuiltInCategory categoryId)
            => document.Settings.Categories.get_Item(categoryId);

        public override bool Equals(object obj) => obj is Category c && c.Id == Id;
        public override int GetHashCode() => Id.GetHashCode();
        public override string ToString() => Name;
    }

    public partial class CategorySet : IEnumerable<Category>
    {
        private readonly List<Category> _items = new List<Category>();

        public CategorySet() { }

        public bool Insert(Category item)
        {
            if (item is null || Contains(item)) return false;
            _items.Add(item);
            return true;
        }

        public bool Contains(Category item) => item is not null && _items.Any(c => c.Id == item.Id);
        public void Clear() => _items.Clear();
        public int Size => _items.Count;
        public IEnumerator<Category> GetEnumerator() => _items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> _items = new List<Element>();

        public ElementSet() { }

        public bool Insert(Element item)
        {
            if (item is null || _items.Contains(item)) return false;
            _items.Add(item);
            return true;
        }

        public bool Contains(Element item) => _items.Contains(item);
        public void Clear() => _items.Clear();
        public int Size => _items.Count;
        public IEnumerator<Element> GetEnumerator() => _items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class Location { }

    public partial class LocationPoint : Location
    {
        public LocationPoint(XYZ point, double rotation = 0) { Point = point; Rotation = rotation; }
        public XYZ Point { get; set; }
        public double Rotation { get; set; }
    }

    public partial class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; set; }
    }

    public partial class Level : Element
    {
        /// <summary>Test helper: a level at the given elevation (internal units, feet), with the
        /// LEVEL_NAME / LEVEL_ELEV / DATUM_TEXT parameters.</summary>
        public Level(Document document, string name, double elevation) : base(document, BuiltInCategory.OST_Levels)
        {
            Name = name;
            Elevation = elevation;
            AddParameter(BuiltInParameter.LEVEL_ELEV, StorageType.Double, elevation, SpecTypeId.Length);
            AddParameter(BuiltInParameter.DATUM_TEXT, StorageType.String, name);
            AddParameter(BuiltInParameter.LEVEL_NAME, StorageType.String, name);
            AddParameter(BuiltInParameter.LEVEL_IS_STRUCTURAL, StorageType.Integer, 0, SpecTypeId.Boolean.YesNo);
            AddParameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY, StorageType.Integer, 1, SpecTypeId.Boolean.YesNo);
        }

        public double Elevation { get; set; }
        /// <summary>The stand-in keeps one elevation: project and survey base points coincide.</summary>
        public double ProjectElevation => Elevation;
    }

    public partial class View : Element
    {
        public View(Document document, string name) : base(document, BuiltInCategory.OST_Views) { Name = name; }
    }

    public partial class Phase : Element
    {
        /// <summary>Test helper: a phase after the document's other phases (PHASE_SEQUENCE_NUMBER counts them from 1).</summary>
        public Phase(Document document, string name) : base(document, BuiltInCategory.OST_Phases)
        {
            Name = name;
            AddParameter(BuiltInParameter.PHASE_SEQUENCE_NUMBER, StorageType.Integer, document.Elements.OfType<Phase>().Count(), isReadOnly: true);
        }
    }

    public partial class ProjectInfo : Element
    {
        public ProjectInfo(Document document) : base(document, BuiltInCategory.OST_ProjectInformation) { Name = "Project Information"; }
    }
}
