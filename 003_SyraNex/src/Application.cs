using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Belnedex.Revit.Domain.Dto;

namespace SyraNex
{
    /// <summary>
    /// The add-in's own state shared by the start-up and the commands: Revit version, web
    /// configuration, resource folder, licence manager and program information.
    /// </summary>
    public static class Application
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static Assembly Assembly { get; } = typeof(Application).Assembly;

        public static AssemblyName AssemblyName => Assembly.GetName();

        public static string Title => Constants.Constants.ApplicationName;

        public static Version ProgramVersion => AssemblyName.Version;

        public static string RevitVersionNumber { get; private set; }

        /// <summary>Revit's main window, the owner of the dialogs the program opens itself.</summary>
        public static IntPtr MainWindowHandle { get; set; }

        public static WebConfig WebConfig { get; private set; }

        public static ResourceDirectoryDto ResourceDirectory { get; private set; }

        public static LicenseManager LicenseManager { get; private set; }

        /// <summary>The user's data folder: the AppDataSubDirPath setting under local application data.</summary>
        internal static string AppDataDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            Properties.Settings.Default.AppDataSubDirPath.Replace('\\', Path.DirectorySeparatorChar));

        public static void SetRevitVersionNumber(string versionNumber)
        {
            RevitVersionNumber = versionNumber;
        }

        /// <summary>
        /// Reads the web configuration (Config\SyraNexEnv.config beside the add-in); a missing file
        /// leaves WebConfig null, which the commands report as a missing address.
        /// </summary>
        public static void LoadWebConfig()
        {
            string path = Path.Combine(SystemData.ExecutePath,
                Properties.Settings.Default.ConfigDirName, Properties.Settings.Default.EnvConfigFile);
            WebConfig = File.Exists(path) ? new WebConfig(path) : null;
            logger.DebugFormat("WebConfig：{0} ({1})", path, WebConfig != null);
        }

        /// <summary>
        /// Resources are downloaded from the web config's ResourceSource into a Resources folder under
        /// the user's local application data.
        /// </summary>
        public static void CreateResourceDirectory()
        {
            string output = Path.Combine(AppDataDirectory, "Resources");
            Directory.CreateDirectory(output);
            ResourceDirectory = new ResourceDirectoryDto(WebConfig?.ResourceSource ?? "", output);
        }

        /// <summary>
        /// Creates the licence manager, reads the installed licence and tries the activation for the
        /// start. The custom authority is pointed at the licence server first.
        /// </summary>
        public static void LoadLicenseManager()
        {
            ElreTor.CustomAuthority.LicenseServerDir = WebConfig?.LicenseServerDir;
            LicenseManager = new LicenseManager(WebConfig?.LicenseServerDir ?? "",
                LicenseManager.ContractTypes.サブスクリプション契約,
                "Belnedex System Planning",
                Title,
                ProgramVersion.Major.ToString(),
                "",
                "InstallFolder",
                301,
                301,
                "ProductKeyFirstBlock");
            LicenseManager.LoadData();
            LicenseManager.TryActivate(LicenseManager.ActivatePointTypes.起動時);

            if (LicenseManager.IsLicense)
            {
                LicenseManager.GetAuthority();
                DoUpdateCheckStart();
            }
            if (SyraNexApplication.LicenseButton != null) SyraNexApplication.SetLicenseButtonIcon();
        }

        public static bool IsLicensed()
        {
            return LicenseManager != null && LicenseManager.IsLicense;
        }

        /// <summary>Releases the licence when Revit closes.</summary>
        public static void OnRvtApplicationClosing(object sender, Autodesk.Revit.UI.Events.ApplicationClosingEventArgs eventArgs)
        {
            if (LicenseManager == null) return;
            LicenseManager.ReleaseLicense();
            LicenseManager.Dispose();
            LicenseManager = null;
        }

        public static void DoUpdateCheck()
        {
            if (Features.Common.SupportCommands.UpdateCheck.CanExecute(null))
                Features.Common.SupportCommands.UpdateCheck.Execute(null);
        }

        public static void DoUpdateCheckStart()
        {
            if (Features.Common.SupportCommands.UpdateCheckStart.CanExecute(null))
                Features.Common.SupportCommands.UpdateCheckStart.Execute(null);
        }
    }

    /// <summary>
    /// The web configuration: the addresses the program reaches, read from an appSettings file.
    /// </summary>
    public class WebConfig
    {
        public WebConfig(string path)
        {
            var document = new XmlDocument();
            document.Load(path);
            string Value(string key) => (document.SelectSingleNode($"/configuration/appSettings/add{XmlDef.CreateAttString("key", key)}") as XmlElement)?.GetAttribute("value") ?? "";

            OnlineManualBaseDir = Value("OnlineManualBaseDir");
            UpdateHistoryUrlFormat = Value("UpdateHistoryUrlFormat");
            LicenseServerDir = Value("LicenseServerDir");
            UpdateInfoFileUrl = Value("UpdateInfoFileUrl");
            ParameterListFile = Value("ParameterListFile");
            ResourceSource = Value("ResourceSource");
            ResourceFileDto = new ResourceFileDto(Value("ParameterListFileName"), Value("DummyAcOutdoorFamily"),
                Value("DummyAcIndoorFamily"), Value("DummyVFanFamily"));
        }

        public string OnlineManualBaseDir { get; }
        public string UpdateHistoryUrlFormat { get; }
        public string LicenseServerDir { get; }
        public string UpdateInfoFileUrl { get; }
        public string ParameterListFile { get; }
        public string ResourceSource { get; }
        public ResourceFileDto ResourceFileDto { get; }
    }
}
