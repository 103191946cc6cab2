/*
 * Converts a Revit parameter into a record of unit id, name, key, shared GUID and display value.
 * Units are created once per data type and cached in RootProcess.UnitDictionary. A type whose unit
 * cannot be built gets a null entry, so the attempt is not repeated. Before formatting, the static
 * Units object receives the document's format options for modifiable specs, with digit grouping
 * and the unit symbol switched off, so numbers are written bare. A parameter without a value gets
 * a null Value.
 */
using System;
using System.Web.Script.Serialization;
using Autodesk.Revit.DB;
using PeldaTo;

namespace SyraNex
{
    public class ParameterProcess : Parameter
    {
        /// <summary>
        /// 単位定義情報
        /// </summary>
        [ScriptIgnore]
        public static Units Units { get; set; }

        public ParameterProcess():base()
        {
        }

        public ParameterProcess(Autodesk.Revit.DB.Parameter parameter)
        {
            var dataType = parameter.Definition.GetDataType();
            // The cache key is the data type's TypeId. A later parameter of the same type reuses
            // the cached unit, or gets an empty Unit when the entry is null.
            if (RootProcess.Object.UnitDictionary.ContainsKey(dataType.TypeId) == false)
            {
                try
                {
                    var unit = new UnitProcess(parameter.GetUnitTypeId(), dataType);
                    RootProcess.Object.Units.Add(unit);
                    RootProcess.Object.UnitDictionary.Add(dataType.TypeId, unit);
                    Unit = unit.Id;
                }
                catch (Exception)
                {
                    // When UnitProcess throws, nothing is added to RootProcess.Units; only the
                    // null cache entry is stored.
                    RootProcess.Object.UnitDictionary.Add(dataType.TypeId, null);
                    Unit = "";
                }
            }
            else
            {
                var unit = RootProcess.Object.UnitDictionary[dataType.TypeId];
                if (unit == null) Unit = "";
                else Unit = unit.Id;
            }

            Name = parameter.Definition.Name;
            if (parameter.Definition is InternalDefinition definition)
            {
                try
                {
                    // Built-in parameters are named from the tool's own enum first; when that
                    // has no name or throws, the Revit enum name is used instead.
                    Key =  Enum.GetName(typeof(OriginalBuiltInParameter), (int)definition.BuiltInParameter)
                           ?? Enum.GetName(typeof(BuiltInParameter), definition.BuiltInParameter);
                }
                catch(Exception)
                {
                    Key = Enum.GetName(typeof(BuiltInParameter), definition.BuiltInParameter);
                }
            }
            else
                Key = "";
            if (Autodesk.Revit.DB.Units.IsModifiableSpec(parameter.Definition.GetDataType()))
            {
                var formatOptions =
                    RootProcess.Object.Document.GetUnits().GetFormatOptions(parameter.Definition.GetDataType());
                formatOptions.UseDefault = false;
                formatOptions.UseDigitGrouping = false;
                formatOptions.SetSymbolTypeId(new ForgeTypeId());
                Units.SetFormatOptions(parameter.Definition.GetDataType(), formatOptions);
            }

            string value = "";
            if (parameter.HasValue)
            {
                var formatOption = new FormatValueOptions();
                formatOption.AppendUnitSymbol = false;
                switch (parameter.StorageType)
                {
                    case StorageType.Integer:
                        // Measurable integer specs are formatted like doubles through Units; any
                        // other integer is written as plain digits, so 42 becomes "42".
                        if (UnitUtils.IsMeasurableSpec(parameter.Definition.GetDataType()))
                            value = UnitFormatUtils.Format(Units, parameter.Definition.GetDataType(),
                                (double)parameter.AsInteger(), false, formatOption);
                        else
                            value = parameter.AsInteger().ToString("D");

                        break;
                    case StorageType.Double:
                        value = UnitFormatUtils.Format(Units, parameter.Definition.GetDataType(), parameter.AsDouble(), false,
                            formatOption);
                        break;
                    case StorageType.String:
                        value = parameter.AsString();
                        break;
                    case StorageType.ElementId:
                        // An element reference becomes the target's UniqueId. An id with no
                        // matching element in the document falls back to its integer value, and an
                        // invalid id gives an empty string.
                        if (parameter.AsElementId() == ElementId.InvalidElementId) value = "";
                        else
                        {
                            if (RootProcess.Object.Document.GetElement(parameter.AsElementId()) != null)
                                value = RootProcess.Object.Document.GetElement(parameter.AsElementId()).UniqueId;
                            else
                                value = parameter.AsElementId().IntegerValue.ToString("D");
                        }

                        break;
                    default:
                        break;
                }
            }
            else
                value = null;

            if (parameter.IsShared)
                GUID = parameter.GUID.ToString();
            else
                GUID = "";
            Value = value;
        }

        public override void Dispose()
        {
        }
    }
}
