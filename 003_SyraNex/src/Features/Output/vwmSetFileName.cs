/*
 * Backs the output-file step of the output wizard in frmOutput, where the user picks a target
 * file, and then confirms and starts the output. The browse command fills OutputFileName from a
 * save dialog. The OK and previous commands both check the path in the same order: not empty,
 * folder exists, then a create-and-delete probe run through the string indexer. Only after all
 * three pass does OK ask for confirmation and call OutputExecute on the window's vwmOutput. The
 * previous command instead switches the active tab to the boundary page.
 */
using SyraNex.Constants;
using SyraNex.Features.Common;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Input;

namespace SyraNex.Features.Output
{

    public class vwmSetFileName
        : ViewModelBase
    {
        /// <summary>
        /// Owner window for every message box and the save dialog; its DataContext is cast to
        /// vwmOutput to switch tabs and start the output, so it must hold a vwmOutput.
        /// </summary>
        private frmOutput ParentWindow;
        private string _outputFileName = "";

        public string OutputDocumentFileName { get; set; } = "";

        /// <summary>
        /// Setting the path only stores it and raises change notification; it is checked later,
        /// when a command reads this["OutputFileName"].
        /// </summary>
        public string OutputFileName
        {
            get => _outputFileName;
            set
            {
                _outputFileName = value;
                RaisePropertyChanged(() => OutputFileName);
            }
        }

        #region Command privite

        #region  OkCommand

        public ICommand OkCommand { get; protected set; }

        #endregion OkCommand

        #region  PrevCommand

        public ICommand PrevCommand { get; protected set; }

        #endregion PrevCommand

        #region  CancelCommand

        public ICommand CancelCommand { get; protected set; }

        #endregion CancelCommand

        #region OutputFileCommand

        public ICommand OutputFileCommand { get; protected set; }

        #endregion OutputFileCommand
        #endregion Command privite


        /// <summary>
        /// Static, and reassigned by every constructor call, so it refers to the most recently
        /// created instance.
        /// </summary>
        public static vwmSetFileName Object { get; set; }

        /// <summary>
        /// Holds the message from the last indexer evaluation that ran its check, so OkExecute and
        /// PrevExecute can read it after calling the indexer.
        /// </summary>
        private string _error = "";
        #region エラー

        public string Error
        {
            get => _error;
            set
            {
                _error = value;
            }
        }

        #endregion エラー

        #region IDataErrorInfo メンバ
        /// <summary>
        /// Validates by property name; only "OutputFileName" is checked, and any other name yields
        /// null. Nothing is checked while ParentWindow is null or the base's Initialising flag is
        /// set; then Error keeps its previous value. When a message results, it is shown here as an
        /// error box and also returned.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string result = null;
                if (null != ParentWindow && !Initialising)
                {
                    switch (propertyName)
                    {
                        case "OutputFileName":
                            try
                            {
                                // Probes whether the path can be written by creating the file and
                                // deleting it again; a file that already exists is not probed and
                                // counts as valid.
                                if (!File.Exists(this.OutputFileName))
                                {
                                    using FileStream f = File.Create(this.OutputFileName);
                                    // The stream is closed explicitly because the using
                                    // declaration only disposes it at the end of the block, which
                                    // comes after File.Delete; an open handle would make the
                                    // delete fail.
                                    f.Close();
                                    File.Delete(this.OutputFileName);
                                }
                            }
                            catch
                            {
                                // Any exception from creating or deleting the file lands here, so
                                // a bad path, missing rights or a locked file all give this same
                                // message.
                                result = "出力先ファイルを作成できません";
                            }
                            break;
                    }
                    Error = result;
                    if (!string.IsNullOrEmpty(Error))
                    {
                        MessageBox.Show(ParentWindow, Error, SystemData.AppName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                }
                return result;
            }
        }

        #endregion

        public vwmSetFileName(frmOutput parentWindow)
        {
            ParentWindow = parentWindow;

            Object = this;

            // OKボタン
            this.OkCommand = new RelayCommand<string>(OkExecute);
            // 戻るボタン
            this.PrevCommand = new RelayCommand<string>(PrevExecute);
            // キャンセルボタン
            this.CancelCommand = new RelayCommand<string>(CancelExecute);
            this.OutputFileCommand = new RelayCommand<string>(OutputFileExecute);
        }

        /// <summary>
        /// Checks run from cheapest to most costly, and each failure shows its own message and
        /// stops. For example, a bare name such as "out.rblp" has an empty directory part, so
        /// Directory.Exists fails and the folder warning is shown before any file is touched.
        /// </summary>
        private void OkExecute(string args)
        {
            //出力ファイルパスが空白ならメッセージを出して終了
            if (string.IsNullOrEmpty(OutputFileName))
            {
                MessageBox.Show(ParentWindow, "出力ファイル名を指定してください。", SystemData.AppName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }
            //出力ファイルのフォルダが無ければメッセージを出して終了
            if (!Directory.Exists(Path.GetDirectoryName(OutputFileName)))
            {
                MessageBox.Show(ParentWindow, "出力フォルダが存在しません。", SystemData.AppName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }

            // idataerrorinfoプロパティのチェック
            if (!string.IsNullOrEmpty(this["OutputFileName"]))
            {
                return;
            }

            //エラーが無ければ
            if (string.IsNullOrEmpty(Error))
            {
                string message = "";
                System.Windows.MessageBoxImage messageBoxImage = System.Windows.MessageBoxImage.None;
                //既存の出力ファイルがあれば上書きの確認メッセージ
                if (File.Exists(OutputFileName))
                {
                    message = Constants.Constants.OutputRblpCommandName + "を開始します。\n\n" +
                        OutputFileName + "\n" +
                        "は既に存在するため上書きされます。\n\n" +
                        "よろしいでしょうか？";
                    messageBoxImage = System.Windows.MessageBoxImage.Exclamation;
                }
                else
                {
                    message = Constants.Constants.OutputRblpCommandName + "を開始します。\n\n" +
                        "よろしいでしょうか？";
                    messageBoxImage = System.Windows.MessageBoxImage.Information;
                }
                // Only an explicit Yes starts the output; No or closing the box leaves the wizard
                // open on this step.
                if (System.Windows.MessageBoxResult.Yes == MessageBox.Show(ParentWindow, message, SystemData.AppName, System.Windows.MessageBoxButton.YesNo, messageBoxImage))
                {
                    //出力処理開始
                    ((vwmOutput)ParentWindow.DataContext).OutputExecute();
                }
            }
        }

        /// <summary>
        /// Applies the same three checks as OkExecute before leaving the page, so the user cannot
        /// move back with an unusable path.
        /// </summary>
        private void PrevExecute(string args)
        {
            //出力ファイルパスが空白ならメッセージを出して終了
            if (string.IsNullOrEmpty(OutputFileName))
            {
                MessageBox.Show(ParentWindow, "出力ファイル名を指定してください。", SystemData.AppName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }
            //出力ファイルのフォルダが無ければメッセージを出して終了
            if (!Directory.Exists(Path.GetDirectoryName(OutputFileName)))
            {
                MessageBox.Show(ParentWindow, "出力フォルダが存在しません。", SystemData.AppName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }

            // idataerrorinfoプロパティのチェック
            if (!string.IsNullOrEmpty(this["OutputFileName"]))
            {
                return;
            }

            //エラーが無ければ前のタブに進む
            if (string.IsNullOrEmpty(Error))
            {
                ((vwmOutput)ParentWindow.DataContext).ActiveTab = ParentWindow.Boundary;
            }
        }

        /// <summary>
        /// Setting DialogResult to false before Close makes ShowDialog on the window return false.
        /// </summary>
        private void CancelExecute(string args)
        {
            ParentWindow.DialogResult = false;
            ParentWindow.Close();
        }

        /// <summary>
        /// Lets the user pick the target with a save dialog that defaults to the "rblp" extension
        /// (".rblp" minus its leading dot) and also offers an all-files filter. The dialog's own
        /// overwrite prompt is switched off because OkExecute asks about overwriting.
        /// </summary>
        private void OutputFileExecute(string args)
        {
            using CommonSaveFileDialog dlg = new()
            {
                Title = "ファイルを選択してください",
                DefaultExtension = ".rblp".Substring(1)
            };
            //上書き確認を表示しない
            dlg.OverwritePrompt = false;
            //ダイアログのフィルタ設定
            dlg.Filters.Add(new CommonFileDialogFilter("データファイル", "*.rblp"));
            dlg.Filters.Add(new CommonFileDialogFilter("すべてのファイル", "*.*"));

            //ファイルパスが設定されていれば
            if ("" != OutputFileName)
            {
                // When a path is already set, the dialog opens in its folder with its file name
                // pre-filled, so reopening the browser keeps the earlier choice.
                dlg.InitialDirectory = Path.GetDirectoryName(OutputFileName);
                dlg.DefaultDirectory = Path.GetDirectoryName(OutputFileName);
                dlg.DefaultFileName = Path.GetFileName(OutputFileName);
            }
            //ファイル選択ダイアログ
            if (dlg.ShowDialog(ParentWindow) == CommonFileDialogResult.Ok)
            {
                // Only an OK result replaces the path; cancelling the dialog leaves OutputFileName
                // unchanged.
                OutputFileName = dlg.FileName;
            }
        }

        /// <summary>
        /// ロードされた時に呼ばれるオーバーライドメソッド
        /// </summary>
        public override void OnLoaded()
        {
        }
    }
}
