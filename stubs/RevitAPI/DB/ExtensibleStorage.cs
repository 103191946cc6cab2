// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// Extensible storage: schemas built once per process, entities holding field values, stored per element.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public = 1, Vendor = 2, Application = 3 }

    public partial class SchemaBuilder
    {
        private readonly Guid _guid;
        private readonly Dictionary<string, (Type key, Type value)> _fields = new Dictionary<string, (Type, Type)>();

        public SchemaBuilder(Guid guid) { _guid = guid; }

        // The stand-in keeps no schema name, vendor or access levels (nothing reads them back).
        public SchemaBuilder SetSchemaName(string name) => this;
        public SchemaBuilder SetVendorId(string vendorId) => this;
        public SchemaBuilder SetReadAccessLevel(AccessLevel level) => this;
        public SchemaBuilder SetWriteAccessLevel(AccessLevel level) => this;
        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) { _fields[fieldName] = (keyType, valueType); return new FieldBuilder(); }

        /// <summary>Registers the schema for the process; a GUID already registered gives that schema.</summary>
        public Schema Finish()
        {
            var existing = Schema.Lookup(_guid);
            if (existing is not null) return existing;
            var schema = new Schema(_guid, _fields.Keys.ToList());
            Schema.Registry[_guid] = schema;
            return schema;
        }
    }

    public partial class FieldBuilder
    {
    }

    public partial class Schema
    {
        internal static readonly Dictionary<Guid, Schema> Registry = new Dictionary<Guid, Schema>();

        internal Schema(Guid guid, List<string> fields)
        {
            GUID = guid; FieldNames = fields;
        }

        public Guid GUID { get; }
        internal List<string> FieldNames { get; }

        public static Schema Lookup(Guid guid) => Registry.TryGetValue(guid, out var s) ? s : null;
    }

    /// <summary>Values of a schema's fields. Map fields are copied in and out, as the host program does.</summary>
    public partial class Entity
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }

        public Schema Schema { get; }
        public bool IsValid() => Schema is not null;

        public void Set<T>(string fieldName, T value)
        {
            Check(fieldName);
            _values[fieldName] = Copy(value);
        }

        public T Get<T>(string fieldName)
        {
            Check(fieldName);
            return _values.TryGetValue(fieldName, out var v) ? (T)Copy(v) : default;
        }

        private void Check(string fieldName)
        {
            if (Schema is null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
            if (!Schema.FieldNames.Contains(fieldName)) throw new Autodesk.Revit.Exceptions.ArgumentException("The schema has no field " + fieldName);
        }

        private static object Copy(object value)
        {
            if (value is IDictionary<string, string> map) return new Dictionary<string, string>(map);
            return value;
        }

        internal Entity Clone()
        {
            var e = new Entity(Schema);
            foreach (var kv in _values) e._values[kv.Key] = Copy(kv.Value);
            return e;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        private readonly Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();

        /// <summary>The element's entity of the schema, or an invalid entity when it has none.</summary>
        public Entity GetEntity(Schema schema)
            => schema is not null && _entities.TryGetValue(schema.GUID, out var e) ? e.Clone() : new Entity();

        /// <summary>Stores the entity (replacing any of its schema). Needs an open transaction.</summary>
        public void SetEntity(Entity entity)
        {
            Document?.EnsureModifiable();
            if (entity is null || !entity.IsValid()) throw new Autodesk.Revit.Exceptions.ArgumentException("The entity is not valid.");
            var guid = entity.Schema.GUID;
            var had = _entities.TryGetValue(guid, out var old);
            _entities[guid] = entity.Clone();
            Document?.Record(() => { if (had) _entities[guid] = old; else _entities.Remove(guid); });
        }
    }
}
