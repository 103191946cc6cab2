/*
 * Lets the user pick a file through a dialog and passes its path to an ImportService. The
 * constructor reads the option entity once to expose RugFamilyDirectoryPath and wires three
 * commands. The import command is enabled only while a path is selected, and each change to the
 * path asks WPF to re-check every command's CanExecute.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.Services.Import;
using Belnedex.Revit.Presentation.Models;
using System;
using System.Windows.Input;

namespace Belnedex.Revit.Presentation.ViewModels
{
    public class BlprViewModel : ViewModelBase
    {
        #region Private Fields

        private readonly ImportService _importService;
        private string _selectedBlprFilePath = string.Empty;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Find's result is used immediately, so the repository must return an option entity here.
        /// The directory path is copied once and does not follow later changes to the option.
        /// </summary>
        public BlprViewModel(ImportService importService, IOptionEntityRepository optionRepository)
        {
            _importService = importService;
            var option = optionRepository.Find();
            this.RugFamilyDirectoryPath = option.RugFamilyDirectoryPath;

            this.ShowFileDialogCommand = new DelegateCommand(
                canExecute: () => true,
                execute: ShowFileDialog);
            this.BlprImportCommand = new DelegateCommand(
                canExecute: CanImport,
                execute: Import);
            this.CloseCommand = new DelegateCommand(
                canExecute: () => true,
                execute: () => RaiseRequestClose());
        }

        #endregion

        #region Public Properties

        public string SelectedBlprFilePath
        {
            get => _selectedBlprFilePath;
            set
            {
                this.SetProperty(ref _selectedBlprFilePath, value);
                // Without this call WPF would not ask CanImport again, and the import button would
                // keep its old enabled state after the path changes.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public string RugFamilyDirectoryPath { get; }
        public ICommand ShowFileDialogCommand { get; }
        public ICommand BlprImportCommand { get; }
        public ICommand CloseCommand { get; }

        #endregion

        #region Private Methods

        private void ShowFileDialog()
        {
            // A null selection becomes an empty starting path. Whatever string the dialog returns
            // replaces the selection, and a null or empty result makes CanImport false.
            string startupPath = this.SelectedBlprFilePath ?? string.Empty;
            this.SelectedBlprFilePath = this.RaiseShowOpenFileDialog(startupPath);
        }

        private bool CanImport()
        {
            return !string.IsNullOrEmpty(this.SelectedBlprFilePath);
        }

        private void Import()
        {
            try
            {
                // The message appears only after Import returns. An exception from the service
                // reaches the caller and no message is shown.
                _importService.Import(this.SelectedBlprFilePath);
                RaiseShowMessage(message: "インポートが完了しました。");
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
    }
}
