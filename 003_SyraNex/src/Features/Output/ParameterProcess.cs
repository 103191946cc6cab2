/*
 * Converts a Revit parameter into a record of unit id, name, built-in key, shared GUID and value
 * string. Units are cached per data type in RootProcess.Object.UnitDictionary, and a UnitProcess
 * is created the first time a data type appears. The static Units is the format table for every
 * formatter here and in PointProcess, so it must be assigned before any instance is built.
 */
using Autodesk.Revit.DB;
using System.Text.Json.Serialization;
using PeldaTo.Logics.Constants;

namespace SyraNex.Features.Output
{
	public class ParameterProcess : Parameter
	{
		[JsonIgnore]
		public static Units Units { get; set; }

		public ParameterProcess() { }

		public ParameterProcess(Autodesk.Revit.DB.Parameter parameter)
		{
			var forgeTypeId = parameter.Definition.GetDataType();
			if(RootProcess.Object.UnitDictionary.ContainsKey(forgeTypeId.TypeId) == false)
			{
				try
				{
					var unit = new UnitProcess(parameter.GetUnitTypeId(), forgeTypeId);
					RootProcess.Object.Units.Add(unit);
					RootProcess.Object.UnitDictionary.Add(forgeTypeId.TypeId, unit);
					Unit = unit.Id;
				}
				catch(System.Exception)
				{
					// A failure is cached as null, so later parameters of that data type get an
					// empty unit without a retry.
					RootProcess.Object.UnitDictionary.Add(forgeTypeId.TypeId, null);
					Unit = "";
				}
			}
			else
			{
				var unit = RootProcess.Object.UnitDictionary[forgeTypeId.TypeId];
				if (unit == null)
				{
					Unit = "";
				}
				else
				{
					Unit = unit.Id;
				}
			}
			Name = parameter.Definition.Name;
			var internalDefinition = parameter.Definition as InternalDefinition;
			if(internalDefinition != null)
			{
				// The key is the OriginalBuiltInParameter name for the same integer, or else the
				// BuiltInParameter name; definitions that are not internal get an empty key.
				try
				{
					//ダメもと
					Key = Enum.GetName(typeof(OriginalBuiltInParameter), (int)internalDefinition.BuiltInParameter)
						?? Enum.GetName(typeof(BuiltInParameter), internalDefinition.BuiltInParameter);
				}
				catch
				{
					Key = Enum.GetName(typeof(BuiltInParameter), internalDefinition.BuiltInParameter);
				}
			}
			else
			{
				Key = "";
			}
			// This must run before the formatting below: it writes the document's options for this
			// spec into the static Units, with default use, digit grouping and the symbol switched
			// off.
			if(Autodesk.Revit.DB.Units.IsModifiableSpec(parameter.Definition.GetDataType()))
			{
				var options = RootProcess.Object.Document.GetUnits().GetFormatOptions(parameter.Definition.GetDataType());
				options.UseDefault = false;
				options.UseDigitGrouping = false;
				options.SetSymbolTypeId(new ForgeTypeId());
				Units.SetFormatOptions(parameter.Definition.GetDataType(), options);
			}
			var value = "";
			if(parameter.HasValue)
			{
				FormatValueOptions option = new();
				option.AppendUnitSymbol = false;
				switch (parameter.StorageType)
				{
					case StorageType.Integer:
						if(UnitUtils.IsMeasurableSpec(parameter.Definition.GetDataType()))
						{
							value = UnitFormatUtils.Format(Units, parameter.Definition.GetDataType(), parameter.AsInteger(), false, option);
						}
						else
						{
							// Integers that are not measurable are written as plain decimal text.
							value = parameter.AsInteger().ToString("D");
						}
						break;
					case StorageType.Double:
						value = UnitFormatUtils.Format(Units, parameter.Definition.GetDataType(), parameter.AsDouble(), false, option);
						break;
					case StorageType.String:
						value = parameter.AsString();
						break;
					case StorageType.ElementId:
						if(parameter.AsElementId() == ElementId.InvalidElementId)
						{
							value = "";
						}
						else
						{
							// Elementが本当にないのか確認（ParameterValueでuidで取得しているので、ここでもuidで取得）
							if(RootProcess.Object.Document.GetElement(parameter.AsElementId()) != null)
							{
								value = RootProcess.Object.Document.GetElement(parameter.AsElementId()).UniqueId;
							}
							else
							{
								// If the id no longer resolves to an element, its raw numeric
								// value is written instead of a UniqueId.
								value = parameter.AsElementId().Value.ToString("D");
							}
						}
						break;
				}
			}
			else
			{
				// A parameter with no value gives null, which is kept distinct from the empty
				// string used for an invalid element id.
				value = null;
			}
			if (parameter.IsShared == true)
			{
				GUID = parameter.GUID.ToString();
			}
			else
			{
				GUID = "";
			}
			Value = value;
		}
		public override void Dispose()
		{
		}
	}
}
