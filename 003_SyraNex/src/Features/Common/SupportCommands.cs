/*
 * Provides two WPF commands that check for a newer add-in release, one gated for use at startup
 * and one for manual use. Both go through updateCheckDo, which builds an update element name from
 * the license type and Revit version, asks GetUpdateCheck for update information, and opens the
 * UpdateInfoView dialog when a newer version is found. The manual command also tells the user why
 * no dialog appeared, based on license state and remaining contract days. License state, the main
 * window handle and the web configuration all come from the shared static Application.
 */
using AlriDex.Common;
using AlriDex.WPF;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Application = SyraNex.Application;
using ExceptionUtility = AlriDex.Common.ExceptionUtility;
using LicenseManager = SyraNex.LicenseManager;
using Mouse = System.Windows.Input.Mouse;
using MessageBox = AlriDex.Common.MessageBoxUtility;
using Belnedex.UpdateCheck;
using SyraNex.Features.UpdateCheck;
using SyraNex.Model;
using log4net;
using System.Reflection;

namespace SyraNex.Features.Common
{
    /// <summary>
    /// 支援システム機能のコマンド定義クラス
    /// </summary>
    public static class SupportCommands
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #region コマンド定義
        /// <summary>
        /// 起動時アップデートチェック コマンド
        /// </summary>
        public static ICommand UpdateCheckStart { get; set; } = new GenericCommand(canUpdateCheckStart, updateCheckStartExecute);

        /// <summary>
        /// アップデートチェック コマンド
        /// </summary>
        public static ICommand UpdateCheck { get; set; } = new GenericCommand(canUpdateCheck, updateCheckExecute);
        #endregion

        #region コマンド処理

        /// <summary>
        /// アップデートチェック実行可否取得
        /// </summary>
        /// <returns>true：実行可 / false：実行不可</returns>
        private static bool canUpdateCheckStart() 
        {
            // The startup setting counts as on only when the stored config text equals "true"
            // exactly, so any other text, including a different letter case, disables the startup
            // check.
            bool toggleBoolItem = SystemData.ConfigParam(ISPParams.StartingUpdateChecked_TXT) == "true";

            // ライセンス取得済以外は何も処理しない
            if (!Application.IsLicensed()) return false;

            // Revit起動時の更新確認無しの場合は、ここで終了
            if (!toggleBoolItem) return false;

            return true;
        
        }

        /// <summary>
        /// アップデートチェック処理
        /// </summary>
        private static void updateCheckStartExecute()
        {

            logger.Info(LogUtility.GetStartLog());
            // The whole check, dialog included, runs inside ExceptionUtility.Try. The result of
            // updateCheckDo is discarded here, so the startup path stays silent when no update is
            // found.
            ExceptionUtility.Try(() =>
            {
                updateCheckDo();
            });
            logger.Info(LogUtility.GetEndLog());
        }


        /// <summary>
        /// アップデートチェック実行可否取得
        /// </summary>
        /// <returns>true：実行可 / false：実行不可</returns>
        private static bool canUpdateCheck() => Application.LicenseManager != null;


        /// <summary>
        /// アップデートチェック処理
        /// </summary>
        private static void updateCheckExecute()
        {
            logger.Info(LogUtility.GetStartLog());
            ExceptionUtility.Try(() =>
            {
                // isStart is true only when the update dialog was shown, and in that case no
                // further message is needed.
                var isStart = updateCheckDo();
                logger.DebugFormat("status：{0}", isStart);
                if (isStart) return;

                var title = StringUtility.GetMessage(CommonParams.最新版チェック_タイトル);
                logger.DebugFormat("LicenseManager.ContractRemainderDays：{0}", Application.LicenseManager.ContractRemainderDays);
                // The message is chosen as follows. A licensed user with ContractRemainderDays of
                // 0 or more gets the no-newer-version notice. A licensed user with negative days
                // gets the out-of-maintenance warning. An unlicensed user gets the
                // no-license-authentication warning. For example, IsLicense true with -3 days
                // selects the maintenance message. canUpdateCheck enables this command only when
                // LicenseManager is non-null.
                if (Application.LicenseManager.IsLicense && 0 <= Application.LicenseManager.ContractRemainderDays)
                {
                    MessageBoxUtility.MessageBox(StringUtility.GetMessage(CommonParams.最新版チェック_最新版無し), title, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    var code = Application.LicenseManager.IsLicense ? CommonParams.最新版チェック_メンテナンス契約期間外 : CommonParams.最新版チェック_ライセンス認証無し;
                    MessageBoxUtility.MessageBox(StringUtility.GetMessage(code), title, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            });
            logger.Info(LogUtility.GetEndLog());
        }

        /// <summary>
        /// アップデートチェック処理
        /// </summary>
        private static bool updateCheckDo()
        {
            // Stays false unless the dialog is shown, which is what updateCheckExecute uses to
            // decide whether to explain the outcome.
            var result = false;
            logger.Info(LogUtility.GetStartLog());
            logger.DebugFormat("Application.LicenseManager：{0}", Application.LicenseManager);
            if (Application.LicenseManager != null)
            {
                var programOptionParam = string.Empty;
                // Only the Online and USB license types get a prefix, and any other type leaves it
                // empty.
                switch (Application.LicenseManager.LicenseType)
                {
                    case LicenseManager.LicenseTypes.Online:
                        programOptionParam = "B-Loop_Revit_Online";
                        break;
                    case LicenseManager.LicenseTypes.USB:
                        programOptionParam = "B-Loop_Revit_USB";
                        break;
                }
                // Example: an Online license with RevitVersionNumber 2024 gives
                // "B-Loop_Revit_Online_Revit2024", while an unmatched license type gives
                // "_Revit2024".
                programOptionParam += "_Revit" + Application.RevitVersionNumber;

                logger.DebugFormat("最新版チェック開始 URL：{0}", Application.WebConfig.UpdateInfoFileUrl);
                var updateCheck = GetUpdateCheck(Application.LicenseManager, programOptionParam, Application.WebConfig.UpdateInfoFileUrl);
                logger.DebugFormat("updateCheck：{0}", updateCheck);
                if (updateCheck != null)
                {
                    logger.DebugFormat("最新版チェック結果：最新版発見({0})", updateCheck.UpdateInfo.LatestVersion.ToString());
                    // The current startup setting is copied onto the check object before the
                    // dialog is built from it.
                    bool toggleBoolItem = SystemData.ConfigParam(ISPParams.StartingUpdateChecked_TXT) == "true";
                    updateCheck.StartingUpdateChecked = toggleBoolItem;
                    var window = new UpdateInfoView(updateCheck, Application.Title);
                    // The dialog is owned by the main window only when a handle is known; with
                    // IntPtr.Zero it opens unowned.
                    if (Application.MainWindowHandle != IntPtr.Zero)
                        new WindowInteropHelper(window).Owner = Application.MainWindowHandle;
                    window.ShowDialog();
                    result = true;
                }
                else
                {
                    logger.DebugFormat("最新版チェック結果：最新版なし");

                }

            }
            logger.Info(LogUtility.GetEndLog());
            return result;
        }



        /// <summary>
        /// アップデートチェックを実行し、アップデートチェック情報を返却する。
        /// </summary>
        public static Belnedex.UpdateCheck.UpdateCheck GetUpdateCheck(LicenseManager licenseManager, string updateInfoElementName, string updateInfoFileUrl)
        {
            logger.Info(LogUtility.GetStartLog("LicenseManager:{0} - updateInfoElementName:{1} - updateInfoFileUrl:{2}", licenseManager, updateInfoElementName, updateInfoFileUrl));
            //ライセンス認証していない場合は除外
            Belnedex.UpdateCheck.UpdateCheck updateCheck = null;

            logger.DebugFormat("licenseManager.ContractRemainderDays:{0}", licenseManager?.ContractRemainderDays);
            // A null licenseManager or negative remaining days makes this lifted comparison false,
            // so no check runs and null is returned. Zero days still counts as within contract.
            if (licenseManager?.ContractRemainderDays >= 0)
            {
                //バックアップ
                var cursor = Mouse.OverrideCursor;
                //カーソルをロード中に切り替え
                Mouse.OverrideCursor = Cursors.Wait;
                // The check is constructed and run while the wait cursor is shown, and the
                // previous override cursor, which may be null, is put back afterwards.
                updateCheck = new Belnedex.UpdateCheck.UpdateCheck(updateInfoElementName, updateInfoFileUrl, Application.ProgramVersion, licenseManager.InstalledLicenseRegKeyFullPath);
                // A false result from CheckStart and a missing UpdateInfo both become null, so
                // callers cannot tell these cases apart from finding no newer version.
                if (!updateCheck.CheckStart(false) || updateCheck.UpdateInfo == null) updateCheck = null;
                Mouse.OverrideCursor = cursor;  //カーソルを戻す
            }
            logger.Info(LogUtility.GetEndLog("LicenseManager:{0} - updateInfoElementName:{1} - updateInfoFileUrl:{2}", licenseManager, updateInfoElementName, updateInfoFileUrl));
            return updateCheck;
        }
        #endregion
    }
}
