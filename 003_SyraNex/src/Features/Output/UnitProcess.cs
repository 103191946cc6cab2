/*
 * Creates a unit record for one spec, with a sequential id, the spec label, the unit type id and a
 * display symbol. The symbol comes from the document's format options, or else from an XML table
 * loaded once from a file beside the assembly. For specs that can be modified, it also writes
 * symbol-free format options into ParameterProcess.Units.
 */
using Autodesk.Revit.DB;
using System.IO;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Xml;
namespace SyraNex.Features.Output
{
	public class UnitProcess : Unit
	{
		[JsonIgnore]
		private static XmlDocument _unitData;

		public UnitProcess() { }

		public UnitProcess(ForgeTypeId unitTypeId, ForgeTypeId specTypeId)
		{
			if(_unitData == null)
			{
				var assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				_unitData = new XmlDocument();
				_unitData.Load(Path.Combine(assemblyPath, SystemData.ConfigParam("UnitFileName")));
			}
			Id = RootProcess.Object.UnitId.ToString("D");
			RootProcess.Object.UnitId++;
			Type = LabelUtils.GetLabelForSpec(specTypeId);
			Name = unitTypeId.TypeId;
			var options = RootProcess.Object.Document.GetUnits().GetFormatOptions(specTypeId);
			// The symbol is read before the options are altered, so clearing the symbol below does
			// not empty the value.
			var utId = options.GetSymbolTypeId();
			if(Autodesk.Revit.DB.Units.IsModifiableSpec(specTypeId))
			{
				options.UseDefault = false;
				options.UseDigitGrouping = false;
				options.SetSymbolTypeId(new(""));
				ParameterProcess.Units.SetFormatOptions(specTypeId, options);
			}
			if(utId.TypeId == "")
			{
				utId = GetUnitSymbolId(unitTypeId);
			}
			if(utId.TypeId != "")
			{
				Value = LabelUtils.GetLabelForSymbol(utId);
			}
			else
			{
				Value = "";
			}
		}

		private ForgeTypeId GetUnitSymbolId(ForgeTypeId unitTypeId)
		{
			var sId = "";
			if(unitTypeId.TypeId != "")
			{
				// Looks up the Unit node whose Type attribute equals the unit type id; no match,
				// or an empty id, yields an empty symbol id.
				var symbolNode = _unitData.SelectSingleNode("/Units/Unit[@Type='" + unitTypeId.TypeId + "']") as XmlElement;
				if (symbolNode != null)
				{
					sId = symbolNode.GetAttribute("Symbol");
				}
			}
			return new ForgeTypeId(sId);
		}
	}
}
