/*
 * Switches the add-in's license on or off from the ribbon. Execute stores Revit's main window
 * handle in Application, then runs the license work on a thread-pool task. A licensed session is
 * released through releaseLicense after a Yes confirmation. Otherwise getLicense activates with
 * the product key and the license server authority is refreshed. A continuation moves to the WPF
 * dispatcher to report a faulted task and update the license button icon, while Execute returns
 * Succeeded without waiting.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Reflection;
using Microsoft.WindowsAPICodePack.Dialogs;
using Belnedex.Revit.Domain.Dto;
using System.Windows;
using log4net;
using AlriDex.Common;
using System.Threading.Tasks;
using System.Windows.Threading;
using System;
using SyraNex.Features.LicenseGetRelease;

namespace SyraNex.Features.LicenseGetRelease
{
    [Transaction(TransactionMode.Manual)]
    public class LicenseGetReleaseCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly ILog logger = LogManager.GetLogger(
            MethodBase.GetCurrentMethod().DeclaringType);

        // 定数メッセージ
        public static readonly string 機能_有効完了 = "機能を有効にしました。";
        public static readonly string 機能_無効完了 = "機能を無効しました。";

        public static readonly string 機能_無効確認 = "機能を無効にしますか？";

        /// <summary>
        /// These message texts are passed through StringUtility.GetMessage before they are shown.
        /// </summary>
        public static readonly string ライセンス_インストール不完全 = "インストールが正しく完了していない可能性があります。";


        /// <summary>
        /// Unlike FamilyLoadCommand, no IsLicensed check applies here, so the command stays
        /// reachable while the add-in is unlicensed.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (null == applicationData?.ActiveUIDocument)
            {
                return false;
            }

            return true;
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                commandData, message, elements));
            // Stored in the shared Application state before the background task starts.
            Application.MainWindowHandle = commandData.Application.MainWindowHandle;

            // The task is not awaited: Execute returns while licensing is still running, so the
            // end log at the bottom is written before the work finishes.
            Task.Run(() =>
            {
                try
                {
                    if (Application.IsLicensed())
                    {
                        if (MessageBoxUtility.MessageBox(StringUtility.GetMessage(機能_無効確認), Application.Title,
                            MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
                        {
                            releaseLicense();
                        }
                    }
                    else
                    {
                        // getLicense runs first, and GetAuthority runs after it whatever
                        // getLicense concluded; the server directory is null when WebConfig is
                        // missing.
                        getLicense();

                        // ライセンスサーバーディレクトリの指定
                        ElreTor.CustomAuthority.LicenseServerDir = Application.WebConfig?.LicenseServerDir;
                        Application.LicenseManager.GetAuthority();
                    }
                }
                catch (Exception ex)
                {
                    logger.Debug($"非同期処理例外: {ex.Message}");
                    // Rethrowing faults the task, which is how the continuation learns of the
                    // failure through compt.Exception.
                    throw;
                }
            }).ContinueWith(compt =>
            {
                // UIスレッド取得（安全対策）
                var dispatcher = System.Windows.Application.Current?.Dispatcher;
                // Without a WPF Application object there is no dispatcher, so the failure notice,
                // the icon update and the end log are all skipped.
                if (dispatcher == null)
                {
                    logger.Warn("Dispatcher が取得できませんでした。UI更新をスキップします。");
                    return;
                }

                // Invoke runs the block synchronously on the dispatcher's UI thread.
                dispatcher.Invoke(() =>
                {
                    // Only exceptions that escape the task arrive here; a failed activation inside
                    // getLicense has already shown its own notice and does not fault the task.
                    if (compt.Exception != null)
                    {
                        Application.LicenseManager.ShowMessageNonActivate();
                        logger.Debug($"ライセンス認証失敗 : {compt.Exception.Message}");
                    }

                    // ライセンス状況によるライセンスボタンアイコン変更
                    SyraNexApplication.SetLicenseButtonIcon();
                });

                logger.Info(LogUtility.GetEndLog(""));
            });

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}",
                commandData, message, elements));
            return Result.Succeeded;
        }

        private void getLicense()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // getLicense returns without any message when no license manager exists.
            if (Application.LicenseManager == null)
            {
                return;
            }

            // プロダクトキーがある時
            if (Application.LicenseManager.IsProductKey)
            {
                // アクティベート実行
                Application.LicenseManager.TryActivate(LicenseManager.ActivatePointTypes.起動時);

                // ライセンスの判定
                if (Application.LicenseManager.IsLicense)
                {
                    // 接続障害モードの時は接続障害通知バルーンを起動させる
                    if (Application.LicenseManager.IsServerConnectionDisorderMode)
                    {
                        // The connection-disorder notice is shown in addition to the success box,
                        // not instead of it.
                        Application.LicenseManager.ShowMessageConnectionDisorderStarting();
                    }

                    MessageBoxUtility.MessageBox(StringUtility.GetMessage(機能_有効完了), Application.Title,
                        MessageBoxButton.OK, MessageBoxImage.Information);

                    // The update check starts only after a successful activation.
                    Application.DoUpdateCheckStart();
                }
                else
                {
                    Application.LicenseManager.ShowMessageNonActivate();
                    logger.Debug("ライセンス認証失敗");
                }
            }
            // プロダクトキーが無い時
            else
            {
                // Without a product key no activation is attempted; the user gets an
                // incomplete-installation error instead.
                MessageBoxUtility.ErrorMessageBox(StringUtility.GetMessage(ライセンス_インストール不完全), Application.Title,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                logger.Debug(StringUtility.GetMessage(ライセンス_インストール不完全));
            }

            logger.Info(LogUtility.GetEndLog(""));
        }

        private void releaseLicense()
        {
            logger.Info(LogUtility.GetStartLog(""));

            // ライセンスの解除
            Application.LicenseManager.ReleaseLicense();

            // The completion box comes after the release call; if ReleaseLicense throws, the task
            // faults and the continuation shows the activation notice.
            MessageBoxUtility.MessageBox(StringUtility.GetMessage(機能_無効完了), Application.Title,
                            MessageBoxButton.OK, MessageBoxImage.Information);

            logger.Info(LogUtility.GetEndLog(""));
        }
    }

}
