/*
 * View model for an options window that edits four configuration parameters: curve tessellation
 * maximum length, unit settings file, IgnoreColumn and StartingUpdateChecked. OnLoaded reads them
 * from SystemData's configuration, and the bound commands handle OK, Cancel and browsing for a
 * unit file. The IDataErrorInfo indexer validates the two text values and shows an error box on
 * each failure. OkExecute saves only after both checks pass, writing each value back into the
 * configuration XML and calling SystemData.SaveConfigData before closing the window.
 */
using PeldaTo;
using SyraNex.Model;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using static SyraNex.Features.Option.vwmOption;

namespace SyraNex.Features.Option
{
    /// <summary>
    /// Obsolete makes the compiler warn wherever this class is referenced.
    /// </summary>
    [Obsolete("削除予定")]
    internal class vwmOption : Common.ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Both text fields start empty; if OnLoaded finds no unit file, UnitFileName stays empty
        /// and fails validation on OK.
        /// </summary>
        private string _tessellateMax = "";
        private string _unitFileName = "";

        /// <summary>
        /// 曲線分割最大長さ
        /// </summary>
        public string TessellateMax
        {
            get { return this._tessellateMax; }
            set
            {
                this._tessellateMax = value;
                RaisePropertyChanged(() => this.TessellateMax);
            }
        }

        /// <summary>
        /// 単位設定ファイル
        /// </summary>
        public string UnitFileName
        {
            get { return this._unitFileName; }
            set
            {
                this._unitFileName = value;
                RaisePropertyChanged(() => this.UnitFileName);
            }
        }

        private bool _ignoreColumn = false;
        public bool IgnoreColumn
        {
            get { return this._ignoreColumn; }
            set
            {
                this._ignoreColumn = value;
                RaisePropertyChanged(() => this.IgnoreColumn);
            }
        }


        private bool _startingUpdateChecked = false;
        public bool StartingUpdateChecked {
            get { return this._startingUpdateChecked; }
            set
            {
                this._startingUpdateChecked = value;
                RaisePropertyChanged(() => this.StartingUpdateChecked);
            }
        }

        /// <summary>
        /// OKボタンコマンド
        /// </summary>
        public System.Windows.Input.ICommand OkCommand { get; protected set; }

        /// <summary>
        /// キャンセルボタンコマンド
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand { get; protected set; }

        /// <summary>
        /// 単位設定ファイル編集ボタンコマンド
        /// </summary>
        public System.Windows.Input.ICommand UnitFileCommand { get; protected set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public vwmOption()
        {
            // Each button command is a RelayCommand<string>, and each handler ignores its string
            // argument.
            this.OkCommand = new Common.RelayCommand<string>(this.OkExecute);
            this.CancelCommand = new Common.RelayCommand<string>(this.CancelExecute);
            this.UnitFileCommand = new Common.RelayCommand<string>(this.UnitFileExecute);
        }

        #region メソッド

        /// <summary>
        /// OKボタン処理
        /// </summary>
        /// <param name="args">パラメータ</param>
        private void OkExecute(string args)
        {
            // Reading the indexer both validates and shows the error box on failure. TessellateMax
            // is checked first, so a bad length hides any unit file error until the length is
            // corrected.
            if (!string.IsNullOrEmpty(this["TessellateMax"]))
            {
                return;
            }
            if (!string.IsNullOrEmpty(this["UnitFileName"]))
            {
                return;
            }
            // When a window is attached, Error was just reset by the passing UnitFileName check,
            // so this branch runs after both checks succeed.
            if (string.IsNullOrEmpty(this.Error))
            {
                // Each setting becomes the value attribute of the matching parameter element;
                // booleans are stored as lowercase "true" or "false" to match the exact comparison
                // in OnLoaded.
                XmlElement paramElement = SystemData.ConfigSelectElement(new[] { "parameters", $"parameter{XmlDef.CreateAttString("name", "TessellateMax")}" });
                paramElement.SetAttribute("value", this.TessellateMax);
                paramElement = SystemData.ConfigSelectElement(new[] { "parameters", $"parameter{XmlDef.CreateAttString("name", "UnitFileName")}" });
                paramElement.SetAttribute("value", this.UnitFileName);
                paramElement = SystemData.ConfigSelectElement(new[] { "parameters", $"parameter{XmlDef.CreateAttString("name", "IgnoreColumn")}" });
                paramElement.SetAttribute("value", this.IgnoreColumn ? "true" : "false");
                paramElement = SystemData.ConfigSelectElement(new[] { "parameters", $"parameter{XmlDef.CreateAttString("name", "StartingUpdateChecked")}" });
                paramElement.SetAttribute("value", this.StartingUpdateChecked ? "true" : "false");
                // Saving happens once, after all four attributes are set.
                SystemData.SaveConfigData();
                MessageBox.Show(this.Window, "設定を保存しました", SystemData.AppName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                // ウィンドウを閉じる
                this.Window.Close();
            }
        }

        /// <summary>
        /// キャンセルボタン処理
        /// </summary>
        /// <param name="args">パラメータ</param>
        private void CancelExecute(string args)
        {
            // ウィンドウを閉じる
            this.Window.Close();
        }

        /// <summary>
        /// 単位設定ファイル編集ボタン処理
        /// </summary>
        /// <param name="args">パラメータ</param>
        private void UnitFileExecute(string args)
        {
            using (CommonOpenFileDialog dialog = new CommonOpenFileDialog())
            {
                dialog.Title = "ファイルを選択してください";
                dialog.DefaultExtension = "sys";
                dialog.Filters.Add(new CommonFileDialogFilter("sysファイル", "*.sys"));
                dialog.Filters.Add(new CommonFileDialogFilter("すべてのファイル", "*.*"));
                // The dialog opens at the folder and file name of the current unit file, so the
                // previously chosen file is preselected.
                dialog.InitialDirectory = Path.GetDirectoryName(this.UnitFileName);
                dialog.DefaultDirectory = Path.GetDirectoryName(this.UnitFileName);
                dialog.DefaultFileName = Path.GetFileName(this.UnitFileName);

                if (dialog.ShowDialog(this.Window) == CommonFileDialogResult.Ok)
                {
                    // Only an OK result replaces the path; setting the property raises
                    // PropertyChanged so the bound field updates.
                    this.UnitFileName = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void OnLoaded()
        {
            // The length falls back to 1000 when the stored value is missing or not a number. A
            // parsed value is re-rendered by double.ToString in the current culture, so for
            // example "1000.0" becomes "1000".
            double d = 1000;
            if (double.TryParse(SystemData.ConfigParam("TessellateMax"), out d))
            {
                this.TessellateMax = d.ToString();
            }
            else
            {
                // TryParse sets d to 0 on failure, so the default has to be assigned again.
                d = 1000;
                this.TessellateMax = d.ToString();
            }

            string unit = SystemData.ConfigParam("UnitFileName");
            // An empty setting means the default file name Units.sys.
            if ("" == unit)
            {
                unit = "Units.sys";
            }
            // A name without a backslash is treated as relative and combined with
            // SystemData.ExecutePath, so Units.sys becomes a file in the execute folder; a name
            // with a backslash is used as it is.
            if (!unit.Contains("\\"))
            {
                unit = Path.Combine(SystemData.ExecutePath, unit);
            }
            // A file that does not exist leaves UnitFileName unchanged, so the OK check reports it
            // later.
            if (File.Exists(unit))
            {
                this.UnitFileName = unit;
            }

            string ignoreColumn = SystemData.ConfigParam("IgnoreColumn");
            // The comparison is exact, so only lowercase "true" turns the option on; "True" or an
            // empty value leaves it off.
            this.IgnoreColumn = ignoreColumn == "true";

            string stockup = SystemData.ConfigParam("StartingUpdateChecked");
            this.StartingUpdateChecked = stockup == "true";
        }

        #endregion

        /// <summary>
        /// Holds the message from the most recent indexer call made with a window attached; it is
        /// null after a passing check.
        /// </summary>
        private string _error = "";

        public string Error
        {
            get => this._error;
            set
            {
                this._error = value;
            }
        }

        /// <summary>
        /// Validates one property and returns its message, or null when the value passes or the
        /// name is not one of the two checked ones. With no window attached nothing is checked, and
        /// Error keeps its old value. For example, TessellateMax "abc" fails to parse and "0" or
        /// "-5" fails the positive test, while "500" passes. Every failing call also shows an error
        /// box.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string msg = null;
                if (this.Window != null)
                {
                    double d = 0;
                    switch (propertyName)
                    {
                        case "TessellateMax":
                            if (!double.TryParse(this.TessellateMax, out d) || d <= 0)
                            {
                                msg = "曲線分割最大長さが間違っています";
                            }
                            break;
                        case "UnitFileName":
                            if (!File.Exists(this.UnitFileName))
                            {
                                msg = "単位設定ファイルが存在しません";
                            }
                            break;
                        default:
                            break;
                    }
                    // With a window attached, Error is overwritten on every call, including calls
                    // for unchecked names, which reset it to null.
                    this.Error = msg;
                    if (!string.IsNullOrEmpty(this.Error))
                    {
                        MessageBox.Show(this.Window, this.Error, SystemData.AppName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                }
                return msg;
            }
        }


    }
}
