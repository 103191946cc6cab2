/*
 * Opens the update history page for the running version. The URL format from the web configuration
 * is filled with the program's major, minor and build numbers and then opened. A warning box
 * appears when no format is configured or opening fails.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Belnedex.Revit.Infrastructure.Common.Command;

namespace SyraNex.Features.UpdateHistory
{
    /// <summary>
    /// 更新履歴コマンド モデル クラス
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class cmdUpdateHistory : IExternalCommand, IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            var doc = applicationData?.ActiveUIDocument?.Document;
            // Disabled when there is no active document or it is a family document.
            if (doc == null || doc.IsFamilyDocument)
            {
                return false;
            }
            return true;
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            string format = Application.WebConfig?.UpdateHistoryUrlFormat;
            if (string.IsNullOrEmpty(format))
            {
                MessageBox.Show(
                    commandData.Application.MainWindowHandle,
                    "更新履歴を開くことができません。\n" +
                    "\n" +
                    "アドレスを取得できませんでした。",
                    SystemData.AppName,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Warning);
                // A missing format is reported to the user, but Revit is still told Succeeded, as
                // on the failure path below.
                return Result.Succeeded;
            }

            // Because url starts as the raw format, the warning shows the unformatted pattern when
            // string.Format itself throws.
            string url = format;
            try
            {
                // Placeholders {0}, {1} and {2} take major, minor and build, e.g. "v{0}_{1}_{2}"
                // with version 2.3.14 becomes "v2_3_14".
                url = string.Format(
                    format,
                    Application.ProgramVersion.Major,
                    Application.ProgramVersion.Minor,
                    Application.ProgramVersion.Build);
                CommandLibrary.OpenUrl(url);
            }
            catch (System.Exception)
            {
                MessageBox.Show(
                    commandData.Application.MainWindowHandle,
                    "更新履歴を開くことができません。\n" +
                    "\n" +
                    "アドレス: " + url,
                    SystemData.AppName,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Warning);
            }

            return Result.Succeeded;
        }
    }
}
