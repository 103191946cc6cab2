/*
 * Holds what a progress panel displays: an indeterminate flag, maximum and current counts, a main
 * message, a sub-message and a progress text. Each of these raises a change notification so bound
 * controls update. Creating an instance stores it in the static Object, which lets code without a
 * reference reach the latest one. The cancel command asks the user to confirm. On Yes it sets
 * Canceled and closes the owning window. Canceled raises no notification, so work loops have to
 * read it themselves.
 */
using SyraNex.Features.Common;
using System;
using System.Windows;
using System.Windows.Input;

namespace SyraNex.Features.Output
{
    public class vwmProgress : ViewModelBase
    {
        /// <summary>
        /// Overwritten by every constructor call, so it always points at the last progress model
        /// created.
        /// </summary>
        public static vwmProgress Object { get; set; }

        private System.Windows.Window ParentWindow;

        private bool _isIndeterminate = true;
        public bool IsIndeterminate
        {
            get
            {
                return _isIndeterminate;
            }
            set
            {
                _isIndeterminate = value;
                this.RaisePropertyChanged(() => IsIndeterminate);
            }
        }

        /// <summary>
        /// With MaxCount starting at 1 and CurrentCount at 0, a determinate bar starts out empty
        /// rather than dividing by zero.
        /// </summary>
        private double _maxCount = 1;
        public double MaxCount
        {
            get
            {
                return _maxCount;
            }
            set
            {
                this._maxCount = value;
                this.RaisePropertyChanged(() => MaxCount);
            }
        }

        private double _currentCount = 0;
        public double CurrentCount
        {
            get
            {
                return _currentCount;
            }
            set
            {
                this._currentCount = value;
                this.RaisePropertyChanged(() => CurrentCount);
            }
        }

        private string _message = "データ取得中";
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                this._message = value;
                this.RaisePropertyChanged(() => Message);
            }
        }

        private string _subMessage = "";
        public string SubMessage
        {
            get
            {
                return _subMessage;
            }
            set
            {
                this._subMessage = value;
                this.RaisePropertyChanged(() => SubMessage);
            }
        }

        private string _progress = "";
        public string Progress
        {
            get
            {
                return _progress;
            }
            set
            {
                this._progress = value;
                this.RaisePropertyChanged(() => Progress);
            }
        }

        private bool _canceled = false;
        public bool Canceled
        {
            get
            {
                return _canceled;
            }
            // Unlike the other setters, this one raises no PropertyChanged. It can only be set
            // from this class or a subclass.
            protected set
            {
                this._canceled = value;
            }
        }

        public ICommand CancelCommand
        {
            get;
            protected set;
        }

        public vwmProgress(System.Windows.Window parentWindow)
        {
            this.ParentWindow = parentWindow;
            vwmProgress.Object = this;

            CancelCommand = new RelayCommand<string>(CancelExecute);
        }

        private void CancelExecute(string args)
        {
            // Only a Yes answer cancels. No leaves Canceled false and the window open, and the
            // question box is owned by ParentWindow.
            if (MessageBoxResult.Yes == MessageBox.Show(this.ParentWindow, Constants.Constants.OutputCommandName + "処理を中断します。\n\nよろしいでしょうか？", SystemData.AppName, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question))
            {
                this.Canceled = true;
                this.ParentWindow.Close();
            }
        }

    }
}
