/*
 * Shows the version information window modally over Revit's main window with a new
 * VersionInfoViewModel as its data context. The whole sequence runs inside ExceptionUtility.Try,
 * and the method's only return value is Succeeded.
 */
using System.Windows;
using System.Windows.Interop;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using AlriDex.Common;

namespace SyraNex.Features.VersionInfo
{
    [Transaction(TransactionMode.Manual)]
    public class VersionInfoCommand : IExternalCommand, IExternalCommandAvailability
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ExceptionUtility.Try(() =>
            {
                var view = new VersionInfoView();
                var viewModel = new VersionInfoViewModel();
                view.DataContext = viewModel;
                // Setting Owner to Revit's main window keeps the dialog in front of Revit while it
                // is open.
                WindowInteropHelper helper = new WindowInteropHelper(view)
                {
                    Owner = commandData.Application.MainWindowHandle
                };
                view.ShowDialog();
            });

            return Result.Succeeded;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // Only an active UI document is required, and family documents are not excluded.
            if (applicationData.ActiveUIDocument == null)
            {
                return false;
            }
            return true;
        }
    }
}
