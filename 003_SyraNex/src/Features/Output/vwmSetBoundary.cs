using SyraNex.Features.Common;
using ElreTor;
using System.Windows.Input;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// Boundary tab of frmOutput: the two choices (wall center or core center) are one flag, so
    /// BoundaryCenter is always the opposite of BoundaryCore.
    /// </summary>
    public class vwmSetBoundary : ViewModelBase
    {
        public static vwmSetBoundary Object { get; set; }

        private frmOutput ParentWindow;
        public ICommand PrevCommand { get; protected set; }
        public ICommand NextCommand { get; protected set; }
        public ICommand CancelCommand { get; protected set; }

        private bool _BoundaryCore = false;
        public bool BoundaryCore
        {
            get => _BoundaryCore;
            set
            {
                _BoundaryCore = value;
                RaisePropertyChanged(() => BoundaryCore);
                RaisePropertyChanged(() => BoundaryCenter);
            }
        }

        public bool BoundaryCenter
        {
            get => !_BoundaryCore;
            set => BoundaryCore = !value;
        }

        /// <summary>
        /// True when an area scheme is exported; the view then allows only the core center.
        /// </summary>
        private bool _IsArea = false;
        public bool IsArea
        {
            get => _IsArea;
            set
            {
                _IsArea = value;
                RaisePropertyChanged(() => IsArea);
            }
        }

        public vwmSetBoundary(frmOutput parentWindow)
        {
            ParentWindow = parentWindow;
            Object = this;
            PrevCommand = new RelayCommand<string>(PrevExecute);
            NextCommand = new RelayCommand<string>(NextExecute);
            CancelCommand = new RelayCommand<string>(CancelExecute);
        }

        /// <summary>
        /// Back to the step vwmSetFloor's Next came from: the equipment-floor step when that authority
        /// is granted, otherwise the floor step.
        /// </summary>
        private void PrevExecute(string args)
        {
            if (CustomAuthority.Authority_EquipmentFloor)
            {
                ((vwmOutput)ParentWindow.DataContext).ActiveTab = ParentWindow.EquipmentFloor;
            }
            else
            {
                ((vwmOutput)ParentWindow.DataContext).ActiveTab = ParentWindow.Floor;
            }
        }

        private void NextExecute(string args)
        {
            ((vwmOutput)ParentWindow.DataContext).ActiveTab = ParentWindow.FileName;
        }

        private void CancelExecute(string args)
        {
            ParentWindow.DialogResult = false;
            ParentWindow.Close();
        }
    }
}
