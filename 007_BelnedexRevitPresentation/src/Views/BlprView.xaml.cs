/*
 * Connects a BlprViewModel to real UI actions: its file-open request gets a dialog whose chosen
 * path is handed back, its message request gets an information box, and its close request ends the
 * window with a positive result. The handlers are attached in the load handler and detached in the
 * unload handler, so DataContext must be set before loading.
 */
using System.IO;
using System.Windows;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;

using Belnedex.Revit.Presentation.ViewModels;

namespace Belnedex.Revit.Presentation.Views
{
    /// <summary>
    /// BlprView.xaml の相互作用ロジック
    /// </summary>
    public partial class BlprView : Window
    {
        /// <summary>
        /// Stays null when DataContext is not a BlprViewModel, and both handlers check for that
        /// before touching events.
        /// </summary>
        private BlprViewModel _viewModel;

        public BlprView()
        {
            InitializeComponent();
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            //ViewModelの取得を試みる
            _viewModel = DataContext as BlprViewModel;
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
                _viewModel.RequestClose -= WindowClosed;
            }
        }

        private string ShowOpenFileDialog(string initFilePath)
        {
            // Starts as the input path so that a cancelled dialog returns it unchanged, which
            // means the caller cannot tell a cancel from choosing the same file.
            string res = initFilePath;

            using (var cofd = new CommonOpenFileDialog())
            {
                //初期パス設定
                if (!string.IsNullOrWhiteSpace(initFilePath))
                {
                    // For example, C:\work\a.blpr opens the dialog in C:\work, while a bare name
                    // like a.blpr gives an empty directory.
                    cofd.InitialDirectory = Path.GetDirectoryName(initFilePath);
                }

                //フィルター設定
                cofd.Filters.Add(new CommonFileDialogFilter("blpr Files", ".blpr;.json"));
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

        private void WindowClosed()
        {
            //ダイアログサインをOKにして閉じる
            DialogResult = true;
            Close();
        }
    }
}
