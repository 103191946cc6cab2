// Stand-in for Belnedex.LicenseObjects (the maker's classic licence-ID library, not in this tree).
// Licence stand-in: it always refuses. No licence is ever valid, no key is accepted and the wizard
// takes no input.
using System;

namespace Belnedex.LicenseObjects
{
    public enum LicenseModes
    {
        CheckOnly,
    }

    public enum LicenseStatus
    {
        Validity,
        Invalidity,
    }

    public class LicenseState
    {
        public LicenseStatus Status { get; set; } = LicenseStatus.Invalidity;
        public bool LimitNothing { get; set; }
        public DateTime StartDate { get; set; } = DateTime.MinValue;
        public DateTime EndDate { get; set; } = DateTime.MinValue;
    }

    public class License : IDisposable
    {
        public License(string programCompanyName, string programName, string appMajorAndMinorVersion,
            string licenseInfoRegistryKeyName, string installFolderRegValueName, int appNumber,
            string productKeyFirstBlockName, LicenseModes mode)
        {
            ProgramName = programName;
        }

        public string ProgramName { get; }

        /// <summary>Always false: the stand-in holds no licence.</summary>
        public bool IsLicense() => false;

        public LicenseState GetLicenseState() => new LicenseState();

        public string GetLicenseMessage() => "ライセンスが認証されていません。";

        public void Dispose() { }
    }

    /// <summary>The activation wizard; the stand-in takes no key and closes as cancelled.</summary>
    public class LicenseWizard
    {
        public LicenseWizard(License license) { Text = license.ProgramName; }

        public string Text { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog() => System.Windows.Forms.DialogResult.Cancel;
    }
}
