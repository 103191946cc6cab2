/*
 * Runs the shared parameter import from ImportParameterCommand on the active document, passing
 * Revit's main window handle; the command is enabled only while a document is open and
 * Application.IsLicensed() returns true.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

using PeldaTo.Applications;

namespace SyraNex
{
    [Transaction(TransactionMode.Manual)]
    public class cmdWriteSharedParameters : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var doc = commandData?.Application?.ActiveUIDocument?.Document;

            var app = new ImportParameterCommand(commandData.Application.Application, doc);
            app.ImportParameterExecute(commandData.Application.MainWindowHandle);

            // Succeeded is returned whatever the import does.
            return Result.Succeeded;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData?.ActiveUIDocument==null)
                return false;//ドキュメントが開かれていない時はdisable

            return Application.IsLicensed();
        }
    }
}
