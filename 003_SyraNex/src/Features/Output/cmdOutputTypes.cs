/*
 * Revit external command that loads a parameter list and then shows a dialog for writing type data
 * to a ".rblp" file. It does nothing for family documents. Once Output is created,
 * DownLoadParameterList feeds ReadParameterList, and a false result cancels the command. The
 * proposed path is built from two configuration values: the last output file name and the document
 * path it was saved for. That path goes into the shared vwmSetTypesFileName.Object before the
 * modal dialog opens with Revit's main window as owner.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Domain;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Visibility = System.Windows.Visibility;
using System.Windows.Interop;

namespace SyraNex.Features.Output
{
    [Transaction(TransactionMode.Manual)]
    public class cmdOutputTypes : IExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// This extension is forced onto every proposed path, whether it is reused from
        /// configuration or built as a default.
        /// </summary>
        public const string outputFileExtension = ".rblp";

        public cmdOutputTypes() { }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // The command is unavailable without an open document or in the family editor;
            // otherwise Application.IsLicensed() decides.
            if (applicationData.ActiveUIDocument == null || applicationData.ActiveUIDocument.Document.IsFamilyDocument)
            {
                return false;
            }
            return Application.IsLicensed();
        }

        private vwmProgress VwmProgress { get; set; }

        private IntPtr MainWindowHandle;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;

            if (!doc.IsFamilyDocument)
            {
                //初めのコマンドでIzumi.Revit.Presentation.Controls.xamlが無いエラーが発生するので、仕方なくプログラムで読み込んでおく
                Assembly.Load(typeof(Microsoft.Xaml.Behaviors.Behavior).Assembly.GetName().Name);

                this.MainWindowHandle = commandData.Application.MainWindowHandle;

                using (Output nOutput = new Output(doc, MainWindowHandle))
                {
                    // When Output.Object is null, no dialog appears and the command still returns
                    // Succeeded.
                    if (Output.Object != null)
                    {
                        string[] parameterLines = nOutput.DownLoadParameterList(MainWindowHandle);

                        // Returning here still disposes nOutput through the using block.
                        if (!nOutput.ReadParameterList(MainWindowHandle, parameterLines))
                        {
                            return Autodesk.Revit.UI.Result.Cancelled;
                        }

                        string outputOptionTypesFile = "";
                        // Stays empty when configuration has no such parameter, which forces the
                        // default-path branch below.
                        var elm = SystemData.ConfigSelectElement("parameters", "parameter" + XmlDef.CreateAttString("name", "OutputTypesFileName"));
                        if (elm != null)
                        {
                            outputOptionTypesFile = elm.GetAttribute("value");
                        }

                        string OutputDocumentFileName = "";
                        //ワークステーションに保存した過去パターンがあるか確認
                        var elm2 = SystemData.ConfigSelectElement("parameters", "parameter" + XmlDef.CreateAttString("name", "OutputTypesDocumentFileName"));
                        if (elm2 != null)
                        {
                            OutputDocumentFileName = elm2.GetAttribute("value");
                        }


                        //フォーム作成
                        frmOutputTypes frmOutputOptionTypes = new frmOutputTypes();

                        {
                            //フォームにデータコネクト
                            vwmOutputTypes vm = new vwmOutputTypes(frmOutputOptionTypes, doc, nOutput);
                            frmOutputOptionTypes.DataContext = vm;

                            // The comparison below uses the local OutputDocumentFileName read from
                            // configuration, so overwriting the shared value first does not affect
                            // it.
                            vwmSetTypesFileName.Object.OutputDocumentFileName = doc.PathName;//選択したファイル名を記憶しておく

                            // The saved file name is reused only for the same document. For
                            // example, saved D:\out\A.rblp for C:\proj\Tower.rvt, reopened as
                            // C:\proj\Tower.rvt, keeps D:\out\A.rblp.
                            if (!string.IsNullOrEmpty(outputOptionTypesFile) && OutputDocumentFileName == doc.PathName)
                            {
                                vwmSetTypesFileName.Object.OutputFileName = outputOptionTypesFile;
                            }
                            else
                            {
                                //ドキュメントフォルダを既存パスとする
                                string baseFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

                                //構成情報に保存されている出力ファイルパスが保存されている場合
                                if (!string.IsNullOrEmpty(outputOptionTypesFile) && Directory.Exists(Path.GetDirectoryName(outputOptionTypesFile)))
                                {
                                    baseFolder = Path.GetDirectoryName(outputOptionTypesFile);
                                }

                                //出力ファイルパス
                                vwmSetTypesFileName.Object.OutputFileName = Path.Combine(baseFolder, Path.GetFileNameWithoutExtension(doc.PathName) + outputFileExtension);
                            }

                            // A reused name with another extension keeps its folder and base name,
                            // so D:\out\A.txt becomes D:\out\A.rblp.
                            if (Path.GetExtension(vwmSetTypesFileName.Object.OutputFileName) != outputFileExtension)
                            {
                                vwmSetTypesFileName.Object.OutputFileName
                                = Path.Combine(Path.GetDirectoryName(vwmSetTypesFileName.Object.OutputFileName), Path.GetFileNameWithoutExtension(vwmSetTypesFileName.Object.OutputFileName) + outputFileExtension);
                            }

                            // The dialog opens on the settings view, with the execute view hidden.
                            vm.SettingVisible = Visibility.Visible;
                            vm.ExecuteVisible = Visibility.Collapsed;

                            // Making Revit's main window the owner keeps the modal dialog above
                            // Revit.
                            System.Windows.Interop.WindowInteropHelper p = new WindowInteropHelper(frmOutputOptionTypes);
                            p.Owner = MainWindowHandle;
                            frmOutputOptionTypes.ShowDialog();
                            // After the dialog closes, focus goes back to Revit's main window.
                            MessageBox.SetForegroundWindow(MainWindowHandle);
                        }
                    }
                }
            }


            return Result.Succeeded;
        }
    }
}
