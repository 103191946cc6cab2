using AlriDex.Common;
using log4net;
using System;
using System.IO;
using System.Reflection;

namespace SyraNex.ViewModel
{
    public class VersionInfoViewModel : ViewModelBase
    {
        #region クラス内変数
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region プロパティ
        public static string VersionInfo
        {
            get
            {
                string versionInfo = ""
                + Application.Title + Environment.NewLine
                + "Version " + Application.AssemblyName.Version.ToString() + Environment.NewLine
                + Environment.NewLine
                + ((AssemblyCopyrightAttribute) Attribute.GetCustomAttribute(Application.Assembly, typeof(AssemblyCopyrightAttribute))).Copyright;

                return versionInfo;
            }
        }

        public static string LicenseInfo { get {
                return licenseType + Environment.NewLine
                + licenseStatus + Environment.NewLine
                + licensePeriod + Environment.NewLine
                + Environment.NewLine
                + companyName + Environment.NewLine
                + userName + Environment.NewLine
                + productKey + Environment.NewLine
                + Environment.NewLine
                + note; } set { } }
        #endregion

        #region プライベート
        /// <summary>
        /// These three are property initializers, so they are evaluated once, when the class is
        /// first used, and later changes in LicenseManager do not reach them. licenseType,
        /// licenseStatus and licensePeriod instead query LicenseManager on every read.
        /// </summary>
        static private string companyName { get; } = StringUtility.GetMessage(CommonParams.バージョン情報_組織名, Application.LicenseManager.CompanyName);
        static private string userName { get; } = StringUtility.GetMessage(CommonParams.バージョン情報_名前, Application.LicenseManager.UserName);
        static private string productKey { get; } = StringUtility.GetMessage(CommonParams.バージョン情報_プロダクトキー, Application.LicenseManager.ProductKey);

        static private string licenseType { get {
                return StringUtility.GetMessage(CommonParams.ライセンス_種類,
                Application.LicenseManager.GetLicenseTypeText());
            } }

        static private string licenseStatus { get {
                return StringUtility.GetMessage(CommonParams.ライセンス_状況,
                Application.LicenseManager.GetLicenseStatusText());
            } }

        static private string licensePeriod { get {
                logger.Info(LogUtility.GetStartLog(""));

                string licensePeriod = null;

                logger.DebugFormat("LicenseManager.ContractRemainderDays：{0}", Application.LicenseManager.ContractRemainderDays);
                // Negative remaining days show a plain dash with no date or contract suffix; zero
                // still takes the else branch and shows today's date.
                if (Application.LicenseManager.ContractRemainderDays < 0)
                {
                    licensePeriod = "-";
                }
                else
                {
                    // The end date is today plus the remaining days, formatted with the
                    // year-month-day pattern held in messages; for example, 10 remaining days read
                    // on the 5th gives the 15th of the same month, and a trial or subscription
                    // suffix follows.
                    licensePeriod = StringUtility.GetMessage(CommonParams.ライセンス_残り期間, Application.LicenseManager.ContractRemainderDays.ToString(), DateTime.Today.AddDays(Application.LicenseManager.ContractRemainderDays).ToString(StringUtility.GetMessage(CommonParams.表示形式_年月日)));
                    logger.DebugFormat("LicenseManager.IsTrialUser:{0} ", Application.LicenseManager.IsTrialUser);
                    if (Application.LicenseManager.IsTrialUser)
                    {
                        licensePeriod += StringUtility.GetMessage(CommonParams.ライセンス_体験版);
                    }
                    else
                    {
                        licensePeriod += StringUtility.GetMessage(CommonParams.ライセンス_サブスクリプション契約);
                    }
                }

                logger.Info(LogUtility.GetEndLog(""));

                // The period label is prefixed in both cases, including the dash.
                return StringUtility.GetMessage(CommonParams.ライセンス期間) + licensePeriod;
            } }

        static private string note { get {
                string noteFilePath = Path.GetDirectoryName(Application.Assembly.Location);
                if (File.Exists(noteFilePath))
                {
                    return File.ReadAllText(noteFilePath, System.Text.Encoding.UTF8);
                }
                return "";
            } }
        #endregion
    }
}
