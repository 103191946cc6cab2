/*
 * Stores and reads one JSON-serialized value per Revit element in extensible storage. The value
 * sits in a string-to-string map field under a fixed key. A static constructor finds or builds the
 * schema. Read and Write both use GetDictionary, which returns an empty map when the element has
 * no valid entity. Write reads the existing map, replaces the one key and sets a fresh entity, so
 * other keys already in the map are kept.
 */
using Autodesk.Revit.DB.ExtensibleStorage;
using Belnedex.Revit.Domain.Services.ExtendedStorage;
using System;
using System.Collections.Generic;

namespace Belnedex.Revit.Infrastructure.Revit.Services.ExtendedStorage
{
  public class ExtendedStorageRepository : IStorageReader, IStorageWriter
  {
    private static readonly Guid _schemaGuid = Guid.Parse("E0C81177-2469-49AC-980A-F741C65094CD");
    private static readonly string _schemaName = "ZALDADEX";
    private static readonly string _vendorID = "ZALDADEX";
    private static readonly string _fieldName = "ZALDADEXExtendedStorageFiled";

    private static readonly string _blfrReferenceKey = "BL4R";

    private static Schema _revitSchema;

    private Autodesk.Revit.DB.Element _element;

    /// <summary>
    /// The schema is looked up or built once per process, and every element uses the same GUID and field.
    /// </summary>
    static ExtendedStorageRepository()
    {
      _revitSchema = Schema.Lookup(_schemaGuid);
      if (_revitSchema != null)
      {
        return;
      }

      var builder = new SchemaBuilder(_schemaGuid);
      // Vendor access levels limit reading and writing to add-ins that carry the same vendor id.
      builder.SetReadAccessLevel(AccessLevel.Vendor);
      builder.SetWriteAccessLevel(AccessLevel.Vendor);
      builder.SetSchemaName(_schemaName);
      builder.SetVendorId(_vendorID);
      builder.AddMapField(_fieldName, typeof(string), typeof(string));

      _revitSchema = builder.Finish();
    }

    public ExtendedStorageRepository(Autodesk.Revit.DB.Element element)
    {
      _element = element;
    }

    /// <summary>
    /// ExtendedStorageから取得します
    /// </summary>
    public T Read<T>()
    {
      var dictionary = GetDictionary();
      if (!dictionary.ContainsKey(_blfrReferenceKey))
      {
        // With no stored key, Read returns default(T), for example null for a class or 0 for int.
        return default;
      }

      // Deserialize throws when the stored JSON does not fit T.
      return System.Text.Json.JsonSerializer.Deserialize<T>(dictionary[_blfrReferenceKey]);
    }

    /// <summary>
    /// ExtendedStorageに登録します
    /// </summary>
    public void Write<T>(T value)
    {
      var json = System.Text.Json.JsonSerializer.Serialize(value);
      var dictionary = GetDictionary();
      dictionary[_blfrReferenceKey] = json;

      var entity = new Entity(_revitSchema);
      entity.Set(_fieldName, dictionary);
      // SetEntity replaces the element's entity for this schema and modifies the document, so it
      // needs an open transaction.
      _element.SetEntity(entity);
    }

    private IDictionary<string, string> GetDictionary()
    {
      var entity = _element.GetEntity(_revitSchema);

      if (entity == null || !entity.IsValid())
      {
        return new Dictionary<string, string>();
      }

      return entity.Get<IDictionary<string, string>>(_fieldName);
    }
  }
}
