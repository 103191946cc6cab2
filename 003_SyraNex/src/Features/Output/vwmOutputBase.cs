/*
 * Holds the state shared by the output view models: the document and Output being run, the
 * visibility of the settings and progress views, and the progress-bar methods that long
 * synchronous work calls. UpdateCount advances the bar and returns the cancel flag, and DoEvents
 * keeps the window responsive between steps.
 */
using System;
using Belnedex.Revit.Infrastructure.Common;
using Autodesk.Revit.DB;
using SyraNex.Features.Common;
using SyraNex.Constants;
using System.Windows;
using Visibility = System.Windows.Visibility;
using System.Windows.Input;
using Belnedex.Revit.Infrastructure.Revit;

namespace SyraNex.Features.Output
{
    public class vwmOutputBase : ViewModelBase
    {
        public static vwmOutputBase Object { get; set; }
        protected Document _document;
        protected Output _output;
        public Output Output { get { return _output; } }

        /// <summary>
        /// Cursor saved by OutputExecute before the wait cursor; InitCount restores it.
        /// </summary>
        public Cursor Cursor { get; set; }
        public Visibility _SettingVisible;
        public Visibility SettingVisible
        {
            get { return _SettingVisible; }
            set
            {
                _SettingVisible = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => SettingVisible));
            }
        }
        /// <summary>
        /// The progress view starts hidden.
        /// </summary>
        public Visibility _ExecuteVisible = Visibility.Collapsed;
        public Visibility ExecuteVisible
        {
            get { return _ExecuteVisible; }
            set
            {
                _ExecuteVisible = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => ExecuteVisible));
            }
        }
        protected vwmProgress _ProgressCtr;
        public vwmProgress ProgressCtr
        {
            get { return _ProgressCtr; }
            set { _ProgressCtr = value; }
        }

        public void InitCount(double maxCount)
        {
            var progress = vwmProgress.Object;
            progress.CurrentCount = 0;
            progress.IsIndeterminate = false;
            progress.MaxCount = maxCount;
            Window.Cursor = Cursor;
            DoEvents();
        }
        public bool UpdateCount(string message, string subMessage)
        {
            var progress = vwmProgress.Object;
            progress.IsIndeterminate = false;
            progress.CurrentCount = progress.CurrentCount + 1;
            progress.Message = message;
            progress.SubMessage = subMessage;
            // Percent with no decimals, then the count: CurrentCount 3 and MaxCount 12 give "25%
            // (3/12)".
            progress.Progress = (progress.CurrentCount / progress.MaxCount * 100.0).ToString("F0") + "% (" + progress.CurrentCount.ToString("F0") + "/" + progress.MaxCount.ToString("F0") + ")";
            DoEvents();
            // The flag is read after pumping, so a cancel clicked during this step reaches the
            // caller at once.
            return vwmProgress.Object.Canceled;
        }
        public void DoEvents()
        {
            var frame = new System.Windows.Threading.DispatcherFrame();
            var callback = new System.Windows.Threading.DispatcherOperationCallback(obj =>
            {
                ((System.Windows.Threading.DispatcherFrame)obj).Continue = false;
                return null;
            });
            // The callback runs at background priority, after pending rendering and input, and
            // ends the nested frame, so PushFrame returns once the window has caught up.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, callback, frame);
            System.Windows.Threading.Dispatcher.PushFrame(frame);
        }
    }
}
