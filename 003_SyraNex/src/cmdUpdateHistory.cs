/*
 * Opens the update history page for the running program version. A URL format from
 * Application.WebConfig is filled with the version's major, minor and build numbers and then
 * passed to Process.Start. A missing format, or any failure while formatting or starting, shows a
 * warning, and the command still reports success.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

namespace SyraNex
{
    [Transaction(TransactionMode.Manual)]
    public class cmdUpdateHistory : IExternalCommand, IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null) return false;
            if (applicationData.ActiveUIDocument.Document.IsFamilyDocument) return false;

            return true;
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var url = Application.WebConfig?.UpdateHistoryUrlFormat;
            if (string.IsNullOrEmpty(url))
            {
                MessageBox.Show(commandData.Application.MainWindowHandle, "更新履歴を開くことができません。\n\nアドレスを取得できませんでした。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
                return Result.Succeeded;
            }

            try
            {
                // For example, a format ending in {0}.{1}.{2} with version 2.3.45 gives an address
                // ending in 2.3.45; a placeholder index above 2 makes string.Format throw, and the
                // catch below reports it.
                url = string.Format(url, Application.ProgramVersion.Major, Application.ProgramVersion.Minor, Application.ProgramVersion.Build);
                Process.Start(url);
            }
            catch (Exception)
            {
                // The message shows url as it stands after any formatting already done, so a
                // failed Process.Start reports the filled-in address.
                MessageBox.Show(commandData.Application.MainWindowHandle, "更新履歴を開くことができません。\n\nアドレス: " + url, SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return Result.Succeeded;
        }
    }
}
