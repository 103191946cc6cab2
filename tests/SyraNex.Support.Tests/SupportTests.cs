/*
 * Runs support features directly against the built assembly, without opening any window or message
 * box. One test writes a licence entry to HKLM, drives activation and release through
 * LicenseManager, and then deletes the entry. Another checks the version text. A third checks that
 * the command classes and the ribbon configuration list match in both directions.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using SyraNex.Features.VersionInfo;
using Xunit;

namespace SyraNex.Support.Tests
{
    // The support jobs of 003 as the commands reach them; no window or message box is opened.
    public class SupportTests
    {
        /// <summary>
        /// This resolves to the Config folder next to the application assembly, so the build must
        /// copy SyraNexSystem.xml there.
        /// </summary>
        private static readonly string ConfigDir = Path.Combine(Path.GetDirectoryName(Application.Assembly.Location), "Config");

        [Theory]
        [InlineData("LicenseID")]
        [InlineData("Online")]
        public void ActivationAndReleaseEndRefused(string licenseType)
        {
            // An installed licence with a product key, as the installer leaves it under HKLM.
            const string company = "SyraNexSupportTests";
            // The path repeats the company and product strings that are passed to LicenseManager
            // below.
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
                // After a refused activation, the remaining contract days are expected to be
                // negative.
                Assert.True(manager.ContractRemainderDays < 0);
                manager.ReleaseLicense();
                Assert.False(manager.IsLicense);
            }
            finally
            {
                // Passing false stops a missing key from throwing, so cleanup can never hide the
                // test's own failure.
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
            // Elements marked mode="debug" are skipped. A missing command attribute casts to null
            // and is dropped.
            var commands = XDocument.Load(Path.Combine(ConfigDir, "SyraNexSystem.xml"))
                .Descendants("menu").Descendants().Where(e => (string)e.Attribute("mode") != "debug").Select(e => (string)e.Attribute("command")).Where(c => c != null).ToList();
            Type[] types;
            // If some types fail to load, the test keeps the ones that did load instead of
            // failing.
            try { types = Application.Assembly.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }   // windows need WPF, which Mono lacks
            var classes = types.Where(IsCommand).Select(t => t.FullName).ToList();

            // This guards against an empty type scan, which would make the next check pass
            // trivially.
            Assert.Contains("SyraNex.cmdWriteSharedParameters", classes);
            // A command class reachable only from a debug menu entry fails here, because debug
            // entries were excluded above.
            Assert.Empty(classes.Except(commands));
            Assert.Empty(commands.Where(c => Application.Assembly.GetType(c) == null));
        }

        private static bool IsCommand(Type type)
        {
            // Only concrete implementers count, so abstract command bases need no ribbon entry.
            try { return typeof(Autodesk.Revit.UI.IExternalCommand).IsAssignableFrom(type) && !type.IsAbstract; }
            catch (TypeLoadException) { return false; }   // a view model or window holding WPF types
        }
    }
}
