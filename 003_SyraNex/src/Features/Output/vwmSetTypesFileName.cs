/*
 * View model for picking the output file of a family type data export in frmOutputTypes.
 * OutputFileCommand opens a save dialog filtered to .rblp and stores the chosen path. OkCommand
 * checks that the path is non-empty, that its folder exists and that the indexer can create it. It
 * then asks for confirmation, with a warning when the file would be overwritten, and runs
 * OutputTypesExecute on the window's vwmOutputTypes DataContext. CancelCommand closes the window
 * with DialogResult false.
 */
using Autodesk.Revit.DB;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SyraNex;
using SyraNex.Features.Common;

namespace SyraNex.Features.Output
{
    public class vwmSetTypesFileName : ViewModelBase
    {
        /// <summary>
        /// Serves as the owner for message boxes and the file dialog; its DataContext is expected
        /// to be a vwmOutputTypes, not this class.
        /// </summary>
        private frmOutputTypes ParentWindow;
        /// <summary>
        /// Holds the most recently constructed instance, and each new construction replaces it.
        /// </summary>
        public static vwmSetTypesFileName Object { get; set; }

        public string OutputDocumentFileName { get; set; } = "";
        /// <summary>
        /// Raises change notification so the bound text updates when the file dialog sets the path.
        /// </summary>
        public string OutputFileName
        {
            get { return _outputFileName; }
            set
            {
                _outputFileName = value;
                RaisePropertyChanged(() => OutputFileName);
            }
        }
        public ICommand OkCommand { get; protected set; }
        public ICommand CancelCommand { get; protected set; }
        public ICommand OutputFileCommand { get; protected set; }

        private string _outputFileName = "";

        public vwmSetTypesFileName(frmOutputTypes parentWindow)
        {
            ParentWindow = parentWindow;

            // To support access from UI events etc.
            Object = this;

            // setup command delegates
            OkCommand = new RelayCommand<string>(OkExecute);
            CancelCommand = new RelayCommand<string>(CancelExecute);
            OutputFileCommand = new RelayCommand<string>(OutputFileExecute);
        }
        /// <summary>
        /// Holds the message from the last indexer evaluation, or null when it passed.
        /// </summary>
        private string _error = "";

        /// <summary>
        /// [OK]ボタンが押された
        /// </summary>
        private void OkExecute(string args)
        {
            // Checked first because Path.GetDirectoryName rejects an empty string; a bare name
            // such as "a.rblp" gives an empty folder, which then fails the next check.
            if (string.IsNullOrEmpty(OutputFileName))
            {
                MessageBox.Show(ParentWindow, "出力ファイル名を指定してください。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (!Directory.Exists(Path.GetDirectoryName(OutputFileName)))
            {
                MessageBox.Show(ParentWindow, "出力フォルダが存在しません。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The indexer shows its own error box, so a failure here returns without another
            // message.
            if (!string.IsNullOrEmpty(this["OutputFileName"]))
            {
                return;
            }

            if (string.IsNullOrEmpty(this.Error))
            {
                string Msg = "";
                MessageBoxImage Icon = MessageBoxImage.None;
                if (File.Exists(OutputFileName))
                {
                    Msg = "B-LOOP連携ファミリータイプデータの出力を開始します。\n\n" + OutputFileName + "\nは既に存在するため上書きされます。\n\nよろしいでしょうか？";
                    Icon = MessageBoxImage.Warning;
                }
                else
                {
                    Msg = "B-LOOP連携ファミリータイプデータの出力を開始します。\n\nよろしいでしょうか？";
                    Icon = MessageBoxImage.Information;
                }
                // Only Yes starts the export; No leaves the dialog open for another attempt.
                if (MessageBoxResult.Yes == MessageBox.Show(ParentWindow, Msg, SystemData.AppName, MessageBoxButton.YesNo, Icon))
                {
                    // The export runs in the window's vwmOutputTypes DataContext.
                    var vwm = ParentWindow.DataContext as vwmOutputTypes;
                    vwm.OutputTypesExecute();
                }
            }
        }

        /// <summary>
        /// [Cancel]ボタンが押された
        /// </summary>
        private void CancelExecute(string args)
        {
            // Reports cancellation as false to the caller of ShowDialog.
            ParentWindow.DialogResult = false;
            ParentWindow.Close();
        }

        /// <summary>
        /// [出力ファイル選択]ボタンが押された
        /// </summary>
        private void OutputFileExecute(string args)
        {
            using (var dialog = new CommonSaveFileDialog())
            {
                dialog.Title = "ファイルを選択してください";

                //拡張子を指定する場
                dialog.DefaultExtension = ".rblp".Substring(1);
                // Overwrite confirmation is not done here; OkExecute asks instead.
                dialog.OverwritePrompt = false;
                dialog.Filters.Add(new CommonFileDialogFilter("データファイル", "*.rblp"));
                dialog.Filters.Add(new CommonFileDialogFilter("すべてのファイル", "*.*"));

                //出力ファイルが指定されていたら、出力ファイルの初期設定
                if ("" != OutputFileName)
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(OutputFileName);
                    dialog.DefaultDirectory = Path.GetDirectoryName(OutputFileName);
                    dialog.DefaultFileName = Path.GetFileName(OutputFileName);
                }

                // On cancel, OutputFileName stays unchanged.
                if (dialog.ShowDialog(ParentWindow) == CommonFileDialogResult.Ok)
                {
                    this.OutputFileName = dialog.FileName;
                }
            }
        }



        public override void OnLoaded()
        {
        }


        /// <summary>
        /// Overwritten on each indexer read, including with null on success.
        /// </summary>
        public string Error
        {
            get
            {
                return _error;
            }
            set
            {
                _error = value;
            }
        }

        /// <summary>
        /// Validates only "OutputFileName"; other names give null. It is skipped when there is no
        /// parent window or while Initialising. A failure shows an error box every time the indexer
        /// is read.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string result = null;
                if (null != ParentWindow && !Initialising)
                {
                    if (propertyName == "OutputFileName")
                    {
                        try
                        {
                            // Proves the path is writable by creating and then deleting the file;
                            // a file that already exists is not tested.
                            if (!File.Exists(OutputFileName))
                            {
                                // 一時ファイルを作成する
                                // ファイルストリームを取得する
                                using (FileStream fileStream = File.Create(OutputFileName))
                                {
                                    // ファイルストリームを閉じる
                                    fileStream.Close();
                                    // The stream is closed before the delete so the file handle is
                                    // released.
                                    File.Delete(OutputFileName);
                                }
                            }
                        }
                        catch
                        {
                            // Any exception, such as an invalid path or denied access, becomes
                            // this message.
                            result = "出力先ファイルを作成できません";
                        }
                    }
                    Error = result;

                    if (!string.IsNullOrEmpty(this.Error))
                    {
                        MessageBox.Show(ParentWindow, this.Error, SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Error);

                    }
                }
                return result;
            }
        }


    }
}
