using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Presentation.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;

namespace Belnedex.Revit.Presentation.ViewModels
{
    /// <summary>
    /// Edits the plugin options: read once from the repository, written back by OK once every
    /// value passes the option entity's checks; a bad value is reported and nothing is saved.
    /// </summary>
    public class OptionViewModel : ViewModelBase
    {
        private readonly IOptionEntityRepository _repository;
        private string _tessellateMax;
        private string _unitFilePath;
        private bool _ignoreColumn;
        private string _rugFamilyDirectoryPath;
        private bool _startingUpdateChecked;

        public OptionViewModel(IOptionEntityRepository repository)
        {
            _repository = repository;
            var option = repository.Find();
            _tessellateMax = option.TessellateMax.ToString(CultureInfo.InvariantCulture);
            _unitFilePath = option.UnitFilePath;
            _ignoreColumn = option.IgnoreColumn;
            _rugFamilyDirectoryPath = option.RugFamilyDirectoryPath;
            _startingUpdateChecked = option.StartingUpdateChecked;
            OffsetList = option.OffsetList;

            this.RugFamilyDirectoryCommand = new DelegateCommand(
                canExecute: () => true,
                execute: () => this.RugFamilyDirectoryPath = ShowFileDialogHandler?.Invoke(this.RugFamilyDirectoryPath) ?? this.RugFamilyDirectoryPath);
            this.OkCommand = new DelegateCommand(
                canExecute: () => true,
                execute: Save);
            this.CancelCommand = new DelegateCommand(
                canExecute: () => true,
                execute: () => RaiseRequestClose());
        }

        /// <summary>Asks the view for a folder, starting from the given one.</summary>
        public event Func<string, string> ShowFileDialogHandler;

        public string TessellateMax { get => _tessellateMax; set => SetProperty(ref _tessellateMax, value); }
        public string UnitFilePath { get => _unitFilePath; set => SetProperty(ref _unitFilePath, value); }
        public bool IgnoreColumn { get => _ignoreColumn; set => SetProperty(ref _ignoreColumn, value); }
        public string RugFamilyDirectoryPath { get => _rugFamilyDirectoryPath; set => SetProperty(ref _rugFamilyDirectoryPath, value); }
        public bool StartingUpdateChecked { get => _startingUpdateChecked; set => SetProperty(ref _startingUpdateChecked, value); }

        /// <summary>Offsets per installation type; the grid edits base surface and value in place.</summary>
        public IReadOnlyList<InstallationOffsetEntity> OffsetList { get; }

        public ICommand RugFamilyDirectoryCommand { get; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        private void Save()
        {
            try
            {
                if (!decimal.TryParse(this.TessellateMax, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal tessellateMax))
                {
                    throw new FormatException("曲線分割最大長さが間違っています");
                }
                // The entity's setters check the values (a negative length, a unit file that
                // does not exist) and throw with the message shown to the user.
                var option = new OptionEntity(InstallationOffsetCollection.Create(this.OffsetList))
                {
                    TessellateMax = tessellateMax,
                    UnitFilePath = this.UnitFilePath,
                    IgnoreColumn = this.IgnoreColumn,
                    RugFamilyDirectoryPath = this.RugFamilyDirectoryPath,
                    StartingUpdateChecked = this.StartingUpdateChecked,
                };
                _repository.Save(option);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is System.IO.IOException)
            {
                RaiseShowMessage(ex.Message);
                return;
            }
            RaiseRequestClose();
        }
    }
}
