// Part of the plain stand-in for the Revit API (Autodesk.Revit.DB): units and format options as the
// SyraNex export (003 Features/Output) reads them. Values are written as they are held (no unit
// conversion); digit grouping and the symbol follow the options that were set.
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public enum UnitSystem { Metric, Imperial }
    public enum DisplayUnit { METRIC, IMPERIAL }

    public static partial class ParameterTypeId
    {
        public static ForgeTypeId MaterialIdParam { get; } = new ForgeTypeId("autodesk.parameter:materialIdParam-1.0.0");
    }

    public partial class FormatOptions
    {
        public bool UseDefault { get; set; } = true;
        public bool UseDigitGrouping { get; set; }
        public bool UsePlusPrefix { get; set; }
        private ForgeTypeId symbolTypeId = new ForgeTypeId();
        public ForgeTypeId GetSymbolTypeId() { return symbolTypeId; }
        public void SetSymbolTypeId(ForgeTypeId id) { symbolTypeId = id ?? new ForgeTypeId(); }
        public FormatOptions Clone() { return (FormatOptions)MemberwiseClone(); }
    }

    public partial class FormatValueOptions
    {
        public bool AppendUnitSymbol { get; set; }
        private FormatOptions formatOptions;
        /// <summary>Options that stand in for the units' own when a value is formatted.</summary>
        public void SetFormatOptions(FormatOptions options) { formatOptions = options?.Clone(); }
        public FormatOptions GetFormatOptions() { return formatOptions; }
    }

    public partial class Units
    {
        private readonly Dictionary<string, FormatOptions> options = new();
        public Units(UnitSystem unitSystem) { UnitSystem = unitSystem; }
        public UnitSystem UnitSystem { get; }
        /// <summary>A copy, so callers change it without touching the units it came from.</summary>
        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId)
        {
            return options.TryGetValue(specTypeId.TypeId, out var o) ? o.Clone() : new FormatOptions();
        }
        public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions formatOptions) { options[specTypeId.TypeId] = formatOptions.Clone(); }
        /// <summary>Lengths, areas and other measurable specs (not plain numbers) may be formatted.</summary>
        public static bool IsModifiableSpec(ForgeTypeId specTypeId) { return UnitUtils.IsMeasurableSpec(specTypeId); }
    }

    public static partial class UnitUtils
    {
        public static bool IsMeasurableSpec(ForgeTypeId specTypeId) { return specTypeId != null && specTypeId.TypeId.StartsWith("autodesk.spec.aec:"); }
    }

    public static partial class UnitFormatUtils
    {
        public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing, FormatValueOptions options)
        {
            var formatOptions = options?.GetFormatOptions() ?? units.GetFormatOptions(specTypeId);
            string text = value.ToString(formatOptions.UseDigitGrouping ? "#,0.###" : "0.###", CultureInfo.InvariantCulture);
            if (formatOptions.UseDigitGrouping) text = text.Replace(",", " ");
            if (formatOptions.UsePlusPrefix && value > 0) text = "+" + text;
            string symbol = formatOptions.GetSymbolTypeId().TypeId;
            if (options != null && options.AppendUnitSymbol && symbol != "") text += " " + LabelUtils.GetLabelForSymbol(formatOptions.GetSymbolTypeId());
            return text;
        }
    }

    public static partial class LabelUtils
    {
        /// <summary>The label is the part of the id between ':' and '-' (e.g. "m" for the metre symbol).</summary>
        public static string GetLabelForSymbol(ForgeTypeId symbolTypeId) { return LastPart(symbolTypeId); }
    }

    public partial class Document
    {
        public DisplayUnit DisplayUnitSystem { get; set; } = DisplayUnit.METRIC;
        public Units Units { get; set; } = new Units(UnitSystem.Metric);
        public Units GetUnits() { return Units; }
    }
}
