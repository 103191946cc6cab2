/*
 * Opens the online manual address from Application.WebConfig through CommandLibrary.OpenUrl, and
 * is available only while a non-family document is active. A missing WebConfig, an empty address,
 * or any exception while opening each ends in a warning box. Execute returns Succeeded in every
 * case.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Domain;
using Belnedex.Revit.Infrastructure.Common.Command;
using SyraNex.Model;
using System;
using System.Windows;

namespace SyraNex.Features.OnlineManual
{
    [Transaction(TransactionMode.Manual)]
    public class OnlineManualCommand : IExternalCommand, IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (null == applicationData.ActiveUIDocument || applicationData.ActiveUIDocument.Document.IsFamilyDocument)
            {
                return false;
            }

            return true;
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var onlineManualBaseDir = Application.WebConfig?.OnlineManualBaseDir;
            // A null WebConfig yields null here, so it is handled the same way as an empty
            // address.
            if(String.IsNullOrEmpty(onlineManualBaseDir))
            {
                MessageBox.Show(commandData.Application.MainWindowHandle, "オンラインマニュアルを開くことができません。\n\nアドレスを取得できませんでした。", SystemData.AppName,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return Result.Succeeded;
            }

            try
            {
                CommandLibrary.OpenUrl(onlineManualBaseDir);
            }
            catch (Exception)
            {
                // The failure message includes the address so the user can open it by hand.
                var msg = "オンラインマニュアルを開くことができません。\n\nアドレス: " + onlineManualBaseDir;
                MessageBox.Show(commandData.Application.MainWindowHandle, msg, SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
           
            return Result.Succeeded;
        }

    }
}
