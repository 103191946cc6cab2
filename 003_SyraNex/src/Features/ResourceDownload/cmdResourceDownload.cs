/*
 * Opens the resource download dialog for a project document. The command builds a downloader that
 * copies named files from the configured resource source into the local output folder. It passes
 * that downloader and the resource file list to ResourceViewModel, then shows ResourceView modally
 * over Revit's main window.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using SyraNex.WebFileUpdater;

using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Presentation.ViewModels;
using Belnedex.Revit.Presentation.Views;

namespace SyraNex.Features.ResourceDownload
{
    class FtpServerFileDownloader : IFileDownloader
    {
        private ResourceDirectoryDto _resourceDirectoryDto;

        public FtpServerFileDownloader(ResourceDirectoryDto resourceDirectoryDto)
        {
            _resourceDirectoryDto = resourceDirectoryDto;
        }

        public FileInfo Download(string fileName)
        {
            // A blank Source is rejected before any path work, with an InvalidOperationException
            // that names the file.
            if (string.IsNullOrWhiteSpace(_resourceDirectoryDto.Source))
            {
                throw new InvalidOperationException(" \"" + fileName + "を開くことができません。\nアドレスが設定されていません。\nローカル設定で出力します。\"");
            }

            string source = Path.Combine(_resourceDirectoryDto.Source, fileName);
            // The local copy keeps its name under Output, e.g. "a.rfa" lands at Output\a.rfa;
            // creating the directory first lets the download write there on first use.
            FileInfo info = new FileInfo(Path.Combine(_resourceDirectoryDto.Output.FullName, fileName));
            info.Directory.Create();

            // A false result becomes an exception, so a returned FileInfo means the download
            // reported success.
            if (!FileUpdaterBase.DownloadFile(source, info.FullName))
            {
                throw new InvalidOperationException(" \"" + fileName + "を開くことができません。\nローカル設定で出力します。\"");
            }

            return info;
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class ResourceDownloadCommand : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            IFileDownloader fileDownloader = new FtpServerFileDownloader(Application.ResourceDirectory);

            var viewModel = new ResourceViewModel(Application.WebConfig.ResourceFileDto, fileDownloader);
            var view = new ResourceView();

            view.DataContext = viewModel;

            WindowInteropHelper helper = new WindowInteropHelper(view)
            {
                Owner = commandData.Application.MainWindowHandle
            };

            // Any exception escaping the dialog is shown in an error box, and Revit is told
            // Failed.
            try
            {
                view.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(commandData.Application.MainWindowHandle, ex.Message, SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                return Result.Failed;
            }

            return Result.Succeeded;

        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            var doc = applicationData?.ActiveUIDocument?.Document;
            // Available only with an open document that is not a family document.
            return doc != null && !doc.IsFamilyDocument;
        }
    }
}
