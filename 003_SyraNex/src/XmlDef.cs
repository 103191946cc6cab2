using System.Xml;

namespace SyraNex
{
    /// <summary>
    /// XPath helpers for the settings XML: a path is given as its steps, each step an element name
    /// optionally followed by a condition made with CreateAttString.
    /// </summary>
    public static class XmlDef
    {
        /// <summary>An attribute condition: ("name", "cmdLicense") gives [@name='cmdLicense'].</summary>
        public static string CreateAttString(string attributeName, string value)
        {
            return "[@" + attributeName + "='" + value + "']";
        }

        /// <summary>The first element at the path below the parent, or null.</summary>
        public static XmlElement SelectElement(XmlElement parent, params string[] path)
        {
            return parent.SelectSingleNode(string.Join("/", path)) as XmlElement;
        }

        /// <summary>The elements at the path below the parent, in document order.</summary>
        public static XmlNodeList SelectElements(XmlElement parent, params string[] path)
        {
            return parent.SelectNodes(string.Join("/", path));
        }
    }
}
