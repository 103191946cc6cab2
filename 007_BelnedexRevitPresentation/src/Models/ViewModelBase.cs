using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Belnedex.Revit.Presentation.Models
{
    /// <summary>
    /// Base of the view models: property change notice, and the requests a view answers
    /// (file dialog, message, close) raised as events the view subscribes to when it loads.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Asks the view for a file path, starting from the given path.</summary>
        public event Func<string, string> ShowOpenFileDialog;

        public event Action<string> ShowMessage;

        public event Action RequestClose;

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value)) return false;
            field = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns the view's answer, or the given path unchanged when no view listens.
        /// </summary>
        protected string RaiseShowOpenFileDialog(string initFilePath)
        {
            return ShowOpenFileDialog != null ? ShowOpenFileDialog(initFilePath) : initFilePath;
        }

        protected void RaiseShowMessage(string message)
        {
            ShowMessage?.Invoke(message);
        }

        protected void RaiseRequestClose()
        {
            RequestClose?.Invoke();
        }
    }
}
