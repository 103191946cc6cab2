using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Domain.Services.Queries;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Presentation.Models;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace Belnedex.Revit.Presentation.ViewModels
{
    /// <summary>
    /// Lists every equipment instance in the chosen export file with its room, floor, installation
    /// type and placement offset for the grid.
    /// </summary>
    public class InstanceLocationViewModel : ViewModelBase
    {
        #region Private Fields

        private readonly QueryContainerBase _queryContainer;
        private readonly ISpaceFinder _spaceFinder;
        private readonly IFloorFinder _floorFinder;
        private readonly IHostOffsetCalculator _hostOffsetCalculator;
        private readonly OptionEntity _optionEntity;

        // ファイルパス
        private string _selectedBlprFilePath = string.Empty;

        // グリッド表示用リスト
        private ObservableCollection<LocationDto> _instanceList = new();

        #endregion

        #region Public Constructors

        public InstanceLocationViewModel(
            QueryContainerBase queryContainer,
            IHostOffsetCalculator hostOffsetCalculator,
            ISpaceFinder spaceFinder,
            IFloorFinder floorFinder,
            IOptionEntityRepository optionEntityRepository)
        {
            _queryContainer = queryContainer;
            _hostOffsetCalculator = hostOffsetCalculator;
            _spaceFinder = spaceFinder;
            _floorFinder = floorFinder;
            // Options are read once here, so offset settings changed later are not seen until the
            // view model is rebuilt.
            _optionEntity = optionEntityRepository.Find();
            this.ShowFileDialogCommand = new DelegateCommand(
                canExecute: () => true,
                execute: ShowFileDialog);
            this.UpdateGridCommand = new DelegateCommand(
                canExecute: CanUpdate,
                execute: UpdateGrid);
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
                // Re-evaluates CanUpdate so the grid update command enables as soon as a path is
                // set.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public ObservableCollection<LocationDto> InstanceList => _instanceList;

        public ICommand ShowFileDialogCommand { get; }
        public ICommand UpdateGridCommand { get; }
        public ICommand CloseCommand { get; }

        #endregion

        #region Private Methods

        private void ShowFileDialog()
        {
            string startFileName = this.SelectedBlprFilePath ?? string.Empty;
            this.SelectedBlprFilePath = RaiseShowOpenFileDialog(startFileName);
        }

        private bool CanUpdate()
        {
            return !string.IsNullOrEmpty(this.SelectedBlprFilePath);
        }

        private void UpdateGrid()
        {
            // The list is cleared in place rather than replaced, because InstanceList returns this
            // same instance and the grid stays bound to it.
            _instanceList.Clear();
            // The file path must be set before the query runs, since GetAll reads from this file.
            _queryContainer.SetFilePath(new FileInfo(this.SelectedBlprFilePath));

            foreach (var instance in _queryContainer.EqInstanceQuery.GetAll())
            {
                // スペース
                var space = _spaceFinder.Find(instance.SpaceUid);
                // Unresolved rooms and floors fall back to the raw Uid so the row still identifies
                // them.
                string spaceName = space?.Name ?? instance.SpaceUid;

                // 床面
                string floorName = _floorFinder.Find(instance.FloorUid)?.Name ?? instance.FloorUid;

                // Instances with no installation type are looked up as ceiling-penetrate when
                // choosing the offset, while the row itself still shows the original type.
                var installtionType = instance.InstallationType == InstallationType.None ?
                    InstallationType.天埋 : instance.InstallationType;

                // 設置オフセット
                var offsetList = _optionEntity.OffsetList;
                // FirstOrDefault yields null when no option entry matches the type, and the DTO
                // construction below dereferences the result without a check.
                var installationOffset = offsetList.FirstOrDefault(x => x.InstallationType == installtionType);

                // Rooms that are not found get a zero ceiling height.
                var ceilingHeight = space?.CeilingHeight ?? Dimension.Zero;

                // ホスト勝ちのオフセット
                var hostTakezOffset = _hostOffsetCalculator.CalculateHostOffset(
                    installationType: instance.InstallationType,
                    ceilingHeight: ceilingHeight);

                // The level offset is always empty; the calculated host offset is not placed into
                // the row.
                var locationValue = string.Empty;

                var dto = new LocationDto(
                    replicaUid: instance.Guid,
                    machineNumber: instance.MachineNumber,
                    installationType: instance.InstallationType,
                    floorType: installationOffset.BaseSurface,
                    floorOffest: installationOffset.Value.ToString(),
                    levelOffest: locationValue,
                    spaceNumber: spaceName,
                    floorNumber: floorName,
                    instanceName: instance.InstanceName,
                    typeName: instance.SymbolName,
                    familyName: instance.FamilyName);
                _instanceList.Add(dto);
            }
        }

        #endregion
    }
}
