/*
 * Revit external command that opens the options dialog. IsCommandAvailable enables it only when
 * there is an active document that is not a family document. Execute builds a logger factory with
 * file and console providers at Information level, injects a logger-backed
 * SysemDataOptionRepository into OptionViewModel, and shows OptionView modally over Revit's main
 * window. It returns Succeeded whether or not the dialog was shown. OldViewShow is the obsolete
 * path through frmOption and vwmOption.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Infrastructure.Common.Logging;
using Belnedex.Revit.Presentation.ViewModels;
using Belnedex.Revit.Presentation.Views;
using Belnedex.Utilities;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;


namespace SyraNex.Features.Option
{
    /// <summary>
    /// In Manual mode Revit opens no transaction for this command, so any model change must start
    /// its own.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class cmdOption : IExternalCommand
        , IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // The null check has to come first; the short-circuit keeps Document from being read
            // when there is no active document.
            if (applicationData.ActiveUIDocument == null || applicationData.ActiveUIDocument.Document.IsFamilyDocument)
            {
                return false;
            }

            return true;
        }

        public Result Execute(ExternalCommandData commandData
            , ref string message
            , ElementSet elements)
        {
            // For a family document nothing is shown, but the result is still Succeeded.
            if (!commandData.Application.ActiveUIDocument.Document.IsFamilyDocument)
            {
                // Loads the assembly that contains Microsoft.Xaml.Behaviors.Behavior, by name,
                // before the view is created.
                Assembly asm = Assembly.Load(typeof(Microsoft.Xaml.Behaviors.Behavior).Assembly.GetName().Name);

                var loggerFactory = LoggerFactory.Create(builder =>
                {
                    builder.AddProvider(new FileLoggerProvider());
                    builder.AddProvider(new ConsoleLoggerProvider());
                    builder.SetMinimumLevel(LogLevel.Information);
                });
                var option = new OptionViewModel(new SysemDataOptionRepository(loggerFactory.CreateLogger<SysemDataOptionRepository>()));
                var optionView = new OptionView
                {
                    DataContext = option,
                };
                // Setting Revit's main window as the owner keeps the dialog in front of Revit.
                new System.Windows.Interop.WindowInteropHelper(optionView).Owner = commandData.Application.MainWindowHandle;
                // Blocks until the user closes the dialog.
                optionView.ShowDialog();
            }  //if (!doc.IsFamilyDocument)
            return Result.Succeeded;
        }

        #region 削除予定

        [Obsolete("削除予定")]
        public void OldViewShow(ExternalCommandData commandData)
        {
            frmOption optionView = new frmOption();

            vwmOption vwm = new vwmOption();
            optionView.DataContext = vwm;
            new System.Windows.Interop.WindowInteropHelper(optionView).Owner = commandData.Application.MainWindowHandle;
            optionView.ShowDialog();
        }
        #endregion
    }
}
