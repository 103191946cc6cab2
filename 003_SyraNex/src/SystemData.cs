using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace SyraNex
{
    /// <summary>
    /// The program's two XML settings: the system XML shipped beside the add-in
    /// (Config\SyraNexSystem.xml: ribbon, libraries, system parameters) and the user config
    /// (SyraNexData.xml under the user's local application data, first copied from the default
    /// Config\SyraNexData.xml). Both are held statically once an instance has been built.
    /// </summary>
    public class SystemData
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const string SystemFileName = "SyraNexSystem.xml";
        private const string ConfigFileName = "SyraNexData.xml";

        private static XmlDocument systemDocument;
        private static XmlDocument configDocument;
        private static string configFilePath;

        /// <summary>
        /// Loads both files. A missing or unreadable file leaves IsOk false; the error is logged
        /// and the caller stops (Revit then reports the failed start over its main window).
        /// </summary>
        public SystemData(IntPtr ownerWindowHandle)
        {
            IsOk = false;
            try
            {
                string configDir = Path.Combine(ExecutePath, Properties.Settings.Default.ConfigDirName);
                var system = new XmlDocument();
                system.Load(Path.Combine(configDir, SystemFileName));

                string userDir = Application.AppDataDirectory;
                string userFile = Path.Combine(userDir, ConfigFileName);
                if (!File.Exists(userFile))
                {
                    Directory.CreateDirectory(userDir);
                    File.Copy(Path.Combine(configDir, ConfigFileName), userFile);
                }
                var config = new XmlDocument();
                config.Load(userFile);

                systemDocument = system;
                configDocument = config;
                configFilePath = userFile;
                IsOk = true;
            }
            catch (Exception ex)
            {
                logger.Error("SystemData could not be loaded.", ex);
            }
        }

        public static bool IsOk { get; private set; }

        /// <summary>The folder of the add-in assembly.</summary>
        public static string ExecutePath => Path.GetDirectoryName(typeof(SystemData).Assembly.Location);

        public static string AppName => SystemParam("AppName");

        /// <summary>The value of parameters/parameter[@name] in the system XML; "" when absent.</summary>
        public static string SystemParam(string name)
        {
            return ParameterValue(systemDocument, name);
        }

        /// <summary>The value of parameters/parameter[@name] in the user config; "" when absent.</summary>
        public static string ConfigParam(string name)
        {
            return ParameterValue(configDocument, name);
        }

        public static XmlElement SystemSelectElement(string[] path)
        {
            return XmlDef.SelectElement(systemDocument.DocumentElement, path);
        }

        public static XmlNodeList SystemSelectElements(string[] path)
        {
            return XmlDef.SelectElements(systemDocument.DocumentElement, path);
        }

        public static XmlElement ConfigSelectElement(params string[] path)
        {
            return XmlDef.SelectElement(configDocument.DocumentElement, path);
        }

        /// <summary>A new element of the user config, not yet placed in it.</summary>
        public static XmlElement CreateConfigElement(string name)
        {
            return configDocument.CreateElement(name);
        }

        /// <summary>Sets parameters/parameter[@name]/@value in the user config, adding the parameter when missing.</summary>
        public static void SetParameterToConfig(string name, string value)
        {
            XmlElement parameters = ConfigSelectElement("parameters");
            XmlElement parameter = XmlDef.SelectElement(parameters, "parameter" + XmlDef.CreateAttString("name", name));
            if (parameter == null)
            {
                parameter = CreateConfigElement("parameter");
                parameter.SetAttribute("name", name);
                parameters.AppendChild(parameter);
            }
            parameter.SetAttribute("value", value ?? "");
        }

        public static void SaveConfigData()
        {
            configDocument.Save(configFilePath);
        }

        private static string ParameterValue(XmlDocument document, string name)
        {
            XmlElement parameter = XmlDef.SelectElement(document.DocumentElement, "parameters", "parameter" + XmlDef.CreateAttString("name", name));
            return parameter?.GetAttribute("value") ?? "";
        }
    }
}
