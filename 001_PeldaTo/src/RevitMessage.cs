/*
 * Holds the user-facing Japanese texts for the add-in: ribbon titles and tooltips, dialog
 * messages, transaction names and product names. Placeholders such as {0} and {1} are filled by
 * composite formatting where the text is used. Several texts are built at type initialization by
 * joining other fields, mostly the shared pieces in CommonParams.
 */
namespace PeldaTo
{
    /// <summary>
    /// メッセージデータ
    /// </summary>
    public static class RevitMessage
    {
        /// <summary>
        /// Building blocks for the composed messages below. The fields are plain static, so
        /// reassigning one later does not change strings already joined from it during
        /// initialization.
        /// </summary>
        public static class CommonParams
        {
            /// <summary>
            /// Line breaks use CR LF. CRLF2 leaves an empty line between paragraphs, as in the
            /// edit-in-progress message.
            /// </summary>
            public static string CRLF = "\r\n";
            public static string CRLF2 = "\r\n\r\n";
            public static string 場所 = "場所";
            public static string 内容 = "内容";
            public static string APPEND_SUCCESS = "追加に成功しました。";
            public static string STOP = "中止しました。";
        }

        /// <summary>
        /// These two are const, so their text is copied into any assembly compiled against them.
        /// The static readonly fields below are read at run time instead, so changing one of them
        /// only needs this assembly rebuilt.
        /// </summary>
        public const string 機器ID出力_メッセージ_換気機器表_出力なし = "出力可能な換気機器表はありません。";
        public const string 機器ID出力_メッセージ_空調機器表_出力なし = "出力可能な空調機器表はありません。";

        /// <summary>
        /// {0} takes the name whose saved data is being deleted, and the same name feeds the
        /// confirmation, success, failure and not-found texts.
        /// </summary>
        public const string 保存データ_メッセージ_削除 = "{0}のデータを削除しますか？";
        public const string 保存データ_メッセージ_削除成功 = "{0}のデータを削除しました。";
        public const string 保存データ_メッセージ_削除失敗 = "{0}のデータを削除できませんでした。";
        public const string 保存データ_メッセージ_保存データ無し = "{0}のデータは存在しませんでした。";

        public const string ファイル出力_メッセージ_成功 = "{0}ファイルを出力しました。";
        public const string ファイル出力_メッセージ_失敗 = "{0}ファイルの出力に失敗しました。";

        /// <summary>
        /// Names used as arguments for {0} placeholders elsewhere; the standard edition text itself
        /// also takes a {0}.
        /// </summary>
        public static readonly string 製品名_SeACD = "SeACD";
        public static readonly string 製品名_標準版 = "標準版{0}";
        public static readonly string 製品名_STABRO = "STABRO";
        public static readonly string 製品名_MDraw = "M-Draw";
        public static readonly string 製品名_forRevit = " for Revit";
        public static readonly string Revitリボン_タブ_タイトル = "MepTools";
        /// <summary>
        /// The \n in ribbon titles splits the button label over two lines.
        /// </summary>
        public static readonly string Revitリボン_開く_タイトル = "{0}\nを開く";
        public static readonly string REVITリボン_開く_ツールチップ = "{0}画面を開きます。";
        public static readonly string Revitリボン_SEACDデータ削除_タイトル = "保存データ削除";
        public static readonly string Revitリボン_保存データ削除_ツールチップ = "Revitファイルに保存された{0}データを削除します。";
        public static readonly string Revitリボン_ツール_タイトル = "ツール";
        public static readonly string Revitリボン_ツール_共有パラメータ追加 = "共有パラメータの追加、更新";
        public static readonly string Revitリボン_ツール_標準版ファイル出力_タイトル = "{0}ファイルを出力";
        public static readonly string Revitリボン_機能有効_タイトル = "機能を\n有効にする";
        public static readonly string Revitリボン_機能無効_タイトル = "機能を\n無効にする";
        public static readonly string Revitリボン_ライセンス_ツールチップ = "ライセンスを取得/解放します。";
        public static readonly string Revitリボン_オンラインサポート_タイトル = "オンライン\nサポート";
        public static readonly string Revitリボン_オンラインサポート_ツールチップ = "オンラインサポートページを表示します。";
        public static readonly string Revitリボン_オプション_タイトル = "オプション";
        public static readonly string Revitリボン_オプション_最新版のチェック = "最新版のチェック";
        public static readonly string Revitリボン_マニュアル_タイトル = "マニュアル";
        public static readonly string Revitリボン_マニュアル_操作マニュアル = "{0}の操作マニュアル";
        public static readonly string Revitリボン_マニュアル_ユーザーガイド = "{0}のユーザーガイド";
        public static readonly string Revitリボン_マニュアル_取り扱い機器一覧 = "{0}の取り扱い機器一覧";
        public static readonly string Revitリボン_バージョン情報_タイトル = "バージョン情報";

        public static readonly string Seacdリボン_タブ_タイトル = "Revit連携";
        public static readonly string Seacdリボン_グループ_タイトル_連携 = "連携";
        public static readonly string Seacdリボン_Revitへデータ連携_タイトル_連携 = "{0}情報を Revitへ反映";
        public static readonly string Seacdリボン_Revitへデータ連携_ツールチップ_連携 = "{0}情報をRevitへ反映します。";
        public static readonly string SEACDリボン_SeACDへデータ連携_タイトル_連携 = "Revit情報を {0}へ反映";
        public static readonly string Seacdリボン_SeACDへデータ連携_ツールチップ_連携 = "Revit情報を{0}へ反映します。";
        public static readonly string Seacdリボン_機器表を出力_タイトル = "機器IDを出力";
        public static readonly string Seacdリボン_機器表を出力_ツールチップ = "機器IDを出力します。";
        public static readonly string Seacdリボン_換気機器表_タイトル = "換気機器表";
        public static readonly string Seacdリボン_空調機器表_タイトル = "空調機器表";

        public static readonly string Seacdリボン_Revitデータ連携_タイトル_選択 = "空調系統の室を Revitから取得";
        public static readonly string Seacdリボン_Revitデータ連携_ツールチップ_選択 = "空調系統の室をRevitから取得します。";
        public static readonly string Seacdリボン_室のRevitで確認_タイトル = "Revit上で室を 選択状態にする";
        public static readonly string Seacdリボン_室のRevitで確認_ツールチップ = "Revit上で室を選択状態にします。";

        public static readonly string Seacdリボン_タブ_サポート = "サポート";
        public static readonly string Seacdリボン_グループ_サポート = "サポート";
        public static readonly string Seacdリボン_グループ_ヘルプ = "ヘルプ";
        public static readonly string Seacdリボン_グループ_アップデート = "アップデート";
        public static readonly string Seacdリボン_グループ_タイトル_選択 = "選択";

        /// <summary>
        /// Two sentences joined with CommonParams.CRLF; {0} is the name of what is being opened.
        /// </summary>
        public static readonly string 起動処理_未保存 = "このRevitファイルは一度も保存されていません。" + CommonParams.CRLF + "ファイルを保存してから{0}を開いてください。";
        public static readonly string 起動処理_エラー = "{0}の初期化が正常に行えませんでした。";
        /// <summary>
        /// Every {0} in this three-sentence message receives the same argument, the name of the
        /// synchronized project.
        /// </summary>
        public static readonly string 起動処理_非同期ファイル =
            "現在、SeACDの同期対象のプロジェクト\"{0}\"とは別のプロジェクトがRevitでアクティブになっています。" + CommonParams.CRLF +
            "\"{0}\"をSeACDで開くためには、Revitで\"{0}\"をアクティブにする必要があります。" + CommonParams.CRLF +
            "\"{0}\"とは別のプロジェクトをSeACDで開きたい場合は、Revitで\"{0}\"のプロジェクトを閉じてから、再度SeACDを開いてください。";
        /// <summary>
        /// Takes two arguments: {0} is the application name and {1} is the name of the synchronized
        /// project.
        /// </summary>
        public static readonly string 起動処理_同期ファイル = "現在、{0}は\"{1}\"と同期しています。";
        /// <summary>
        /// {0} is the maximum number of spaces and {1} is the name of what cannot be opened.
        /// </summary>
        public static readonly string 起動処理_スペースの上限エラー =
            "スペースが上限数の{0}個を超えて入力されています。" + CommonParams.CRLF +
            "{1}を開くことができません。";

        public static readonly string 同期処理_成功 = "{0}へ情報を反映しました。";
        public static readonly string 同期処理_エラー = "{0}へ情報を反映できませんでした。";
        public static readonly string 同期処理_キャンセル = "同期をキャンセルしました。";

        /// <summary>
        /// Uses CRLF2 after the first sentence so the instruction appears as a separate paragraph.
        /// </summary>
        public static readonly string 同期処理_中止_ファイル =
            "Revitが編集作業中のため、{0}データの反映を行うことができません。" + CommonParams.CRLF2 +
            "データの反映を行う場合はRevitでの作業を中断してから、" + CommonParams.CRLF +
            "再度反映操作を行ってください。";

        public static readonly string 同期処理_機器削除_エラー = "削除する機器が正しく選択されていません。";

        public static readonly string ライセンス_インストール不完全 = "インストールが正しく完了していない可能性があります。";

        public static readonly string 機能_有効完了 = "機能を有効にしました。";
        public static readonly string 機能_無効完了 = "機能を無効しました。";
        public static readonly string 機能_無効確認 = "機能を無効にしますか？";

        public static readonly string RUGフォルダ_エラー = "指定したRUGフォルダが無効です。";

        // SharedParameter
        public static readonly string オプション設定 = "オプション設定";

        public static readonly string 共有パラメータ = "共有パラメータ";
        public static readonly string 共有パラメータ追加_トランザクション名 = "共有パラメータを追加";

        /// <summary>
        /// Its location slot is the literal token %s01 rather than a composite-format index, so
        /// string.Format leaves it as it is.
        /// </summary>
        public static readonly string 共通パラメータ_未インストール = 共有パラメータ + "ファイルがシステムにインストールされておりません。" + CommonParams.場所 + "\u3000%s01";
        /// <summary>
        /// These texts reuse 共有パラメータ and CommonParams pieces, so changing that word changes all of
        /// them.
        /// </summary>
        public static readonly string 共通パラメータ追加定義ファイル = 共有パラメータ + "追加定義ファイル";
        public static readonly string 共通パラメータ_行追加中止 = 共有パラメータ + "の追加を" + CommonParams.STOP;
        public static readonly string 共通パラメータ_行削除中止 = 共有パラメータ + "の削除を" + CommonParams.STOP;
        public static readonly string 共通パラメータ追加_成功 = 共有パラメータ + CommonParams.APPEND_SUCCESS;
        public static readonly string 共通パラメータ追加_追加済 = 共有パラメータ + "は追加済みです。";
        public static readonly string 共通パラメータ追加_旧パラメータ_削除成功 = "旧バージョンで追加された" + 共有パラメータ + "を削除しました。";
        public static readonly string 共通パラメータ追加_削除確認 = "旧バージョンで追加された以下のパラメータは使用されません。"
            + CommonParams.CRLF + "集計表で使用している場合は再度追加する必要があります。" + CommonParams.CRLF + "削除しますか?";
        public static readonly string 共通パラメータ追加_処理確認 = "パラメータの処理を行うとドキュメントが更新されます。"
            + CommonParams.CRLF + "このドキュメントのパラメータの処理を行いますか。";



        /// <summary>
        /// Writes the line break as a literal \r\n instead of CommonParams.CRLF; {0} is the product
        /// name.
        /// </summary>
        public static readonly string サンプルデータ_インストールエラー_メッセージ = "サンプルデータフォルダを開けません。\r\n{0}のアドオンモジュールの再インストールを行ってください。";

        /// <summary>
        /// Transaction names, which Revit shows in its undo history; {0} receives the product name.
        /// </summary>
        public static readonly string トランザクション_ToApplication_開始 = "{0}機器情報の入力";
        public static readonly string トランザクション_ToRevit_開始 = "{0}機器情報の出力";

        /// <summary>
        /// {0} is the system name, shown in single quotes.
        /// </summary>
        public static readonly string 室選択_メッセージ_完了 = "系統'{0}'に室を追加しました。";
        /// <summary>
        /// Repeats the plain completion sentence and adds a second line listing the kinds of rooms
        /// that were not added.
        /// </summary>
        public static readonly string 室選択_メッセージ_完了_エラーあり = "系統'{0}'に室を追加しました。" + CommonParams.CRLF +
            "SeACDで無効にしている室、空調室ではない室、既に系統で使用されている室は系統に追加されませんでした。";
        public static readonly string 室選択_メッセージ_実行失敗 = "空調選定画面を表示し、系統を選択した状態で再度実行してください。";

        public static readonly string 保存データ_トランザクション = "{0}データの削除";
    }
}
