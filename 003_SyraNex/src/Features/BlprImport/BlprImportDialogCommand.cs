/*
 * Opens the blpr import window as a modal dialog owned by Revit's main window. Its view model is
 * backed by an import service built for the active document and by the saved option settings, and
 * debug-level console logging is set up for the service.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Infrastructure.Common.Logging;
using Belnedex.Revit.Presentation.ViewModels;
using Belnedex.Revit.Presentation.Views;
using SyraNex.Features.Option;
using Microsoft.Extensions.Logging;
using System.Windows;
using System.Windows.Interop;

namespace SyraNex.Features.BlprImport;

[Transaction(TransactionMode.Manual)]
public class BlprImportDialogCommand : IExternalCommand, IExternalCommandAvailability
{
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        var app = commandData?.Application?.Application;
        var document = commandData?.Application?.ActiveUIDocument?.Document;

        var loggerFactory = LoggerFactory.Create(builder =>
        {
            builder.AddProvider(new ConsoleLoggerProvider());
            builder.SetMinimumLevel(LogLevel.Debug);
        });

        var repository = new SysemDataOptionRepository();
        var viewModel = new BlprViewModel(ImportServiceFactory.Create(loggerFactory, app, document), repository);
        var window = new BlprView() { DataContext = viewModel };
        // Setting Owner through WindowInteropHelper parents the WPF window to Revit's main window
        // handle.
        _ = new WindowInteropHelper(window) { Owner = commandData.Application.MainWindowHandle };
        try
        {
            _ = window.ShowDialog();
        }
        catch (System.Exception ex)
        {
            // Only exceptions escaping ShowDialog land here; the message is shown and the command
            // reports Cancelled.
            _ = MessageBox.Show(commandData.Application.MainWindowHandle,
                ex.Message, SystemData.AppName,
                MessageBoxButton.OK, MessageBoxImage.Error);

            return Result.Cancelled;
        }

        return Result.Succeeded;
    }

    /// <summary>
    /// The command is enabled only when a project document is open, not when a family document is
    /// active.
    /// </summary>
    public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
        // 有効なドキュメント
        if (applicationData.ActiveUIDocument == null)
        {
            return false;
        }
        return !applicationData.ActiveUIDocument.Document.IsFamilyDocument;
    }
}
