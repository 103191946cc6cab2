/*
 * Shows progress for a ProgressViewModel and answers its prompts: an OK request shows an
 * information box, a yes/no request shows a question box whose answer goes back as a bool, and a
 * close request ends the window with a positive result. Handlers attach when the load handler
 * finds that view model in DataContext and detach on unload.
 */
using Belnedex.Revit.Presentation.ViewModels;
using System.Windows;

namespace Belnedex.Revit.Presentation.Views
{
    /// <summary>
    /// ProgressView.xaml の相互作用ロジック
    /// </summary>
    public partial class ProgressView : Window
    {
        /// <summary>
        /// Kept so the unload handler can detach from the same instance it attached to.
        /// </summary>
        private ProgressViewModel _viewModel;

        public ProgressView()
        {
            InitializeComponent();
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            //ViewModleの取得を試みる
            _viewModel = DataContext as ProgressViewModel;
            if (_viewModel != null)
            {
                _viewModel.OkMessegner += ShowOkMessage;
                _viewModel.YesOrNoMessenger += ShowYesOrNoMessage;
                _viewModel.RequestClose += WindowClosed;
            }
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            //プロパティの解放
            if (_viewModel != null)
            {
                _viewModel.OkMessegner -= ShowOkMessage;
                _viewModel.YesOrNoMessenger -= ShowYesOrNoMessage;
                _viewModel.RequestClose -= WindowClosed;
            }
        }

        private void ShowOkMessage(string message)
        {
            MessageBox.Show(this, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private bool ShowYesOrNoMessage(string message)
        {
            var res = MessageBox.Show(this, message, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Only Yes gives true; any other result gives false.
            return res == MessageBoxResult.Yes;
        }

        private void WindowClosed()
        {
            //ダイアログサインをOKにして閉じる
            DialogResult = true;
            Close();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
