/*
 * Revit command that runs the application's update check on demand. It stores Revit's main window
 * handle first and logs entry and exit around the check.
 */
using System.Windows;
using System.Windows.Interop;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using AlriDex.Common;

namespace SyraNex.Features.UpdateCheck
{
    [Transaction(TransactionMode.Manual)]
    public class UpdateCheckCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The handle is stored on Application before DoUpdateCheck runs, so it is already set
            // during that call.
            Application.MainWindowHandle = commandData.Application.MainWindowHandle;

            logger.Info(LogUtility.GetStartLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            ExceptionUtility.Try(() =>
            {
                Application.DoUpdateCheck();
            });

            logger.Info(LogUtility.GetEndLog("ExternalCommandData:{0} - message:{1} - ElementSet:{2}", commandData, message, elements));

            return Result.Succeeded;
        }
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Disabled without an active UI document; otherwise availability follows the license
            // check.
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }

            return Application.IsLicensed();
        }

    }
}
