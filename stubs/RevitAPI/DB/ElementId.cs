// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// ElementId and ForgeTypeId: plain value holders with equality.
using System;

namespace Autodesk.Revit.DB
{
    /// <summary>Identifies an element inside one document; -1 is the invalid id.</summary>
    public partial class ElementId : IEquatable<ElementId>
    {
        private readonly long _value;

        public ElementId(int id) { _value = id; }
        public ElementId(long id) { _value = id; }
        public ElementId(BuiltInParameter parameterId) { _value = (int)parameterId; }
        public ElementId(BuiltInCategory categoryId) { _value = (int)categoryId; }

        public static ElementId InvalidElementId => new ElementId(-1);

        public long Value => _value;

        public bool Equals(ElementId other) => other is not null && other._value == _value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => _value.GetHashCode();
        public override string ToString() => _value.ToString();

        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    /// <summary>A typed string id such as "autodesk.spec.aec:length-2.0.0"; empty means none.</summary>
    public partial class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId() : this(string.Empty) { }
        public ForgeTypeId(string typeId) { TypeId = typeId ?? string.Empty; }

        public string TypeId { get; }

        /// <summary>Here an id counts as valid when it names something (is not empty).</summary>
        public bool IsValidObject => !string.IsNullOrEmpty(TypeId);
        public bool Empty() => string.IsNullOrEmpty(TypeId);

        public bool Equals(ForgeTypeId other) => other is not null && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public override string ToString() => TypeId;

        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }
}
