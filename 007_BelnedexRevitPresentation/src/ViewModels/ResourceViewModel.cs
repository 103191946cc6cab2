/*
 * Builds the four resource names from the DTO once, then offers two commands: one downloads the
 * parameter list through the injected downloader and publishes the written file's full path, the
 * other asks the view to close.
 */
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Presentation.Models;
using System.Collections.Generic;
using System.Windows.Input;

namespace Belnedex.Revit.Presentation.ViewModels
{
    /// <summary>
    /// Lists the resource files named in the web config and downloads the parameter list through
    /// the given downloader; a failed download propagates to the command that shows the window.
    /// </summary>
    public class ResourceViewModel : ViewModelBase
    {
        private readonly ResourceFileDto _resourceFileDto;
        private readonly IFileDownloader _fileDownloader;
        private string _parameterListFilePath = string.Empty;

        public ResourceViewModel(ResourceFileDto resourceFileDto, IFileDownloader fileDownloader)
        {
            _resourceFileDto = resourceFileDto;
            _fileDownloader = fileDownloader;
            // The order is fixed: parameter list, outdoor AC, indoor AC, then fan family, as read
            // from the DTO at construction.
            this.ResourceFileNames = new[]
            {
                resourceFileDto.ParameterListFileName,
                resourceFileDto.DummyAcOutdoorFamilyName,
                resourceFileDto.DummyAcIndoorFamilyName,
                resourceFileDto.DummyVFanFamilyName,
            };

            this.ParameterListCommand = new DelegateCommand(
                canExecute: () => true,
                execute: DownloadParameterList);
            this.CloseCommand = new DelegateCommand(
                canExecute: () => true,
                execute: () => RaiseRequestClose());
        }

        public IReadOnlyList<string> ResourceFileNames { get; }

        /// <summary>Where the downloaded parameter list was written.</summary>
        public string ParameterListFilePath
        {
            get => _parameterListFilePath;
            // SetProperty notifies only when the path changes, so a second download to the same
            // file raises no PropertyChanged.
            private set => SetProperty(ref _parameterListFilePath, value);
        }

        public ICommand ParameterListCommand { get; }
        public ICommand CloseCommand { get; }

        private void DownloadParameterList()
        {
            // Only the parameter list is downloaded here; if Download throws, the property keeps
            // its previous value, which starts empty.
            this.ParameterListFilePath = _fileDownloader.Download(_resourceFileDto.ParameterListFileName).FullName;
        }
    }
}
