using SyraNex.Features.Common;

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
        }
    }
}
