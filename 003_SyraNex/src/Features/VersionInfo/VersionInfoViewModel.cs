using System;
using System.IO;
using System.Reflection;
using System.Text;

using AlriDex.Common;
using AlriDex.WPF;

namespace SyraNex.Features.VersionInfo
{
    public class VersionInfoViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // システム
        public static string VersionInfo
        {
            get
            {
                string line = "";

                System.Reflection.Assembly asm = Application.Assembly;
                System.Reflection.AssemblyName assemblyName = Application.AssemblyName;
                line += Application.Title + Environment.NewLine +
                        "Version " + assemblyName.Version.ToString() + Environment.NewLine +
                        Environment.NewLine +
                        ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(asm, typeof(AssemblyCopyrightAttribute))).Copyright;

                return line;
            }
        }
        // ライセンス
        public static string LicenseInfo
        {
            get
            {
                return
                    licenseType + Environment.NewLine +
                    licenseStatus + Environment.NewLine +
                    licensePeriod + Environment.NewLine +
                    Environment.NewLine +
                    companyName + Environment.NewLine +
                    userName + Environment.NewLine +
                    productKey + Environment.NewLine +
                    Environment.NewLine +
                    note;
            }
            set
            {
            }
        }
        private static string licenseType
        {
            get
            {
                return CommonParams.ライセンス_種類.GetMessage(Application.LicenseManager.GetLicenseTypeText());
            }
        }
        private static string licenseStatus
        {
            get
            {
                return CommonParams.ライセンス_状況.GetMessage(Application.LicenseManager.GetLicenseStatusText());
            }
        }
        private static string licensePeriod
        {
            get
            {
                logger.Info(LogUtility.GetStartLog(""));
                string period = null;

                logger.DebugFormat("LicenseManager.ContractRemainderDays：{0}", Application.LicenseManager.ContractRemainderDays);

                // A non-negative day count shows the count and end date, e.g. 30 gives today plus
                // 30 in the configured date format, then a trial or subscription suffix. A
                // negative count shows "-", and either result follows the period label.
                if (Application.LicenseManager.ContractRemainderDays >= 0)
                {
                    period = CommonParams.ライセンス_残り期間.GetMessage(Application.LicenseManager.ContractRemainderDays.ToString(), DateTime.Today.AddDays(Application.LicenseManager.ContractRemainderDays).ToString(CommonParams.表示形式_年月日.GetMessage()));
                    logger.DebugFormat("LicenseManager.IsTrialUser:{0} ", Application.LicenseManager.IsTrialUser);
                    if (Application.LicenseManager.IsTrialUser)
                    {
                        period += CommonParams.ライセンス_体験版.GetMessage();
                    }
                    else
                    {
                        period += CommonParams.ライセンス_サブスクリプション契約.GetMessage();
                    }
                }
                else
                {
                    period = "-";
                }
                logger.Info(LogUtility.GetEndLog(""));

                return CommonParams.ライセンス期間.GetMessage() + period;
            }
        }
        /// <summary>
        /// Get-only auto-properties with initializers are evaluated once, during static
        /// initialization, so later license changes are not reflected, unlike the computed getters
        /// above.
        /// </summary>
        private static string companyName { get; } = CommonParams.バージョン情報_組織名.GetMessage(Application.LicenseManager.CompanyName);
        private static string userName { get; } = CommonParams.バージョン情報_名前.GetMessage(Application.LicenseManager.UserName);
        private static string productKey { get; } = CommonParams.バージョン情報_プロダクトキー.GetMessage(Application.LicenseManager.ProductKey);
        private static string note
        {
            get
            {
                // The text at this path is read as UTF-8 only when File.Exists reports a file
                // there; otherwise the note part is empty.
                string path = Path.GetDirectoryName(Application.Assembly.Location);
                if (File.Exists(path))
                {
                    return File.ReadAllText(path, Encoding.UTF8);
                }
                return "";
            }
        }


    }
}
