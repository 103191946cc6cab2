/*
 * Revit external command that builds an AddSharedParametersCommand from the UI application, passes
 * it the active document and always reports success; Revit offers it only while a document is open
 * and Application.IsLicensed() returns true.
 */
using System.Windows;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using PeldaTo;

namespace SyraNex
{
    [Transaction(TransactionMode.Manual)]
    public class cmdAddSharedParameters : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // A null document from this chain is handed to AddSharedParameterExecute unchanged.
            Document document = commandData?.Application?.ActiveUIDocument?.Document;
            AddSharedParametersCommand cmd = new AddSharedParametersCommand(commandData.Application);
            cmd.AddSharedParameterExecute(document);
            return Result.Succeeded;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData?.ActiveUIDocument == null)
                return false;

            return Application.IsLicensed();
        }
    }
}
