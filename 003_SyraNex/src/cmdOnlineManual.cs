/*
 * Adds a Revit ribbon command that opens the online manual address taken from the web
 * configuration, and shows a warning when that address is missing or cannot be started; the
 * command is enabled only while a non-family document is active.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace SyraNex
{
    [Transaction(TransactionMode.Manual)]
    public class cmdOnlineManual : IExternalCommand, IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null || applicationData.ActiveUIDocument.Document.IsFamilyDocument)
                return false; // disable when no document is active or document is family.
            return true;
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The null-conditional also covers a missing web configuration, so a null or empty
            // address reaches the warning below instead of Process.Start.
            string strUrl = Application.WebConfig?.OnlineManualBaseDir;
            if (string.IsNullOrEmpty(strUrl))
            {
                MessageBox.Show(commandData.Application.MainWindowHandle, "オンラインマニュアルを開くことができません。\n\nアドレスを取得できませんでした。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
                // Succeeded is returned even when nothing opens, so Revit doesn't treat the
                // command as failed or cancelled.
                return Result.Succeeded;
            }

            try
            {
                System.Diagnostics.Process.Start(strUrl);
            }
            catch (Exception)
            {
                MessageBox.Show(commandData.Application.MainWindowHandle, "オンラインマニュアルを開くことができません。\n\nアドレス: " + strUrl, SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return Result.Succeeded;
        }
    }
}
