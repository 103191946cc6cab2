using System.Collections.Generic;

// The .blpr file's space part as ImportParameterCommand reads it (JavaScriptSerializer, so
// public settable properties and parameterless constructors).
namespace Belnedex.Revit.FromBloop.Model
{
    public class Root
    {
        public List<Space> Spaces { get; set; } = new List<Space>();
    }

    public class Space
    {
        /// <summary>The Revit UniqueId of the space.</summary>
        public string GUID { get; set; } = "";

        public List<ParameterValue> Parameters { get; set; } = new List<ParameterValue>();
    }

    public class ParameterValue
    {
        /// <summary>Built-in parameter name (an <c>OriginalBuiltInParameter</c> member), or another key.</summary>
        public string Key { get; set; } = "";

        /// <summary>Shared parameter GUID, or empty.</summary>
        public string GUID { get; set; } = "";

        public string Name { get; set; } = "";

        public string Value { get; set; } = "";

        /// <summary>"string", "decimal" or "int".</summary>
        public string Type { get; set; } = "";

        public string Unit { get; set; } = "";
    }
}
