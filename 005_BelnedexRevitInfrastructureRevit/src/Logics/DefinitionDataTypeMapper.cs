/*
 * Maps a Revit parameter definition to a domain data type. The choice starts from either the
 * storage kind or a data-type name string. Numeric cases in both public overloads go to one shared
 * matcher that reads the prefix of the definition's spec id. The matcher tests prefixes in a fixed
 * order and falls back to Number.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Infrastructure.Revit.Logics
{
  public static class DefinitionDataTypeMapper
  {
    /// <summary>
    /// Integer and Double storage go through the spec-id matcher. String and every other storage
    /// kind, such as ElementId, map to String without reading the definition.
    /// </summary>
    public static DomainParamDataType ToDomainDataType(Autodesk.Revit.DB.Definition rvtDefinition, StorageType storageType)
    {
      switch (storageType)
      {
        case Autodesk.Revit.DB.StorageType.Integer:
          return ToDomainNumDataType(rvtDefinition.GetDataType());
        case Autodesk.Revit.DB.StorageType.Double:
          return ToDomainNumDataType(rvtDefinition.GetDataType());
        case Autodesk.Revit.DB.StorageType.String:
          return DomainParamDataType.String;
        default:
          return DomainParamDataType.String;
      }
    }

    /// <summary>
    /// Only the exact lowercase strings "string" and "bool" map to String. Any other value,
    /// including null, is treated as numeric and resolved from the definition's spec id.
    /// </summary>
    public static DomainParamDataType ToDomainDataType(Autodesk.Revit.DB.Definition rvtDefinition, string parameterDataType)
    {
      switch (parameterDataType)
      {
        case "string":
          { return DomainParamDataType.String; }
        case "bool":
          { return DomainParamDataType.String; }
        default:
          return ToDomainNumDataType(rvtDefinition.GetDataType());
      }
    }

    /// <summary>
    /// Prefixes are tried top to bottom and the first hit wins. Heating load, cooling load and
    /// electrical power all become Capacity, and pipe size joins length as Dimension. For example,
    /// an id starting with "autodesk.spec.aec.hvac:airFlow" gives FlowVolume.
    /// </summary>
    private static DomainParamDataType ToDomainNumDataType(Autodesk.Revit.DB.ForgeTypeId typeId)
    {
      var typeName = typeId.TypeId;
      if (typeName.StartsWith("autodesk.spec.aec.hvac:heatingLoad"))
      {
        return DomainParamDataType.Capacity;
      }
      else if (typeName.StartsWith("autodesk.spec.aec.hvac:coolingLoad"))
      {
        return DomainParamDataType.Capacity;
      }
      else if (typeName.StartsWith("autodesk.spec.aec.hvac:temperature"))
      {
        return DomainParamDataType.Temperature;
      }
      else if (typeName.StartsWith("autodesk.spec.aec.hvac:airFlow"))
      {
        return DomainParamDataType.FlowVolume;
      }
      else if (typeName.StartsWith("autodesk.spec.aec.hvac:factor"))
      {
        return DomainParamDataType.Percent;
      }
      else if (typeName.StartsWith("autodesk.spec.aec.piping:pipeSize"))
      {
        return DomainParamDataType.Dimension;
      }
      else if (typeName.StartsWith("autodesk.spec.aec.electrical:power"))
      {
        return DomainParamDataType.Capacity;
      }
      else if (typeName.StartsWith("autodesk.spec.aec.electrical:frequency"))
      {
        return DomainParamDataType.Frequency;
      }
      else if (typeName.StartsWith("autodesk.spec.aec.electrical:potential"))
      {
        return DomainParamDataType.Voltage;
      }
      else if (typeName.StartsWith("autodesk.spec.aec.structural:mass"))
      {
        return DomainParamDataType.Weight;
      }
      else if (typeName.StartsWith("autodesk.spec.aec:length"))
      {
        return DomainParamDataType.Dimension;
      }
      else if (typeName.StartsWith("autodesk.spec.aec:number"))
      {
        return DomainParamDataType.Number;
      }

      // An unmatched spec id is reported as Number, the same result as the explicit number prefix.
      return DomainParamDataType.Number;
    }
  }
}
