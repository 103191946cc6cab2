using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Domain.Services.Import;
using Belnedex.Revit.Infrastructure.Common.Logging;
using SyraNex.Constants;
using SyraNex.Model;
using Microsoft.Extensions.Logging;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.IO;
using System.Windows;

namespace SyraNex.Features.BlprImport;

[Transaction(TransactionMode.Manual)]
public class BlprImportCommand : IExternalCommand, IExternalCommandAvailability
{
    private static readonly string inputFileExtension = ".blpr";

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        var app = commandData?.Application?.Application;
        var document = commandData?.Application?.ActiveUIDocument?.Document;
        var mainWindowHandle = commandData.Application.MainWindowHandle;
        try
        {
            // ブロットレコードファイル選択ダイアログ
            var filePath = OpenBlprFileDialog(string.Empty, mainWindowHandle);

            // ブロットレコードファイルが選択されていない場合は終了
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                return Result.Cancelled;
            }

            var infoMessage = string.Join(Environment.NewLine, $"{Path.GetFileName(filePath)}をインポートしますか？",
                $"初回プロット前に【{Constants.Constants.LoadCommandName}】を実行して",
                "Revit物件を保存することを推奨します。");

            if (ShowMessage(mainWindowHandle, infoMessage, Constants.Constants.ImportCommandName,
                MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
            {
                return Result.Succeeded;
            }

            var logLevel = LogLevel.None;
#if DEBUG
            logLevel = LogLevel.Information;
#endif
            var loggerFacoty = LoggerFactory.Create(builder => { builder.AddProvider(new ConsoleLoggerProvider()); builder.SetMinimumLevel(logLevel); });
            ImportServiceFactory.Create(loggerFacoty, app, document).Import(filePath);

            var importCompleteMessage = string.Join(Environment.NewLine, "インポートが完了しました。",
                "以下の場合は処理をスキップしております。",
                "・スペースがない",
                "・階がない",
                "・パラメータがない");

            ShowMessage(mainWindowHandle, importCompleteMessage, Constants.Constants.ImportCommandName,
                MessageBoxButton.OK, MessageBoxImage.Information);
        }
        catch (Exception ex)
        {
            ShowMessageException(ex,
                "申し訳ございません。予期せぬエラーが発生しました。\r\n",
                Constants.Constants.ImportForRevitCommandName ?? ""
            );
        }
            return Result.Succeeded;
    }

    public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
    {
        if (applicationData?.ActiveUIDocument == null)
        {
            return false;
        }

        return Application.IsLicensed();
    }

    /// <summary>
    /// メッセージボックスを表示する
    /// </summary>
    private MessageBoxResult ShowMessage(nint ownerHandle, string message, string title, MessageBoxButton button, MessageBoxImage image)
    {
        return MessageBox.Show(ownerHandle, message, title, button, image);
    }

    private void ShowMessageException(Exception ex, string message, string title)
    {
        var taskDialog = new TaskDialog(title);
        taskDialog.MainInstruction = message;
        taskDialog.MainContent = $"以下をご確認の上、改めてご確認ください。\r\n詳細は 操作マニュアル「{Constants.Constants.ImportCommandName}」をご確認願います。\r\n\r\n1. RUGライブラリより、「設備ファミリ ver2.0 Part1 機械設備」 をダウンロード\r\n2. RUGライブラリより、「共有パラメータ_設備 ver2.0」 をダウンロード\r\n3. アドオンの [オプション]画面より、 1. の中の「4_機械設備\\機械設備」 のパスを指定 \r\n4. Revitの [管理] > [共有パラメータ] > [参照] より、 2.で ダウンロードした 共有パラメータファイル を指定 \r\n5. アドオンの [ツール] > [共有パラメータの 追加、更新] 実行\r\n\r\n上記対応を行った上でもエラーが出る場合、この画面の [∨ 詳細の表示 (D)] を開いた上で\r\nB-LOOP サポートへお問い合わせください。";
        taskDialog.FooterText = $"<a href=\"{MessageConstants.操作マニュアル_URL}\">{MessageConstants.操作マニュアル_ボタン名}</a> | <a href=\"{MessageConstants.RUGライブラリ_URL}\">{MessageConstants.RUGライブラリ_ボタン名}</a>"; // MainContentの下に表示する文字列
        taskDialog.ExpandedContent = $"【InnerException】 {ex.InnerException?.ToString()}\r\n" +
                                    $"【StackTrace】: {ex.StackTrace}\r\n"; // 詳細情報欄に表示する文字列
        taskDialog.CommonButtons = TaskDialogCommonButtons.Close;
        taskDialog.TitleAutoPrefix = false;
        taskDialog.Show();
    }

    /// <summary>
    /// ブロットレコードファイル選択ダイアログを開く
    /// </summary>
    private string OpenBlprFileDialog(string initFilePath, nint ownerHandle)
    {
        // 戻り値用
        var filePath = initFilePath;

        using (var dlg = new CommonOpenFileDialog())
        {
            // 初期ディレクトリを指定
            if (!string.IsNullOrWhiteSpace(initFilePath))
            {
                dlg.InitialDirectory = Path.GetDirectoryName(initFilePath);
            }

            dlg.Title = "blprファイルを選択してください。";
            dlg.Filters.Add(CreateBlprFileFilter());
            dlg.Filters.Add(new CommonFileDialogFilter("All Files", "*.*"));
            dlg.EnsureFileExists = true;

            if (dlg.ShowDialog(ownerHandle) == CommonFileDialogResult.Ok)
            {
                // オープンするファイルのフルパスを取得
                filePath = dlg.FileName;
            }
        }

        return filePath;
    }

    private static CommonFileDialogFilter CreateBlprFileFilter()
    { 
        return new CommonFileDialogFilter("blpr Files", BlprImportCommand.inputFileExtension);
    }
}
