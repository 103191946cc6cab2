/*
 * Lets an InstanceLocationViewModel drive the window: a file-open request shows a dialog filtered
 * to .blpr files and returns the chosen path, a message request shows an information box, and a
 * close request ends the window with a positive result. Handlers are wired when the load handler
 * reads DataContext and removed in the unload handler, so the view model must be assigned first.
 */
using System.IO;
using System.Windows;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;

using Belnedex.Revit.Presentation.ViewModels;

namespace Belnedex.Revit.Presentation.Views
{
    /// <summary>
    /// InstanceLocationView.xaml の相互作用ロジック
    /// </summary>
    public partial class InstanceLocationView : Window
    {
        private InstanceLocationViewModel _viewModel;

        public InstanceLocationView()
        {
            InitializeComponent();
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            //ViewModelの取得を試みる
            _viewModel = DataContext as InstanceLocationViewModel;
            if (_viewModel != null)
            {
                _viewModel.ShowOpenFileDialog += ShowOpenFileDialog;
                _viewModel.ShowMessage += ShowOkMessage;
                _viewModel.RequestClose += WindowClosed;
            }
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            //プロパティの解放
            if (_viewModel != null)
            {
                _viewModel.ShowOpenFileDialog -= ShowOpenFileDialog;
                _viewModel.ShowMessage -= ShowOkMessage;
                // Removing the same three handlers takes the window out of the view model's event
                // lists. The reference in _viewModel is kept, and a later run of the load handler
                // replaces it.
                _viewModel.RequestClose -= WindowClosed;
            }
        }

        private string ShowOpenFileDialog(string initFilePath)
        {
            string res = initFilePath;

            using (var cofd = new CommonOpenFileDialog())
            {
                //初期パス設定
                if (!string.IsNullOrWhiteSpace(initFilePath))
                {
                    cofd.InitialDirectory = Path.GetDirectoryName(initFilePath);
                }

                //フィルター設定
                cofd.Filters.Add(new CommonFileDialogFilter("blpr Files", "*.blpr"));
                cofd.Filters.Add(new CommonFileDialogFilter("All Files", "*.*"));

                //ダイログ表示
                if (cofd.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    res = cofd.FileName;
                }
            }

            return res;
        }

        private void ShowOkMessage(string message)
        {
            MessageBox.Show(this, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Setting DialogResult requires the window to have been shown with ShowDialog; on a
        /// modeless window WPF throws InvalidOperationException before Close is reached.
        /// </summary>
        private void WindowClosed()
        {
            //ダイアログサインをOKにして閉じる
            DialogResult = true;
            Close();
        }
    }
}
