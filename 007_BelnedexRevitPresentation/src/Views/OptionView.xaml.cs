/*
 * Backs a folder choice for an OptionViewModel: its dialog request opens a folder picker and
 * returns the chosen folder, its message request shows an error box, and its close request ends
 * the window with a positive result. Handlers are attached only when DataContext is an
 * OptionViewModel at load time, and they are removed, with the reference cleared, on unload.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.IO;
using Belnedex.Revit.Presentation.ViewModels;

namespace Belnedex.Revit.Presentation.Views
{
    /// <summary>
    /// OptionView.xaml の相互作用ロジック
    /// </summary>
    public partial class OptionView : Window
    {
        private OptionViewModel _viewModel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OptionView()
        {
            InitializeComponent();
        }

        #region EventHandler
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            //ViewModleの取得を試みる
            if (DataContext is OptionViewModel viewModel)
            {
                _viewModel = viewModel;
                _viewModel.ShowFileDialogHandler += OpenFolderDialog;
                _viewModel.RequestClose += WindowClosed;
                _viewModel.ShowMessage += ShowErrorMessage;
            }
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.ShowFileDialogHandler -= OpenFolderDialog;
                _viewModel.RequestClose -= WindowClosed;
                _viewModel.ShowMessage -= ShowErrorMessage;
                // Clearing the reference makes a second unload skip the detach instead of acting
                // on the view model again.
                _viewModel = null;
            }
        }
        #endregion

        #region Method
        private string OpenFolderDialog(string initDirectory)
        {
            // A cancelled dialog returns initDirectory as given, even when it was not an existing
            // folder.
            string res = initDirectory;
            using (CommonOpenFileDialog cofd = new CommonOpenFileDialog())
            {
                // With folder picking on, FileName holds the chosen folder's path rather than a
                // file.
                cofd.IsFolderPicker = true;

                // Directory.Exists is false for null, empty or missing paths, so any of these
                // opens the picker on the desktop instead.
                if (Directory.Exists(initDirectory))
                {
                    cofd.InitialDirectory = initDirectory;
                }
                else
                {
                    cofd.InitialDirectory = (Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                }

                if (cofd.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    res = cofd.FileName;
                }
            }

            return res;
        }

        private void WindowClosed()
        {
            //ダイアログサインをOKにして閉じる
            DialogResult = true;
            Close();
        }

        private void ShowErrorMessage(string message)
        {
            MessageBox.Show(this, message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        #endregion
    }
}
