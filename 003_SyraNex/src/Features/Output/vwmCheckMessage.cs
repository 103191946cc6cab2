/*
 * Backs the dialog that SpatialCheck fills with its overlap report. TitleMessage and MainMessage
 * notify bindings on every set, and the OK command closes the window.
 */
using System;
using SyraNex.Features.Common;
using System.Windows.Input;

namespace SyraNex.Features.Output
{
    public class vwmCheckMessage : ViewModelBase
    {
        /// <summary>
        /// Points to the most recently constructed instance.
        /// </summary>
        public static vwmCheckMessage Object { get; set; }
        public ICommand OKCommand { get; protected set; }
        public string TitleMessage { get { return _TitleMessage; } set { _TitleMessage = value; RaisePropertyChanged(PropertyHelper.GetName(() => TitleMessage)); } }
        public string MainMessage { get { return _MainMessage; } set { _MainMessage = value; RaisePropertyChanged(PropertyHelper.GetName(() => MainMessage)); } }
        public string _TitleMessage = "";
        public string _MainMessage = "";
        public vwmCheckMessage(frmCheckMessage dlg)
        {
            Object = this;
            Window = dlg;
            OKCommand = new RelayCommand<string>(this.OKExecute);
        }
        private void OKExecute(string args)
        {
            // OK closes the window with a false dialog result, so ShowDialog returns false even
            // when the report is acknowledged.
            Window.DialogResult = false;
            Window.Close();
        }
        public override void OnLoaded()
        {

        }
        public override bool OnClosing()
        {
            return false;
        }
        public override void OnClosed()
        {
        }
    }
}
