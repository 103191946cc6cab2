/*
 * Opens the family import window as a modal dialog over Revit's main window. Its view model lists
 * family files from the combined repository and saves and loads processed families into the active
 * document. The command is available only when a project document is open, not a family document.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Infrastructure.Revit.Services.Family;
using Belnedex.Revit.Infrastructure.Revit.UseCases;
using Belnedex.Revit.Presentation.ViewModels;
using Belnedex.Revit.Presentation.Views;
using SyraNex.Features.Option;
using System.Windows;
using System.Windows.Interop;

namespace SyraNex.Features.FamilyImport;

[Transaction(TransactionMode.Manual)]
public class FamilyImportCommand : IExternalCommand, IExternalCommandAvailability
{
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        // Each run gets a new combined repository, including a freshly read option entity.
        var repository = FamilyFileRepositoryProvider.GetRepository();

        var saveProcessedFamilyUseCase = new SaveProcessedFamilyUseCase(commandData.Application.ActiveUIDocument.Document);
        var familyRepository = new FamilyRepository(commandData.Application.ActiveUIDocument.Document);
        // One FamilyRepository fills both repository parameters of the load use case.
        var loadUseCase = new LoadProcessedFamilyUseCase(commandData.Application.ActiveUIDocument.Document, familyRepository, familyRepository);

        var optionEntityRepository = new SysemDataOptionRepository();
        var viewModel = new RevitFamilyViewModel(repository, saveProcessedFamilyUseCase, loadUseCase, optionEntityRepository);
        var window = new RevitFamilyView { DataContext = viewModel };
        // Parenting through WindowInteropHelper keeps the dialog owned by Revit's main window.
        _ = new WindowInteropHelper(window) { Owner = commandData.Application.MainWindowHandle };

        try
        {
            _ = window.ShowDialog();
        }
        catch (System.Exception ex)
        {
            // Exceptions escaping the dialog are shown with the application name as the title, and
            // the command ends as Cancelled.
            _ = MessageBox.Show(commandData.Application.MainWindowHandle,
                ex.Message, SystemData.AppName,
                MessageBoxButton.OK, MessageBoxImage.Error);

            return Result.Cancelled;
        }


        return Result.Succeeded;
    }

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
