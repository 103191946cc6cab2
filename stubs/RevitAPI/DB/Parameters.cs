// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Parameters and their definitions, the document's parameter bindings and shared parameter elements.
// A parameter holds the value last set on it; doubles are held in internal units and read back in the
// display unit of its spec (see Document.DefaultDisplayUnit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Parameter
    {
        private readonly InternalDefinition _definition;

        internal Parameter(Element element, InternalDefinition definition, StorageType storageType, bool isReadOnly)
        {
            Element = element;
            _definition = definition;
            StorageType = storageType;
            IsReadOnly = isReadOnly;
        }

        internal object RawValue { get; set; }

        internal Parameter CopyFor(Element element)
            => new Parameter(element, _definition, StorageType, IsReadOnly) { RawValue = RawValue };

        public Definition Definition => _definition;
        public Element Element { get; }
        public StorageType StorageType { get; }
        /// <summary>
        /// IsReadOnly can be set in this stub, unlike Revit, where Parameter.IsReadOnly is get-only
        /// and follows from the parameter itself.
        /// </summary>
        public bool IsReadOnly { get; set; }
        public bool UserModifiable => !IsReadOnly;
        public bool HasValue => RawValue is not null;
        public bool IsShared => _definition.SharedGuid.HasValue;
        public ElementId Id => _definition.Id;

        public Guid GUID
        {
            get
            {
                if (!_definition.SharedGuid.HasValue)
                    throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is not a shared parameter.");
                return _definition.SharedGuid.Value;
            }
        }

        public ForgeTypeId GetTypeId() => _definition.GetTypeId();

        /// <summary>The display unit of a double parameter's spec; throws for a parameter with no unit.</summary>
        public ForgeTypeId GetUnitTypeId()
        {
            var unit = StorageType == StorageType.Double ? Document.DefaultDisplayUnit(_definition.GetDataType()) : null;
            if (unit is null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter \"" + _definition.Name + "\" has no unit.");
            return unit;
        }

        public string AsString() => StorageType == StorageType.String ? RawValue as string : null;
        public double AsDouble() => StorageType == StorageType.Double && RawValue is double d ? d : 0.0;
        public int AsInteger() => StorageType == StorageType.Integer && RawValue is int i ? i : 0;
        public ElementId AsElementId() => StorageType == StorageType.ElementId && RawValue is ElementId id ? id : ElementId.InvalidElementId;

        /// <summary>The value as shown: doubles in their display unit, ids as the referenced element's name.</summary>
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.String: return RawValue as string;
                case StorageType.Integer: return RawValue is int i ? i.ToString(CultureInfo.InvariantCulture) : null;
                case StorageType.Double:
                    if (RawValue is not double d) return null;
                    // Doubles come out as a bare number with at most three decimals in the
                    // invariant culture, whereas Revit formats AsValueString by the document's
                    // units and format options, which can add a unit symbol.
                    try { return UnitUtils.ConvertFromInternalUnits(d, GetUnitTypeId()).ToString("0.###", CultureInfo.InvariantCulture); }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException) { return d.ToString("0.###", CultureInfo.InvariantCulture); }
                case StorageType.ElementId:
                    return RawValue is ElementId id ? Element?.Document?.GetElement(id)?.Name ?? id.ToString() : null;
                default: return null;
            }
        }

        public bool Set(string value) => SetChecked(StorageType.String, value);
        public bool Set(int value) => SetChecked(StorageType.Integer, value);
        public bool Set(double value) => SetChecked(StorageType.Double, value);
        public bool Set(ElementId value) => SetChecked(StorageType.ElementId, value);

        /// <summary>Needs an open transaction on the element's document; a read-only parameter refuses the
        /// write and a value of another storage type is not taken (false).</summary>
        private bool SetChecked(StorageType storageType, object value)
        {
            Element?.Document?.EnsureModifiable();
            if (IsReadOnly)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter \"" + _definition.Name + "\" is read-only.");
            if (storageType != StorageType) return false;
            var old = RawValue;
            RawValue = value;
            Element?.Document?.Record(() => RawValue = old);
            return true;
        }

        public override string ToString() => _definition.Name + " = " + (AsValueString() ?? "<none>");
    }

    public partial class ParameterSet : IEnumerable<Parameter>
    {
        private readonly List<Parameter> _items;
        public ParameterSet() { _items = new List<Parameter>(); }
        internal ParameterSet(IEnumerable<Parameter> items) { _items = items.ToList(); }
        public int Size => _items.Count;
        public bool Contains(Parameter item) => _items.Contains(item);
        public bool Insert(Parameter item) { if (_items.Contains(item)) return false; _items.Add(item); return true; }
        public IEnumerator<Parameter> GetEnumerator() => _items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract partial class Definition
    {
        private readonly ForgeTypeId _spec;

        protected Definition(string name, ForgeTypeId spec, ForgeTypeId group = null)
        {
            Name = name;
            _spec = spec ?? new ForgeTypeId();
            Group = group ?? new ForgeTypeId();
        }

        public string Name { get; protected set; }
        internal ForgeTypeId Group { get; set; }
        public ForgeTypeId GetDataType() => _spec;
        public ForgeTypeId GetGroupTypeId() => Group;

        internal abstract Guid? SharedKey { get; }

        /// <summary>Two definitions name the same parameter: same shared GUID, same built-in parameter, or the
        /// same definition.</summary>
        internal static bool Same(Definition a, Definition b)
        {
            if (a is null || b is null) return false;
            if (ReferenceEquals(a, b)) return true;
            if (a.SharedKey.HasValue || b.SharedKey.HasValue) return a.SharedKey == b.SharedKey;
            if (a is InternalDefinition ia && b is InternalDefinition ib)
            {
                if (ia.BuiltInParameter != BuiltInParameter.INVALID || ib.BuiltInParameter != BuiltInParameter.INVALID)
                    return ia.BuiltInParameter == ib.BuiltInParameter;
                return ia.Id != ElementId.InvalidElementId && ia.Id == ib.Id;
            }
            return false;
        }

        internal static ForgeTypeId DefaultSpec(StorageType storageType)
        {
            switch (storageType)
            {
                case StorageType.String: return SpecTypeId.String.Text;
                case StorageType.Integer: return SpecTypeId.Int.Integer;
                case StorageType.Double: return SpecTypeId.Number;
                default: return new ForgeTypeId();
            }
        }

        internal static StorageType StorageOf(ForgeTypeId spec)
        {
            if (spec is null || spec.Empty()) return StorageType.String;
            if (spec == SpecTypeId.String.Text) return StorageType.String;
            if (spec == SpecTypeId.Int.Integer || spec == SpecTypeId.Boolean.YesNo) return StorageType.Integer;
            return StorageType.Double;
        }

        public override string ToString() => Name;
    }

    /// <summary>The definition a parameter of an element carries: built-in, shared (with its GUID) or a
    /// plain project/family parameter.</summary>
    public partial class InternalDefinition : Definition
    {
        /// <summary>Test helper: a definition for a built-in or plain parameter.</summary>
        public InternalDefinition(string name, ForgeTypeId spec, BuiltInParameter builtInParameter = BuiltInParameter.INVALID, ElementId id = null)
            : base(name, spec)
        {
            BuiltInParameter = builtInParameter;
            Id = id ?? (builtInParameter != BuiltInParameter.INVALID ? new ElementId(builtInParameter) : ElementId.InvalidElementId);
        }

        internal InternalDefinition(string name, ForgeTypeId spec, Guid sharedGuid, ElementId id) : base(name, spec)
        {
            BuiltInParameter = BuiltInParameter.INVALID;
            SharedGuid = sharedGuid;
            Id = id;
        }

        public BuiltInParameter BuiltInParameter { get; }
        public ElementId Id { get; internal set; }
        public bool Visible { get; set; } = true;
        internal Guid? SharedGuid { get; }
        internal override Guid? SharedKey => SharedGuid;

        public ForgeTypeId GetTypeId()
        {
            if (BuiltInParameter != BuiltInParameter.INVALID) return ParameterUtils.GetParameterTypeId(BuiltInParameter);
            if (SharedGuid.HasValue) return new ForgeTypeId("revit.local.shared:" + SharedGuid.Value.ToString("N"));
            return new ForgeTypeId("revit.local.parameter:" + Name);
        }
    }

    /// <summary>A definition read from (or created in) a shared parameter file.</summary>
    public partial class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string name, ForgeTypeId spec, Guid guid, DefinitionGroup ownerGroup) : base(name, spec)
        {
            GUID = guid;
            OwnerGroup = ownerGroup;
        }

        public Guid GUID { get; }
        public DefinitionGroup OwnerGroup { get; }
        public string Description { get; set; } = string.Empty;
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
        public bool HideWhenNoValue { get; set; }
        internal string DataCategory { get; set; } = string.Empty;
        internal override Guid? SharedKey => GUID;
    }

    public abstract partial class Binding { }

    public abstract partial class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) { Categories = categories ?? new CategorySet(); }
        public CategorySet Categories { get; set; }

        internal abstract bool Covers(Element element);
    }

    public partial class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories) : base(categories) { }
        internal override bool Covers(Element element)
            => element is not ElementType && element.Category is not null && Categories.Contains(element.Category);
    }

    /// <summary>The document's parameter bindings. Binding a definition gives every instance of the bound
    /// categories the parameter; new elements get it when they are added.</summary>
    public partial class BindingMap
    {
        private sealed class Entry
        {
            public InternalDefinition Definition;
            public ElementBinding Binding;
            public ForgeTypeId Group;
        }

        private readonly Document _document;
        private readonly List<Entry> _entries = new List<Entry>();

        internal BindingMap(Document document) { _document = document; }

        private Entry Find(Definition key) => _entries.FirstOrDefault(e => Definition.Same(e.Definition, key));

        public Binding this[Definition key] => key is null ? null : Find(key)?.Binding;

        public bool Insert(Definition key, Binding item, ForgeTypeId groupTypeId)
        {
            _document.EnsureModifiable();
            if (key is null || item is not ElementBinding binding) throw new Autodesk.Revit.Exceptions.ArgumentException("A definition and an instance binding are needed.");
            if (Find(key) is not null) return false;
            var entry = new Entry { Definition = Resolve(key), Binding = Snapshot(binding), Group = groupTypeId ?? GroupTypeId.Data };
            entry.Definition.Group = entry.Group;
            _entries.Add(entry);
            _document.Record(() => _entries.Remove(entry));
            Apply(entry);
            return true;
        }

        public bool ReInsert(Definition key, Binding item, ForgeTypeId groupTypeId)
        {
            _document.EnsureModifiable();
            var entry = Find(key);
            if (entry is null) return Insert(key, item, groupTypeId);
            if (item is not ElementBinding binding) throw new Autodesk.Revit.Exceptions.ArgumentException("An instance binding is needed.");
            var oldBinding = entry.Binding;
            var oldGroup = entry.Group;
            entry.Binding = Snapshot(binding);
            entry.Group = groupTypeId ?? oldGroup;
            _document.Record(() => { entry.Binding = oldBinding; entry.Group = oldGroup; });
            foreach (var element in _document.Elements.Where(e => !entry.Binding.Covers(e)))
                element.RemoveParametersRecorded(p => Definition.Same(p.Definition, entry.Definition));
            Apply(entry);
            return true;
        }

        /// <summary>Drops the definition's bindings and its parameters from every element.</summary>
        internal void RemoveDefinition(Definition definition)
        {
            foreach (var entry in _entries.Where(e => Definition.Same(e.Definition, definition)).ToList())
            {
                var index = _entries.IndexOf(entry);
                _entries.RemoveAt(index);
                _document.Record(() => _entries.Insert(Math.Min(index, _entries.Count), entry));
            }
            foreach (var element in _document.Elements)
                element.RemoveParametersRecorded(p => Definition.Same(p.Definition, definition));
        }

        /// <summary>Gives a newly added element the parameters bound to its category.</summary>
        internal void ApplyTo(Element element)
            => element.AddMissingParameters(_entries.Where(e => e.Binding.Covers(element)).Select(e => e.Definition));

        private void Apply(Entry entry)
        {
            foreach (var element in _document.Elements.Where(entry.Binding.Covers))
                element.AddMissingParameters(new[] { entry.Definition });
        }

        private static ElementBinding Snapshot(ElementBinding binding)
        {
            var categories = new CategorySet();
            foreach (var c in binding.Categories) categories.Insert(c);
            return new InstanceBinding(categories);
        }

        private InternalDefinition Resolve(Definition key)
        {
            if (key is InternalDefinition internalDefinition) return internalDefinition;
            return SharedParameterElement.GetOrCreate(_document, (ExternalDefinition)key).GetDefinition();
        }
    }

    /// <summary>The element a shared parameter has in a document once it is bound or added.</summary>
    public partial class SharedParameterElement : Element
    {
        private InternalDefinition _definition;

        internal SharedParameterElement(Document document, ExternalDefinition definition) : base(document)
        {
            GuidValue = definition.GUID;
            Name = definition.Name;
            _definition = new InternalDefinition(definition.Name, definition.GetDataType(), definition.GUID, Id);
        }

        public Guid GuidValue { get; }
        public InternalDefinition GetDefinition() => IsValidObject ? _definition : null;

        public static SharedParameterElement Lookup(Document document, Guid guid)
            => document.Elements.OfType<SharedParameterElement>().FirstOrDefault(e => e.GuidValue == guid);

        public static SharedParameterElement Create(Document document, ExternalDefinition definition)
        {
            document.EnsureModifiable();
            if (Lookup(document, definition.GUID) is not null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The shared parameter is already in the document.");
            return new SharedParameterElement(document, definition);
        }

        internal static SharedParameterElement GetOrCreate(Document document, ExternalDefinition definition)
            => Lookup(document, definition.GUID) ?? new SharedParameterElement(document, definition);

        internal override void OnDeleted() => Document.ParameterBindings.RemoveDefinition(_definition);
    }

    public partial class Document
    {
        /// <summary>The display unit of a spec (the stand-in's projects are metric); null for none.</summary>
        internal static ForgeTypeId DefaultDisplayUnit(ForgeTypeId spec)
        {
            // The unit depends only on a prefix of the spec id and is the same for every document
            // in this stub, whereas Revit takes a parameter's display unit from the document's
            // Units settings.
            if (spec is null || spec.Empty()) return null;
            var id = spec.TypeId;
            if (id.StartsWith(SpecTypeId.Length.TypeId.Split('-')[0]) || id.StartsWith("autodesk.spec.aec.piping:pipeSize")) return UnitTypeId.Millimeters;
            if (id.StartsWith("autodesk.spec.aec:area")) return UnitTypeId.SquareMeters;
            if (id.StartsWith("autodesk.spec.aec:volume")) return UnitTypeId.CubicMeters;
            if (id.StartsWith("autodesk.spec.aec:angle")) return UnitTypeId.Degrees;
            if (id.StartsWith("autodesk.spec.aec:number")) return UnitTypeId.General;
            if (id.StartsWith("autodesk.spec.aec.hvac:heatingLoad") || id.StartsWith("autodesk.spec.aec.hvac:coolingLoad")
                || id.StartsWith("autodesk.spec.aec.hvac:power") || id.StartsWith("autodesk.spec.aec.electrical:power")) return UnitTypeId.Watts;
            if (id.StartsWith("autodesk.spec.aec.hvac:temperature")) return UnitTypeId.Celsius;
            if (id.StartsWith("autodesk.spec.aec.hvac:airFlow")) return UnitTypeId.CubicMetersPerHour;
            if (id.StartsWith("autodesk.spec.aec.hvac:factor")) return UnitTypeId.Percentage;
            if (id.StartsWith("autodesk.spec.aec.electrical:frequency")) return UnitTypeId.Hertz;
            if (id.StartsWith("autodesk.spec.aec.electrical:potential")) return UnitTypeId.Volts;
            if (id.StartsWith("autodesk.spec.aec.electrical:current")) return UnitTypeId.Amperes;
            if (id.StartsWith("autodesk.spec.aec.structural:mass")) return UnitTypeId.Kilograms;
            return null;
        }
    }
}
