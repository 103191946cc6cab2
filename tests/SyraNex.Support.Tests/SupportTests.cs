using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Win32;
using SyraNex.Features.VersionInfo;
using Xunit;

namespace SyraNex.Support.Tests
{
    // The support jobs of 003 as the commands reach them; no window or message box is opened.
    public class SupportTests
    {
        private static readonly string ConfigDir = Path.Combine(Path.GetDirectoryName(Application.Assembly.Location), "Config");

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UpdateCheckReadsTheUpdateInfoFromTheConfiguredServer(bool newerOffered)
        {
            // The element name as SupportCommands builds it for an online licence on Revit 2024.
            Application.SetRevitVersionNumber("2024");
            string name = "B-Loop_Revit_Online_Revit" + Application.RevitVersionNumber;
            var current = Application.ProgramVersion;
            var latest = newerOffered ? new Version(current.Major + 1, 0, 0, 0) : current;
            string body = $"<updateInfo><{name} latestVersion=\"{latest}\" updateTextUrl=\"text\" updateFileUrl=\"file\" /></updateInfo>";

            int port = FreePort();
            string envConfig = Path.Combine(ConfigDir, "SyraNexEnv.config");
            string original = File.ReadAllText(envConfig);
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                var serve = Task.Run(() =>
                {
                    var context = listener.GetContext();
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                    return context.Request.Url.AbsolutePath;
                });
                try
                {
                    // The address is the web config's UpdateInfoFileUrl, which the program reads at start.
                    File.WriteAllText(envConfig, original.Replace("key=\"UpdateInfoFileUrl\" value=\"\"",
                        $"key=\"UpdateInfoFileUrl\" value=\"http://127.0.0.1:{port}/update/UpdateInfo.xml\""));
                    Application.LoadWebConfig();

                    var check = new Belnedex.UpdateCheck.UpdateCheck(name, Application.WebConfig.UpdateInfoFileUrl, Application.ProgramVersion, "");
                    Assert.True(check.CheckStart(false));
                    Assert.Equal("/update/UpdateInfo.xml", serve.Result);
                    Assert.Equal(newerOffered ? latest : null, check.UpdateInfo?.LatestVersion);
                }
                finally
                {
                    File.WriteAllText(envConfig, original);
                    Application.LoadWebConfig();
                }
            }
        }

        [Theory]
        [InlineData("LicenseID")]
        [InlineData("Online")]
        public void ActivationAndReleaseEndRefused(string licenseType)
        {
            // An installed licence with a product key, as the installer leaves it under HKLM.
            const string company = "SyraNexSupportTests";
            using (var key = Registry.LocalMachine.CreateSubKey($@"Software\{company}\B-LOOP\1\Revit\License"))
            {
                key.SetValue("LicenseType", licenseType);
                key.SetValue("ProductKey", "AAAA-BBBB-CCCC-DDDD");
            }
            try
            {
                var manager = new LicenseManager("http://127.0.0.1:1/", LicenseManager.ContractTypes.サブスクリプション契約,
                    company, "B-LOOP", "1", "Revit", "InstallFolder", 301, 301, "ProductKeyFirstBlock");
                manager.LoadData();

                // LicenseGetReleaseCommand: activation at the button, then release.
                manager.TryActivate(LicenseManager.ActivatePointTypes.起動時);
                Assert.False(manager.IsLicense);
                Assert.True(manager.ContractRemainderDays < 0);
                manager.ReleaseLicense();
                Assert.False(manager.IsLicense);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree($@"Software\{company}", false);
            }
        }

        [Fact]
        public void VersionInfoShowsTheAssemblyVersionAndCopyright()
        {
            Application.LoadLicenseManager();   // as at start; the view model reads the licence holder too
            string text = VersionInfoViewModel.VersionInfo;

            Assert.Contains("Version " + typeof(Application).Assembly.GetName().Version, text);
            Assert.Contains("Copyright", text);
        }

        [Fact]
        public void EveryCommandClassIsOnTheShippedRibbon()
        {
            var commands = XDocument.Load(Path.Combine(ConfigDir, "SyraNexSystem.xml"))
                .Descendants("menu").Descendants().Select(e => (string)e.Attribute("command")).Where(c => c != null).ToList();
            Type[] types;
            try { types = Application.Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }   // windows need WPF, which Mono lacks
            var classes = types.Where(IsCommand).Select(t => t.FullName).ToList();

            Assert.Contains("SyraNex.cmdWriteSharedParameters", classes);
            Assert.Empty(classes.Except(commands));
            Assert.Empty(commands.Where(c => Application.Assembly.GetType(c) == null));
        }

        private static bool IsCommand(Type type)
        {
            try { return typeof(Autodesk.Revit.UI.IExternalCommand).IsAssignableFrom(type) && !type.IsAbstract; }
            catch (TypeLoadException) { return false; }   // a view model or window holding WPF types
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
