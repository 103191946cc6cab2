/*
 * Window that shows the current and latest versions from an UpdateCheck result. It has buttons
 * that open the update text and download addresses, and a checkbox for checking at start-up. On
 * close, the checkbox state goes back to the UpdateCheck and is saved to the configuration file
 * only when it differs from the stored setting.
 */
using System;
using System.Windows;
using System.Windows.Input;

using AlriDex.Common;
using AlriDex.WPF;

using Belnedex.UpdateCheck;

namespace SyraNex.Features.UpdateCheck
{
    /// <summary>
    /// UpdateInfoView.xaml の相互作用ロジック
    /// </summary>
    public partial class UpdateInfoView : Window
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private Belnedex.UpdateCheck.UpdateCheck updateCheck;

        public UpdateInfoView(Belnedex.UpdateCheck.UpdateCheck updateCheck, string productTitle)
        {
            logger.Info(LogUtility.GetStartLog("UpdateCheck:{0} - productTitle:{1}", updateCheck, productTitle));

            this.InitializeComponent();
            this.updateCheck = updateCheck;
            // Each "*" in the message text from the XAML is replaced with the product title.
            this.messageTextBlock.Text = this.messageTextBlock.Text.Replace("*", productTitle);
            this.productVersionTextBlock.Text = this.updateCheck.CurrentVersion.ToString();
            this.latestVersionTextBlock.Text = this.updateCheck.UpdateInfo.LatestVersion.ToString();
            this.startingUpdateCheckedCheckBox.IsChecked = this.updateCheck.StartingUpdateChecked;

            logger.Info(LogUtility.GetEndLog("UpdateCheck:{0} - productTitle:{1}", updateCheck, productTitle));
        }

        private void this_Closed(object sender, EventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - EventArgs:{1}", sender, e));

            // IsChecked is null for an indeterminate checkbox, and GetValueOrDefault maps that to
            // false.
            updateCheck.StartingUpdateChecked = this.startingUpdateCheckedCheckBox.IsChecked.GetValueOrDefault();

            // The stored value counts as enabled only when it is exactly "true"; the file is
            // rewritten only on a change, so closing without one leaves it untouched.
            var startingUpdateChecked = SystemData.ConfigParam("StartingUpdateChecked") == "true";
            if (updateCheck.StartingUpdateChecked != startingUpdateChecked)
            {
                // Targets the parameter element whose name attribute is StartingUpdateChecked
                // under parameters and writes "true" or "false" into its value attribute.
                SystemData.ConfigSelectElement("parameters", "parameter" + XmlDef.CreateAttString("name", "StartingUpdateChecked")).SetAttribute("value", updateCheck.StartingUpdateChecked ? "true" : "false");

                SystemData.SaveConfigData();
            }

        }

        private void showUpdateTextButton_Click(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));

            this.openUrl(updateCheck.UpdateInfo.UpdateTextUrl);

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        private void downloadFileButton_Click(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            this.openUrl(updateCheck.UpdateInfo.UpdateFileUrl);

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            logger.Info(LogUtility.GetStartLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
            this.Close();

            logger.Info(LogUtility.GetEndLog("sender:{0} - RoutedEventArgs:{1}", sender, e));
        }

        private bool openUrl(string url)
        {
            // Returns true when OpenUrl completes without throwing; on failure, the URL and the
            // exception message are shown in a warning box.
            bool rtn = false;
            var coseor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                Belnedex.Revit.Infrastructure.Common.Command.CommandLibrary.OpenUrl(url);
                rtn = true;
            }
            catch(Exception ex)
            {
                ExceptionUtility.DebugException(ex);
                // The cursor is restored before the message box so the box does not appear under
                // the wait cursor; the restore after the try covers the success path.
                Mouse.OverrideCursor = coseor;
                AlriDex.Common.MessageBoxUtility.MessageBox("'" + url + "' は見つかりませんでした。\n" + "\n" + ex.Message, this.Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            Mouse.OverrideCursor = coseor;
            return rtn;
        }
    }
}
