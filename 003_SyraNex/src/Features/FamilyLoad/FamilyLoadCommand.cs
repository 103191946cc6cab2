/*
 * Runs the ribbon command that builds Revit families from a user-chosen .blpr file. Execute gets
 * the path through OpenBlprFileDialog and asks for confirmation in a Yes/No box. It then builds a
 * LoadService through LoadServiceFactory with the active application and document, and calls
 * LoadFamily on the path. Any exception from these steps goes to ShowMessageException, which shows
 * a Revit TaskDialog with setup steps and exception details. IsCommandAvailable enables the button
 * only when a document is open and Application.IsLicensed() is true.
 */
using SyraNex.Constants;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Domain.Services.Load;
using Belnedex.Revit.Infrastructure.Common.BlprModels;
using Belnedex.Revit.Infrastructure.Common.Logging;
using Belnedex.Revit.Infrastructure.Common.Repositories;
using Belnedex.Revit.Infrastructure.Revit.Logics;
using Belnedex.Revit.Infrastructure.Revit.Services.Family;
using Belnedex.Revit.Infrastructure.Revit.Services.Parameter;
using Belnedex.Revit.Infrastructure.Revit.Services.UnitOfWork;
using Belnedex.Revit.Infrastructure.Revit.UseCases;
using SyraNex.Features.FamilyImport;
using SyraNex.Features.ResourceDownload;
using SyraNex.Model;
using Microsoft.Extensions.Logging;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using Belnedex.Revit.Infrastructure.Common.ClosedXML;
using Belnedex.Revit.Domain;

namespace SyraNex.Features.FamilyLoad
{
    /// <summary>
    /// blprからRevitファミリ作成コマンド
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class FamilyLoadCommand : IExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// 入力拡張子
        /// </summary>
        private static readonly string inputFileExtension = ".blpr";

        /// <summary>
        /// リボンメニューからのコマンド実行
        /// </summary>
        /// <param name="commandData">Revitアプリケーション情報</param>
        /// <param name="message">ファミリ作成コマンド実行後にアプリケーション側に返すメッセージ</param>
        /// <param name="elements">ファミリ作成コマンド実行後にアプリケーション側に返す要素セット</param>
        /// <returns>ファイル未選択時はキャンセル、それ以外は成功</returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Application and document are read with null-conditional access, so either may be
            // null here; they are only passed on to LoadServiceFactory.Create.
            var applicationInUnitOfWork = commandData?.Application?.Application;
            var documentInUnitOfWork = commandData?.Application?.ActiveUIDocument?.Document;
            // This main window handle owns the file dialog and the message boxes, which keeps them
            // modal to Revit.
            var ownerHandleInUserDialog = commandData.Application.MainWindowHandle;

            try
            {
                // An empty start path leaves the dialog on its default folder and makes
                // OpenBlprFileDialog return an empty string when the user cancels.
                var initFilePath = string.Empty;
                var blprFilePath = OpenBlprFileDialog(initFilePath, ownerHandleInUserDialog);

                // A cancelled dialog yields the empty string and ends here as Cancelled;
                // File.Exists also catches a path that no longer exists after selection.
                if (string.IsNullOrWhiteSpace(blprFilePath) || !File.Exists(blprFilePath))
                {
                    return Result.Cancelled;
                }

                // The prompt shows the chosen file name on one line and the confirmation question
                // on the next.
                var question = string.Join(Environment.NewLine, new[]
                {
                    Path.GetFileName(blprFilePath) ?? "",
                    $"の{Constants.Constants.LoadCommandName}しますか？"
                });

                // Answering No returns Succeeded, not Cancelled, so only an abandoned file
                // selection reports Cancelled to Revit.
                if (ShowMessage(ownerHandleInUserDialog, question, Constants.Constants.LoadCommandName,
                    MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
                {
                    return Result.Succeeded;
                }

                // The level ends as Information, so the provider added below receives entries at
                // Information and above.
                var logLevel = LogLevel.None;
                logLevel = LogLevel.Information;

                // Inside the factory, loggerFactory is used only to create the LoadService logger.
                var service = LoadServiceFactory.Create(
                    LoggerFactory.Create(builder => builder.AddProvider(new ConsoleLoggerProvider()).SetMinimumLevel(logLevel)),
                    application: applicationInUnitOfWork,
                    document: documentInUnitOfWork);

                // LoadFamily does the actual work; if it throws, the success box below is skipped
                // and the catch shows the error dialog instead.
                service.LoadFamily(blprFilePath);

                var successMessage = string.Join(Environment.NewLine, new[]
                {
                   $"{Constants.Constants.LoadCommandName}しました。",
                   "Revit物件を保存することを推奨します。"
                });
                ShowMessage(ownerHandleInUserDialog, successMessage, Constants.Constants.LoadCommandName,
                    MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                // 指定された例外についてメッセージ表示を行います。
                ShowMessageException(ex, "申し訳ございません。予期せぬエラーが発生しました。\r\n", Constants.Constants.LoadForRevitCommandName);
            }

            // Reached after success and after a caught exception alike, so errors are reported to
            // the user through the dialog rather than to Revit as Failed.
            return Result.Succeeded;
        }

        /// <summary>
        /// Enabled only when a document is active and Application.IsLicensed() reports true; a null
        /// UIApplication also disables it.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (null == applicationData?.ActiveUIDocument)
            {
                return false;
            }

            return Application.IsLicensed();
        }

        /// <summary>
        /// Wraps MessageBox.Show with the owner handle and returns the button the user pressed,
        /// which Execute compares against Yes.
        /// </summary>
        private MessageBoxResult ShowMessage(nint ownerHandle, string message, string title, MessageBoxButton button, MessageBoxImage image)
        {
            return MessageBox.Show(ownerHandle, message, title, button, image);
        }

        /// <summary>
        /// 指定された例外についてメッセージ表示を行います。
        /// </summary>
        /// <param name="ex">例外</param>
        /// <param name="message">基本メッセージ</param>
        /// <param name="title">タイトルバーの表示名</param>
        private void ShowMessageException(Exception ex, string message, string title)
        {
            // TaskDialogのインスタンスを作成
            var dialog = new TaskDialog(title) { MainInstruction = message };

            // The main body lists setup steps to check before retrying and points at the
            // expandable details for support requests.
            dialog.MainContent = $"以下をご確認の上、改めてご確認ください。\r\n" +
                $"詳細は 操作マニュアル「{Constants.Constants.LoadCommandName}」をご確認願います。\r\n" +
                $"\r\n" +
                $"1. RUGライブラリより、「設備ファミリ ver2.0 Part1 機械設備」 をダウンロード\r\n" +
                $"2. RUGライブラリより、「共有パラメータ_設備 ver2.0」 をダウンロード\r\n" +
                $"3. アドオンの [オプション]画面より、 1. の中の「4_機械設備\\機械設備」 のパスを指定 \r\n" +
                $"4. Revitの [管理] > [共有パラメータ] > [参照] より、 2.で ダウンロードした 共有パラメータファイル を指定 \r\n" +
                $"5. アドオンの [ツール] > [共有パラメータの 追加、更新] 実行\r\n" +
                $"\r\n" +
                $"上記対応を行った上でもエラーが出る場合、この画面の [∨ 詳細の表示 (D)] を開いた上で\r\n" +
                $"B-LOOP サポートへお問い合わせください。";

            // Revit TaskDialog footer text accepts anchor tags, so the two URL constants appear as
            // clickable links to the manual and the library.
            dialog.FooterText = $"<a href=\"{MessageConstants.操作マニュアル_URL}\">{MessageConstants.操作マニュアル_ボタン名}</a> | " +
                $"<a href=\"{MessageConstants.RUGライブラリ_URL}\">{MessageConstants.RUGライブラリ_ボタン名}</a>";

            // The collapsed details section carries the inner exception and the stack trace; a
            // null InnerException leaves its label followed by nothing.
            dialog.ExpandedContent = $"【InnerException】 {ex.InnerException?.ToString()}\r\n" +
                $"【StackTrace】: {ex.StackTrace}\r\n";

            dialog.CommonButtons = TaskDialogCommonButtons.Close;
            // With TitleAutoPrefix off, the title appears exactly as passed, without the add-in
            // name prefixed.
            dialog.TitleAutoPrefix = false;

            dialog.Show();
        }

        /// <summary>
        /// ファイル選択ダイアログを表示し、選択されたファイルのパスを返します。
        /// </summary>
        /// <param name="initFilePath">ファイル選択ダイアログ 起動時 表示対象ファイルパス</param>
        /// <param name="ownerHandle">オーナーウィンドウハンドル</param>
        /// <returns>選択されたファイルパス（未選択の場合は初期パス）</returns>
        private string OpenBlprFileDialog(string initFilePath, nint ownerHandle)
        {
            const string fileTypeTitle = "blpr";
            // The result starts as the given path, so a dialog closed without OK returns
            // initFilePath unchanged.
            var selectPath = initFilePath;

            using var commonOpenFileDialog = new CommonOpenFileDialog();

            // InitialDirectory is set only from a non-blank start path; otherwise the dialog
            // chooses its own folder.
            if (!string.IsNullOrWhiteSpace(initFilePath))
            {
                commonOpenFileDialog.InitialDirectory = Path.GetDirectoryName(initFilePath);
            }

            commonOpenFileDialog.Title = $"{fileTypeTitle}ファイルを選択してください。";
            commonOpenFileDialog.Filters.Add(CreateBlprFileFilter());
            commonOpenFileDialog.Filters.Add(new CommonFileDialogFilter("All Files", "*.*"));
            // EnsureFileExists makes the dialog reject names of files that do not exist; Execute
            // still checks the path again.
            commonOpenFileDialog.EnsureFileExists = true;

            if (commonOpenFileDialog.ShowDialog(ownerHandle) == CommonFileDialogResult.Ok)
            {
                selectPath = commonOpenFileDialog.FileName;
            }

            return selectPath;
        }

        /// <summary>
        /// Blprファイルフィルター定義生成処理
        /// </summary>
        /// <returns></returns>
        private static CommonFileDialogFilter CreateBlprFileFilter()
        {
            // The filter holds only the .blpr extension and is added before All Files, so it is
            // the filter selected first.
            return new CommonFileDialogFilter("blpr Files", inputFileExtension);
        }
    }
}
