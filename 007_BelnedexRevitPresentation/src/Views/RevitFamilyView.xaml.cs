/*
 * Connects a RevitFamilyViewModel to the window: its message request shows an information box with
 * no title, and its close request ends the window with a positive result. The subscriptions are
 * made in the load handler from DataContext and removed in the unload handler.
 */
using System.Windows;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;

using Belnedex.Revit.Presentation.ViewModels;

namespace Belnedex.Revit.Presentation.Views
{
    /// <summary>
    /// RevitFamilyView.xaml の相互作用ロジック
    /// </summary>
    public partial class RevitFamilyView : Window
    {
        /// <summary>
        /// Nullable because DataContext may hold another type; in that case no events are wired and
        /// unload does nothing.
        /// </summary>
        private RevitFamilyViewModel? _viewModel;

        public RevitFamilyView()
        {
            InitializeComponent();
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            //ViewModelの取得を試みる
            _viewModel = DataContext as RevitFamilyViewModel;
            if (_viewModel != null)
            {
                _viewModel.ShowMessage += ShowOkMessage;
                _viewModel.RequestClose += WindowClosed;
            }
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            //プロパティの解放
            if (_viewModel != null)
            {
                _viewModel.ShowMessage -= ShowOkMessage;
                _viewModel.RequestClose -= WindowClosed;
            }
        }

        private void ShowOkMessage(string message)
        {
            MessageBox.Show(this, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void WindowClosed()
        {
            //ダイアログサインをOKにして閉じる
            DialogResult = true;
            Close();
        }
    }
}
