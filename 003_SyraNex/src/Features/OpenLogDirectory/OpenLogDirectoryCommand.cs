/*
 * Opens the add-in's log folder under the user's roaming application data folder with
 * CommandLibrary.OpenUrl, showing a wait cursor in the meantime. The previous override cursor is
 * saved and then restored on both the success and the failure path. A failure is reported in an
 * error box with the exception message. The command is available only with an active document and
 * Application.IsLicensed().
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Domain;
using Belnedex.Revit.Infrastructure.Common.Command;
using SyraNex.Model;
using System;
using System.Windows;
using System.Windows.Input;

namespace SyraNex.Features.OpenLogDirectory
{
    [Transaction(TransactionMode.Manual)]
    public class OpenLogDirectoryCommand : IExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// ログフォルダを開きます。
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // 処理中カーソルにする
            Cursor saveCursor = Mouse.OverrideCursor;
            // Saving the previous override, which is null when there is none, lets it be restored
            // exactly rather than forcing a default cursor.
            Mouse.OverrideCursor = Cursors.Wait;

            string logFolder = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "B-LOOP-for-Revit", "Logs");

            try
            {
                CommandLibrary.OpenUrl(logFolder);
            }
            catch (Exception ex)
            {
                // カーソルを元に戻す
                Mouse.OverrideCursor = saveCursor;
                // The cursor was already restored just above, so the error box does not appear
                // under the wait cursor; the finally block restores it once more.
                var msg = $"'{logFolder}' を開けませんでした。\n\n{ex.Message}";
                MessageBox.Show(commandData.Application.MainWindowHandle, msg, SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // カーソルを元に戻す
                Mouse.OverrideCursor = saveCursor;
            }
            return Result.Succeeded;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (null == applicationData?.ActiveUIDocument)
            {
                return false;
            }

            return Application.IsLicensed();
        }
    }
}
