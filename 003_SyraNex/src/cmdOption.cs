/*
 * Opens the options dialog modally for project documents only. The dialog is bound to a new
 * vwmOption view model and owned by Revit's main window. The family-document check inside Execute
 * repeats the test already made in IsCommandAvailable.
 */
using System.Windows;
using System.Windows.Interop;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

namespace SyraNex
{
    [Transaction(TransactionMode.Manual)]
    public class cmdOption : IExternalCommand, IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null) return false;
            if (applicationData.ActiveUIDocument.Document.IsFamilyDocument) return false;

            return true;
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!commandData.Application.ActiveUIDocument.Document.IsFamilyDocument)
            {
                var frm = new frmOption() { DataContext = new vwmOption() };
                var wih = new WindowInteropHelper(frm);
                // Revit's main window is known only by its handle, so the WPF dialog is parented
                // through WindowInteropHelper and stays on top of Revit while it is shown.
                wih.Owner = commandData.Application.MainWindowHandle;
                frm.ShowDialog();
            }

            return Result.Succeeded;
        }
    }
}
