/*
 * Builds one exported unit per data type, with a sequential id from RootProcess, the spec label as
 * Type, the unit type id as Name and the symbol label as Value. The symbol comes from the
 * document's format options, or from the unit XML file when those give none. For modifiable specs,
 * it also copies the document's format options into ParameterProcess.Units with grouping and
 * symbol turned off. The XML file is loaded once into a static document and reused by later
 * instances.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web.Script.Serialization;
using System.Xml;
using Autodesk.Revit.DB;

namespace SyraNex
{
    public class UnitProcess : Unit
    {
        /// <summary>
        /// 単位定義（統括）ファイル
        /// </summary>
        [ScriptIgnore]
        private static XmlDocument _unitData;

        public UnitProcess():base()
        {
        }

        public UnitProcess(ForgeTypeId unitTypeId, ForgeTypeId specTypeId)
        {
            #region 単位定義ファイル読込
            if (_unitData == null)
            {
                var xmlPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                _unitData = new XmlDocument();
                _unitData.Load(SystemData.ConfigParam("UnitFileName"));
            }
            #endregion

            #region 単位系情報
            Id = RootProcess.Object.UnitId.ToString("D");
            RootProcess.Object.UnitId++;
            Type = LabelUtils.GetLabelForSpec(specTypeId);
            Name = unitTypeId.TypeId;

            var formatOptions =
                RootProcess.Object.Document.GetUnits().GetFormatOptions(specTypeId);

            // The symbol must be read before the block below, which clears it from the options.
            var symbolTypeId = formatOptions.GetSymbolTypeId();

            if (Units.IsModifiableSpec(specTypeId))
            {
                formatOptions.UseDefault = false;
                formatOptions.UseDigitGrouping = false;
                formatOptions.SetSymbolTypeId(new ForgeTypeId(""));
                ParameterProcess.Units.SetFormatOptions(specTypeId, formatOptions);
            }

            if (symbolTypeId.TypeId == "") symbolTypeId = GetUnitSymbolId(unitTypeId);

            if (symbolTypeId.TypeId != "") Value = LabelUtils.GetLabelForSymbol(symbolTypeId);
            else Value = "";
            #endregion
        }

        /// <summary>
        /// 単位系よりシンボル作成
        /// </summary>
        /// <param name="unitTypeId"></param>
        /// <returns></returns>
        private ForgeTypeId GetUnitSymbolId(ForgeTypeId unitTypeId)
        {
            var data = "";
            if (unitTypeId.TypeId != "")
            {
                // Finds the Unit element whose Type attribute equals the unit id and returns its
                // Symbol attribute. An empty id or no match gives an empty ForgeTypeId, so Value
                // stays empty.
                var nodeName = "/Units/Unit[@Type='" + unitTypeId.TypeId + "']";
                var parentNode = _unitData.SelectSingleNode(nodeName);
                if (parentNode != null)
                    data = ((XmlElement)parentNode).GetAttribute("Symbol");
            }
            return new ForgeTypeId(data);
        }
    }
}
