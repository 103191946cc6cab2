/*
 * View model for a family-loading window. At construction it reads the rug family folder from the
 * options and takes a snapshot of every family file in the repository. The load command, enabled
 * only while a row is selected, saves the selection as a processed family, loads that copy into
 * the document and reports the loaded name through the view's message event.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Presentation.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Belnedex.Revit.Presentation.ViewModels
{
    /// <summary>
    /// Lists the family files the repository holds and loads the chosen one into the document:
    /// the file is first saved as a processed family, then that copy is loaded.
    /// </summary>
    public class RevitFamilyViewModel : ViewModelBase
    {
        private readonly ISaveProcessedFamilyUseCase _saveProcessedFamilyUseCase;
        private readonly ILoadProcessedFamilyUseCase _loadProcessedFamilyUseCase;
        /// <summary>
        /// Bound to the grid's selection; LoadCommand's predicate reads it, so a null selection
        /// disables loading.
        /// </summary>
        private FamilyFileInfo _selectedFamily;

        public RevitFamilyViewModel(
            IFamilyFileRepository familyFileRepository,
            ISaveProcessedFamilyUseCase saveProcessedFamilyUseCase,
            ILoadProcessedFamilyUseCase loadProcessedFamilyUseCase,
            IOptionEntityRepository optionEntityRepository)
        {
            _saveProcessedFamilyUseCase = saveProcessedFamilyUseCase;
            _loadProcessedFamilyUseCase = loadProcessedFamilyUseCase;
            this.RugFamilyDirectoryPath = optionEntityRepository.Find().RugFamilyDirectoryPath;
            // Copied once into a list; files added to the repository later appear only in a new
            // view model.
            this.FamilyList = familyFileRepository.FindAll().Values.ToList();

            // SetProperty raises no CanExecuteChanged, so the button's enabled state follows the
            // selection only through WPF's own requery.
            this.LoadCommand = new DelegateCommand(
                canExecute: () => this.SelectedFamily != null,
                execute: Load);
            this.CloseCommand = new DelegateCommand(
                canExecute: () => true,
                execute: () => RaiseRequestClose());
        }

        public string RugFamilyDirectoryPath { get; }

        public IReadOnlyList<FamilyFileInfo> FamilyList { get; }

        public FamilyFileInfo SelectedFamily
        {
            get => _selectedFamily;
            set => SetProperty(ref _selectedFamily, value);
        }

        public ICommand LoadCommand { get; }
        public ICommand CloseCommand { get; }

        private void Load()
        {
            // Read once so the save and load calls below work on the same family.
            var family = this.SelectedFamily;
            // No parameters are added here; the processed copy keeps the family's own name.
            var processed = _saveProcessedFamilyUseCase.Execute(family, Enumerable.Empty<DParameter>(), family.Alias);
            // The alias given to the save call is assigned again on the returned copy, so the load
            // step sees the original family's alias.
            processed.Alias = family.Alias;
            var loaded = _loadProcessedFamilyUseCase.Execute(processed);
            // Exceptions from either use case are not caught here and reach the command's caller;
            // the message is raised only after both calls return.
            RaiseShowMessage($"{loaded.Name} のロードが完了しました。");
        }
    }
}
