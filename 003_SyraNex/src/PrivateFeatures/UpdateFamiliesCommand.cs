/*
 * Revit external command that re-saves every .rfa family under a chosen folder, opening each file
 * with audit and writing it back in place with the running Revit. Execute asks for a folder,
 * starting from the parent of the configured RUG family directory or from the desktop. It confirms
 * with a file count, then calls Update and reports completion. Update takes a snapshot of all
 * files before converting and afterwards deletes every file not in that snapshot, such as backups
 * written by SaveAs. Closing the picker or answering anything but Yes returns Cancelled.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Infrastructure.Revit.Views.Dialogs;
using SyraNex.Constants;
using SyraNex.Features.Option;
using System.IO;
using System.Windows;

namespace SyraNex.PrivateFeatures
{
    /// <summary>
    /// ファミリ更新：Revitコマンドクラス
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class UpdateFamiliesCommand : IExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// 処理を実行します。
        /// </summary>
        /// <param name="commandData"> Revitコマンド古典データ。 </param>
        /// <param name="message"> 失敗した場合に表示するエラーメッセージ。 </param>
        /// <param name="elements"> 処理終了後に取り出せるように用意された要素セット。 </param>
        /// <returns> 結果を表す<see cref="Result"/>。 </returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //Revitのアプリケーション
            Autodesk.Revit.ApplicationServices.Application revitApp = commandData?.Application?.Application;
            //Revitのドキュメント
            Document doc = commandData?.Application?.ActiveUIDocument?.Document;
            //WPFオーナー指定用
            var revitHandle = commandData.Application.MainWindowHandle;

            // Exceptions are rethrown unchanged so that Revit reports them. These include
            // DirectoryNotFoundException from CheckFileUpdate and Revit open or save errors. Files
            // already re-saved before a failure stay re-saved, and the cleanup of new files is
            // skipped.
            try
            {
                //オプションリポジトリ
                var optionRepository = new SysemDataOptionRepository();

                //更新対象ファミリの格納ディレクトリ（デフォルトのパスを設定）
                string initDirectoryPath = Path.GetDirectoryName(optionRepository.Find().RugFamilyDirectoryPath);
                // Path.GetDirectoryName takes the parent of the configured path. If that folder
                // does not exist, the dialog starts at the desktop instead.
                if (!Directory.Exists(initDirectoryPath))
                {
                    initDirectoryPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                }

                //ファイルダイアログ（ファミリディレクトリを選択）
                string selectedFolder;
                // Only an Ok result goes on to confirmation. Any other picker result falls
                // straight through to Cancelled without a message.
                if (OpenFileDialog(initDirectoryPath, revitHandle, out selectedFolder) == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
                {
                    //確認メッセージを表示し、可否を待つ
                    if (CheckFileUpdate(selectedFolder, revitHandle))
                    {
                        //ファミリの更新
                        Update(doc, selectedFolder);

                        //完了メッセージを表示
                        ShowMessage(revitHandle, $"変換処理が完了しました。{Environment.NewLine}※Revitの再起動を推奨します。", Constants.Constants.ImportCommandName, MessageBoxButton.OK, MessageBoxImage.Information);

                        //正常終了
                        return Result.Succeeded;
                    }

                    //メッセージを表示（ユーザー操作による中止）
                    ShowMessage(revitHandle, "処理をキャンセルしました。", Constants.Constants.ImportCommandName, MessageBoxButton.OK, MessageBoxImage.Information);
                }

                //キャンセル扱い
                return Result.Cancelled;
            }
            catch
            {
                //Revitがエラーを表示するので、そのまま送出する
                throw;
            }
        }

        /// <summary>
        /// 更新対象ディレクトリを選択するダイアログを表示
        /// </summary>
        /// <param name="initDirectoryPath">初期ディレクトリ</param>
        /// <param name="ownerHandle">オーナーウィンドウ</param>
        /// <param name="selectedDirectory">取得したディレクトリ</param>
        private Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult OpenFileDialog(string initDirectoryPath, IntPtr ownerHandle, out string selectedDirectory)
        {
            //ディレクトリの初期値として初期ディレクトリを使う
            selectedDirectory = initDirectoryPath;

            // The dialog is disposed on leaving this block, and FileName is read before that
            // happens.
            using (Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog())
            {
                //初期ディレクトリの設定
                dialog.InitialDirectory = initDirectoryPath;
                //タイトルの設定
                dialog.Title = "変換元のrfaファイルがあるフォルダを指定してください。";
                //フォルダピッカーの選択
                dialog.IsFolderPicker = true;

                //ファイルダイアログを表示
                var result = dialog.ShowDialog(ownerHandle);
                // selectedDirectory keeps the initial directory unless the user confirms, so the
                // out value is set on every path.
                if (result == Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogResult.Ok)
                {
                    //選択した場合はファイルパスを取得する
                    selectedDirectory = dialog.FileName;
                }

                // The raw dialog result is returned, so the caller decides from it alone whether
                // selectedDirectory holds a user choice.
                return result;
            }
        }

        /// <summary>
        /// ファミリーファイルの更新チェック
        /// </summary>
        /// <param name="selectedFolder">ファミリーファイルの格納ディレクトリ</param>
        private bool CheckFileUpdate(string selectedFolder, IntPtr ownerHandle)
        {
            // The folder is checked again here, and a missing folder throws rather than returning
            // false.
            if (!Directory.Exists(selectedFolder))
            {
                throw new DirectoryNotFoundException("指定されたフォルダが存在しません。");
            }

            //対象のファイル件数を取得
            var fileCount = Directory.GetFiles(selectedFolder, "*.rfa", SearchOption.AllDirectories).Length;

            //確認メッセージ
            string[] massages = {
                $"{fileCount}個のrfaファミリがあります。",
                "これらのrfaファイルは上書き保存されます。",
                "アップデートしますか？",
                "※実行前にRevitの物件ファイルを保存しておくことを推奨します。" };
            // The count in the prompt covers .rfa files in all subfolders, matching what Update
            // converts. Only Yes proceeds; No and Cancel both count as declining and lead to the
            // cancellation message.
            return ShowMessage(ownerHandle, string.Join(Environment.NewLine, massages), Constants.Constants.ImportCommandName, MessageBoxButton.YesNoCancel, MessageBoxImage.Information) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// ファミリの更新
        /// </summary>
        /// <param name="revitDocument">更新対象のドキュメント</param>
        /// <param name="selectedFolder">更新対象のディレクトリ</param>
        private void Update(Document revitDocument, string selectedFolder)
        {
            //元ファイルのパスを取得する（あとで比較してから増えたファイルを削除する）
            var rfaFilePathListPrev = Directory.GetFiles(selectedFolder, "*.rfa", SearchOption.AllDirectories);
            // Two snapshots are taken. The .rfa list drives conversion, while the list of every
            // file is the baseline for cleanup, so only files created after this point are removed
            // later.
            var allFilePathListPrev = Directory.GetFiles(selectedFolder, "*", SearchOption.AllDirectories);

            //ファイルを開くときのオプション
            OpenOptions openOption = new OpenOptions()
            {
                Audit = true, // 監査を行い、オブジェクトを有効な状態に修正する
            };

            //ファイルを保存するときのオプション
            SaveAsOptions saveAsOptions = new SaveAsOptions
            {
                OverwriteExistingFile = true, // 上書きを許可する（デフォルト：false）
                MaximumBackups = 1, // 最大バックアップ数を指定
            };

            //選択元のディレクトリに含まれるすべてのrfaファイルを取得して変換処理をかけていく
            foreach (var filePath in rfaFilePathListPrev)
            {
                // モデルに渡すパス
                FilePath modelPath = new FilePath(filePath);

                // 監査を行い、オブジェクトが有効な状態に修正して開く
                Autodesk.Revit.DB.Document familyDoc = revitDocument.Application.OpenDocumentFile(modelPath, openOption);

                //ファイルを開けた場合
                if (familyDoc != null)
                {
                    // 元のファイルと同じ場所、同じファイル名で上書き保存
                    familyDoc.SaveAs(filePath, saveAsOptions);

                    // ドキュメントを閉じる
                    familyDoc.Close(false);
                }
            }

            //上書き保存したファイルパスを取得する
            var rfaFilePathListNext = Directory.GetFiles(selectedFolder, "*", SearchOption.AllDirectories);

            //変換前のデータ以外のファイルは削除する
            var deleteFileList = rfaFilePathListNext.Except(allFilePathListPrev);
            // Except compares exact path strings, so every file that appeared in the folder tree
            // during conversion is deleted. Files present beforehand are never in this list.
            foreach (var deletePath in deleteFileList)
            {
                File.Delete(deletePath);
            }
        }

        /// <summary>
        /// メッセージの表示
        /// </summary>
        /// <param name="ownerHandle">オーナーウィンドウ</param>
        /// <param name="message">メッセージ本文</param>
        /// <param name="title">ウィンドウタイトル</param>
        /// <param name="button">ボタン</param>
        /// <param name="image">アイコン</param>
        /// <returns>WPFメッセージボックスの戻り値</returns>
        private MessageBoxResult ShowMessage(IntPtr ownerHandle, string message, string title, MessageBoxButton button, MessageBoxImage image)
        {
            // Passing the Revit handle as owner keeps each message box modal to Revit.
            return MessageBox.Show(ownerHandle, message, title, button, image);
        }

        /// <summary>
        /// コマンドを有効化するかどうかを判定する
        /// </summary>
        /// <param name="applicationData">アプリケーション</param>
        /// <param name="selectedCategories">選択されたカテゴリのセット</param>
        /// <returns>有効化フラグ</returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            //アクティブなドキュメントがない場合は無効
            if (applicationData?.ActiveUIDocument == null) return false;

            // Besides an active document, the command needs Application.IsLicensed to report a
            // license before it is enabled.
            return Application.IsLicensed();
        }
    }
}
