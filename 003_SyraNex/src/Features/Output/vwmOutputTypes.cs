/*
 * Runs the family type export dialog. The constructor gives the dialog's file-name and progress
 * controls their own view models, and the lifecycle methods pass load, closing and closed events
 * on to both. OutputTypesExecute first writes the chosen paths into the configuration through
 * SaveData. It then swaps the settings view for the progress view and collects types through the
 * Output object. Next it hands the output file name and this view model to Output.Execute, and it
 * closes the window when that returns.
 */
using System;
using System.Linq;
using System.Windows;
using Visibility = System.Windows.Visibility;
using SyraNex.Features.Common;
using System.Xml;
using System.Runtime.Versioning;
using Autodesk.Revit.DB;

namespace SyraNex.Features.Output
{
    public class vwmOutputTypes : vwmOutputBase
    {
        /// <summary>
        /// Reads the control's DataContext on every access, so it yields null if that context is
        /// ever replaced by something other than a vwmSetTypesFileName.
        /// </summary>
        public vwmSetTypesFileName TypesFileNameCtr => ((frmOutputTypes)Window).TypesFileNameCtr.DataContext as vwmSetTypesFileName;

        public vwmOutputTypes(frmOutputTypes dlg, Document document, Output output)
        {
            Object = this;

            _document = document;
            _output = output;
            Window = dlg;

            // Both data contexts must be assigned before the next line reads the progress one
            // back. The vwmProgress constructor also stores itself in vwmProgress.Object, which
            // OutputTypesExecute relies on.
            dlg.TypesFileNameCtr.DataContext = new vwmSetTypesFileName(dlg);
            dlg.ProgressCtr.DataContext = new vwmProgress(dlg);

            _ProgressCtr = dlg.ProgressCtr.DataContext as vwmProgress;
        }

        public override void OnLoaded()
        {
            TypesFileNameCtr.OnLoaded();
            ProgressCtr.OnLoaded();
        }

        public override bool OnClosing()
        {
            // Because closing starts false, the file-name control is always asked. The progress
            // control is asked only when the file-name control returned false, so the first true
            // result wins.
            bool closing = false;

            if (closing == false)
            {
                closing = TypesFileNameCtr.OnClosing();
            }
            if (closing == false)
            {
                closing = ProgressCtr.OnClosing();
            }

            return closing;
        }

        public override void OnClosed()
        {
            TypesFileNameCtr.OnClosed();
            ProgressCtr.OnClosed();
        }

        /// <summary>
        /// データ保存
        /// </summary>
        public void SaveData()
        {
            vwmSetTypesFileName vwmPath = TypesFileNameCtr;

            // テキストファイルのパス
            string fileName = "OutputTypesFileName";
            // Finds the parameters/parameter element whose name attribute is OutputTypesFileName.
            // If none exists, it creates one, names it and appends it under parameters. In both
            // cases the value attribute is then overwritten with the current file name.
            System.Xml.XmlElement outputTypesFileName = SystemData.ConfigSelectElement(["parameters", "parameter" + XmlDef.CreateAttString("name", fileName)]);
            if (outputTypesFileName == null)
            {
                System.Xml.XmlElement parameters = SystemData.ConfigSelectElement(["parameters"]);
                outputTypesFileName = SystemData.CreateConfigElement("parameter");
                outputTypesFileName.SetAttribute("name", fileName);
                parameters.AppendChild(outputTypesFileName);
            }
            outputTypesFileName.SetAttribute("value", vwmPath.OutputFileName);

            // ドキュメントファイルのパス
            string documentFile = "OutputTypesDocumentFileName";
            // Uses the same find-or-create step for the document path entry, keyed by
            // OutputTypesDocumentFileName.
            System.Xml.XmlElement outputTypesDocumentFileName = SystemData.ConfigSelectElement(["parameters", "parameter" + XmlDef.CreateAttString("name", documentFile)]);
            if (outputTypesDocumentFileName == null)
            {
                System.Xml.XmlElement parameters = SystemData.ConfigSelectElement(["parameters"]);
                outputTypesDocumentFileName = SystemData.CreateConfigElement("parameter");
                outputTypesDocumentFileName.SetAttribute("name", documentFile);
                parameters.AppendChild(outputTypesDocumentFileName);        
            }
            outputTypesDocumentFileName.SetAttribute("value", vwmPath.OutputDocumentFileName);
            // The configuration is written once, after both values have been set.
            SystemData.SaveConfigData();
        }

        public void OutputTypesExecute()
        {
            // Saving comes before any work, so the chosen paths are stored whatever the export
            // result turns out to be.
            SaveData();

            SettingVisible = Visibility.Hidden;
            ExecuteVisible = Visibility.Visible;

            // Keeps the window's current cursor in the inherited Cursor property before the wait
            // cursor replaces it.
            Cursor = Window.Cursor;

            // Takes the most recently constructed progress model, which is the one this
            // constructor attached to the dialog.
            vwmProgress progress = vwmProgress.Object;
            progress.IsIndeterminate = true;
            progress.CurrentCount = 0;
            progress.Message = "出力ファミリータイプ検索中";
            Window.Cursor = System.Windows.Input.Cursors.Wait;

            // Lets the UI repaint the progress view and wait cursor before the blocking type
            // search starts.
            DoEvents();

            _output.GetTypesMain();

            // The item count is only known after GetTypesMain, so the counters are initialised
            // here rather than earlier.
            InitCount(_output.Count);

            // The completion message appears only when Execute returns true. The window closes
            // either way.
            if (_output.Execute(vwmSetTypesFileName.Object.OutputFileName, this))
            { 
                MessageBox.Show(this.Window, "B-LOOP連携ファミリータイプデータの出力が完了しました。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Information);
            }

            Window.Close();
        }

    }
}
