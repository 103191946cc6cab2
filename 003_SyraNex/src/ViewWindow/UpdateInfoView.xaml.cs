/*
 * Shows a window that compares the running version with the latest one reported by an UpdateCheck,
 * offers buttons that open the update text and update file URLs, and lets the user toggle the
 * startup update check. The UpdateCheck passed to the constructor is the shared state: its
 * versions fill the labels when the window opens, and its StartingUpdateChecked flag is written
 * back from the check box when the window closes. The configuration file is saved only when that
 * value changes.
 */
using AlriDex.Common;
using log4net;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using des = Belnedex.UpdateCheck;

namespace SyraNex.ViewWindow
{
    /// <summary>
    /// UpdateInfoView.xaml の相互作用ロジック
    /// </summary>
    public partial class UpdateInfoView : Window
    {
        #region クラス内変数
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Kept from construction so the Closed handler and both buttons reach the same update data
        /// and startup flag.
        /// </summary>
        private des.UpdateCheck UpdateCheck;
        #endregion

        #region メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="updateCheck"></param>
        /// <param name="productTitle"></param>
        public UpdateInfoView(des.UpdateCheck updateCheck, string productTitle)
        {
            logger.Info(LogUtility.GetStartLog("UpdateCheck:{0} - productTitle:{1}", updateCheck, productTitle));

            // InitializeComponent creates the named text blocks and check box used below,
            // including the message whose asterisks are replaced with the product title.
            InitializeComponent();

            UpdateCheck = updateCheck;

            // 表示用メッセージ
            messageTextBlock.Text = messageTextBlock.Text.Replace("*", productTitle);

            // 現在のバージョン
            productVersionTextBlock.Text = UpdateCheck.CurrentVersion.ToString();

            // 最新のバージョン
            latestVersionTextBlock.Text = UpdateCheck.UpdateInfo.LatestVersion.ToString();

            // 発動時にアップデート確認を行うのチェックボックス
            startingUpdateCheckedCheckBox.IsChecked = UpdateCheck.StartingUpdateChecked;

            logger.Info(LogUtility.GetEndLog("UpdateCheck:{0} - productTitle:{1}", updateCheck, productTitle));
        }

        /// <summary>
        /// ウィンドウクローズ時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void this_Closed(object sender, EventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - EventArgs:{1}", sender, e));

            // 「発動時にアップデート確認を行う」の状態に応じて、構成ファイルも更新する
            UpdateCheck.StartingUpdateChecked = startingUpdateCheckedCheckBox.IsChecked.GetValueOrDefault();
            // The stored setting counts as enabled only when it is exactly the lowercase string
            // true; any other text counts as disabled. An indeterminate check box has already been
            // taken as false above.
            bool currentConfig = SystemData.ConfigParam("StartingUpdateChecked") == "true";
            if (UpdateCheck.StartingUpdateChecked != currentConfig)
            {
                // On a change only, this selects the StartingUpdateChecked parameter element under
                // parameters, rewrites its value attribute and saves the whole configuration, so
                // closing without toggling leaves the file untouched.
                var newAtt = SystemData.ConfigSelectElement(
                    new string[]
                    {
                        "parameters",
                        "parameter" + XmlDef.CreateAttString("name", "StartingUpdateChecked")
                    });
                newAtt.SetAttribute("value", UpdateCheck.StartingUpdateChecked ? "true" : "false");
                SystemData.SaveConfigData();
            }
        }

        /// <summary>
        /// 「アップデートの確認」ボタンイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showUpdateTextButton_Click(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            // Opens UpdateInfo.UpdateTextUrl; the download button opens UpdateFileUrl instead.
            openUrl(UpdateCheck.UpdateInfo.UpdateTextUrl);

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// 「アップデートブログを開く」ボタンイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void downloadFileButton_Click(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            openUrl(UpdateCheck.UpdateInfo.UpdateFileUrl);

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// 「閉じる」ボタンイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            Close();

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        /// <summary>
        /// Webプラウザを開く
        /// </summary>
        /// <param name="url"></param>
        private bool openUrl(string url)
        {
            bool isComplete = false;

            // The previous cursor is saved so it can be put back after the wait cursor shown while
            // the shell starts.
            Cursor backupCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                // Process.Start hands the URL to the shell, which opens it with its default
                // handler, usually the web browser.
                System.Diagnostics.Process.Start(url);
                isComplete = true;
            }
            catch (System.Exception exception)
            {
                ExceptionUtility.DebugException(exception);
                // The cursor is restored before the message box so the box does not appear under
                // the wait cursor. The warning shows the URL and the exception message, and the
                // method returns false.
                Mouse.OverrideCursor = backupCursor;
                MessageBoxUtility.MessageBox("'" + url + "' は見つかりませんでした。\n\n" + exception.Message, Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            // Reached after both success and the error box, so the cursor returns to its earlier
            // state.
            Mouse.OverrideCursor = backupCursor;

            return isComplete;
        }
        #endregion
    }
}
