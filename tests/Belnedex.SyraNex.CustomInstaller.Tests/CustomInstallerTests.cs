/*
 * Drives the installer's Install, Commit and Uninstall steps against the local-machine registry to
 * check how the installed-version list under the licence key is kept. Each test creates the
 * licence key first and deletes the whole tree under LicenseRegKeyDir1 in finally, so a failing
 * assertion still removes the keys. A fresh installer is built for each step with only the VERSION
 * parameter set, and all steps share one state hashtable.
 */
using System.Collections;
using System.Configuration.Install;
using Microsoft.Win32;
using Xunit;
using Consts = Belnedex.SyraNex.CustomInstaller.CustomInstaller.Constants;

namespace Belnedex.SyraNex.CustomInstaller.Tests
{
    // Runs against the machine's registry (Mono keeps it in files); the keys are removed again.
    public class CustomInstallerTests
    {
        private static CustomInstaller Installer(string version)
        {
            var installer = new CustomInstaller { Context = new InstallContext() };
            installer.Context.Parameters["VERSION"] = version;   // the setup's custom action parameter
            return installer;
        }

        /// <summary>
        /// Returns the InstalledAddins string, or null when the key is absent; per the assertions
        /// it is a comma-terminated list such as "2024,".
        /// </summary>
        private static string InstalledAddins()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(Consts.LicenseRegKeyPath))
                return key?.GetValue("InstalledAddins") as string;
        }

        [Fact]
        public void CommitRecordsTheVersionAndUninstallRemovesTheKeys()
        {
            Registry.LocalMachine.CreateSubKey(Consts.LicenseRegKeyPath).Close();
            try
            {
                var state = new Hashtable();
                var installer = Installer("2024");
                installer.Install(state);
                installer.Commit(state);
                Installer("2024").Commit(state);   // a second commit of the same version adds nothing
                Assert.Equal("2024,", InstalledAddins());

                // Uninstalling the only listed version must remove the key root entirely, not just
                // the value.
                Installer("2024").Uninstall(state);
                using (var key = Registry.LocalMachine.OpenSubKey(Consts.LicenseRegKeyRoot))
                    Assert.Null(key);
            }
            finally
            {
                // The false argument keeps cleanup from throwing when the uninstall already
                // removed the tree.
                Registry.LocalMachine.DeleteSubKeyTree(Consts.LicenseRegKeyDir1, false);
            }
        }

        [Fact]
        public void UninstallKeepsTheLicenceWhileAnotherVersionIsInstalled()
        {
            Registry.LocalMachine.CreateSubKey(Consts.LicenseRegKeyPath).Close();
            try
            {
                var state = new Hashtable();
                Installer("2023").Install(state);
                Installer("2023").Commit(state);
                Installer("2024").Commit(state);

                // With 2023 and 2024 both committed, removing 2023 must leave "2024," and keep the
                // key.
                Installer("2023").Uninstall(state);
                Assert.Equal("2024,", InstalledAddins());
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(Consts.LicenseRegKeyDir1, false);
            }
        }
    }
}
