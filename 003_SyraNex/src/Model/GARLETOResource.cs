using static SyraNex.Model.ISPParams;

namespace SyraNex.Model
{
    /// <summary>
    /// アプリケーションリソース定数定義クラス
    /// </summary>
    public static class ISPParams
    {
        /// <summary>
        /// 外壁開口　記号　接頭語
        /// </summary>
        public static readonly string EnvelopeCompositionInitialWindowKigou = "AW-";

        /// <summary>
        /// ドア　記号　接頭語
        /// </summary>
        public static readonly string EnvelopeCompositionInitialDoorKigou = "DR-";

        /// <summary>
        /// ドア　記号　接頭語
        /// </summary>
        public static readonly string EnvelopeCompositionInitialDoorGlassKigou = "DG-";

        /// <summary>
        /// カーテンW　記号　接頭語
        /// </summary>
        public static readonly string EnvelopeCompositionInitialCurtainWallKigou = "ACW-";

        /// <summary>
        /// OM／RS　外壁　記号　接頭語
        /// </summary>
        public static readonly string EnvelopeCompositionInitialOuterWallKigou = "外壁";

        /// <summary>
        /// OM／RS　屋根　記号　接頭語
        /// </summary>
        public static readonly string EnvelopeCompositionInitialRoofKigou = "屋根";

        /// <summary>
        /// OM／RS　床　記号　接頭語
        /// </summary>
        public static readonly string EnvelopeCompositionInitialOutOfFloor = "外床";

        /// <summary>
        /// IM　建具名称配置　テンプレートフレーズ1
        /// </summary>
        public static readonly string EnvelopeCompositionInitialTateguName1 = "建具 種類";

        /// <summary>
        /// IM　建具名称配置　テンプレートフレーズ2
        /// </summary>
        public static readonly string EnvelopeCompositionInitialTateguName2 = "建具 番号";

        /// <summary>
        /// IM　建具名称配置　テンプレートフレーズ3
        /// </summary>
        public static readonly string EnvelopeCompositionInitialTateguName3 = "";

        /// <summary>
        /// IM　建具名称配置　テンプレートフレーズ間の文字列1
        /// </summary>
        public static readonly string EnvelopeCompositionInitialTateguKugiri1 = "-";

        /// <summary>
        /// IM　建具名称配置　テンプレートフレーズ間の文字列2
        /// </summary>
        public static readonly string EnvelopeCompositionInitialTateguKugiri2 = "";

        /// <summary>
        /// MR躯体計算面初期値（ダクトの広さ天井高さ）
        /// </summary>
        public static readonly bool RdWallBaseLineWallCenter = true;

        /// <summary>
        ///  MR躯体計算面初期値（躯体の広さ天井高さ）
        /// </summary>
        public static readonly bool RdWallBaseLineCoreCenter = false;



        /// <summary>
        /// 床高異動 入力モード初期値 （True=自動入力 / False=手動入力 ）
        /// </summary>
        public static readonly bool FloorHeightAutoCalculate = true;

        /// <summary>
        /// These defaults are used by SyraNexOptionConfig when a key is missing or, for the first
        /// one, when the options are first initialized.
        /// </summary>
        public static readonly bool StartingUpdateChecked = true;
        /// <summary>
        /// With false as the default, information messages are shown unless the user turns them
        /// off.
        /// </summary>
        public static readonly bool NotShowInfoMessage = false;


        /// <summary>
        /// 床高異動 初期値
        /// </summary>
        public static readonly int FloorHeightInitialValue = 4000;


        #region キー名
        /// <summary>
        /// OM／RS　外壁開口　記号　接頭語　キー名
        /// </summary>
        public static readonly string EnvelopeCompositionInitialWindowKigou_TXT = nameof(EnvelopeCompositionInitialWindowKigou);

        /// <summary>
        /// OM／RS　外壁ドア　記号　接頭語　キー名
        /// </summary>
        public static readonly string VInitialYukaokiOffset_TXT = nameof(EnvelopeCompositionInitialDoorKigou);

        /// <summary>
        /// OM／RS　ドア（ガラス）　記号　接頭語　キー名
        /// </summary>
        public static readonly string VInitialKabekakeOffset_TXT = nameof(EnvelopeCompositionInitialDoorGlassKigou);

        /// <summary>
        /// カーテンW　記号　接頭語　キー名
        /// </summary>
        public static readonly string EnvelopeCompositionInitialCurtainWallKigou_TXT = nameof(EnvelopeCompositionInitialCurtainWallKigou);

        /// <summary>
        /// OM／RS　外壁　記号　接頭語　キー名
        /// </summary>
        public static readonly string VInitialTenumeOffset_TXT = nameof(EnvelopeCompositionInitialOuterWallKigou);

        /// <summary>
        /// OM／RS　屋根　記号　接頭語　キー名
        /// </summary>
        public static readonly string ACInitialTentsuriOffset_TXT = nameof(EnvelopeCompositionInitialRoofKigou);

        /// <summary>
        /// OM／RS　外床　記号　接頭語　キー名
        /// </summary>
        public static readonly string ACInitialYukaokiOffset_TXT = nameof(EnvelopeCompositionInitialOutOfFloor);

        /// <summary>
        /// IM　建具名称配置　テンプレートフレーズ1　キー名
        /// </summary>
        public static readonly string EnvelopeCompositionInitialTateguName1_TXT = nameof(EnvelopeCompositionInitialTateguName1);

        /// <summary>
        /// IM　建具名称配置　テンプレートフレーズ2　キー名
        /// </summary>
        public static readonly string EnvelopeCompositionInitialTateguName2_TXT = nameof(EnvelopeCompositionInitialTateguName2);

        /// <summary>
        /// IM　建具名称配置　テンプレートフレーズ3　キー名
        /// </summary>
        public static readonly string EnvelopeCompositionInitialTateguName3_TXT = nameof(EnvelopeCompositionInitialTateguName3);

        /// <summary>
        /// IM　建具名称配置　テンプレートフレーズ間の文字列1　キー名
        /// </summary>
        public static readonly string EnvelopeCompositionInitialTateguKugiri1_TXT = nameof(EnvelopeCompositionInitialTateguKugiri1);

        /// <summary>
        /// IM　建具名称配置　テンプレートフレーズ間の文字列2　キー名
        /// </summary>
        public static readonly string EnvelopeCompositionInitialTateguKugiri2_TXT = nameof(EnvelopeCompositionInitialTateguKugiri2);

        /// <summary>
        /// 床高異動 入力モード初期値 （True=自動入力 / False=手動入力 ） キー名
        /// </summary>
        public static readonly string FloorHeightAutoCalculate_TXT = nameof(FloorHeightAutoCalculate);

        /// <summary>
        /// 床高異動 初期値 キー名
        /// </summary>
        public static readonly string FloorHeightInitialValue_TXT = nameof(FloorHeightInitialValue);

        /// <summary>
        /// MR躯体計算面初期値（躯体の広さ天井高さ） キー名
        /// </summary>
        public static readonly string RdWallBaseLineCoreCenter_TXT = nameof(RdWallBaseLineCoreCenter);

        /// <summary>
        /// MR躯体計算面初期値（ダクトの広さ天井高さ） キー名
        /// </summary>
        public static readonly string RdWallBaseLineWallCenter_TXT = nameof(RdWallBaseLineWallCenter);

        /// <summary>
        /// 起動時の更新確認 キー名
        /// </summary>
        public static readonly string StartingUpdateChecked_TXT = nameof(StartingUpdateChecked);

        /// <summary>
        /// 情報メッセージボックスを表示しない
        /// </summary>
        public static readonly string NotShowInfoMessage_TXT = nameof(NotShowInfoMessage);


        #endregion


        /// <summary>
        /// 桁数フォーマット
        /// </summary>
        public static readonly string NumberFormat = "##0";

        /// <summary>
        /// 小数点以下2桁フォーマット
        /// </summary>
        public static readonly string DecimalFormat_1_2 = "0.00";

        /// <summary>
        /// 小数点以下3桁フォーマット
        /// </summary>
        public static readonly string DecimalFormat_3_3 = "##0.000";
    }

    /// <summary>
    /// メッセージ定数定義クラス
    /// </summary>
    public static class MessageConstants
    {
        /// <summary>
        /// There is only a Japanese variant, so this always delegates to GetJPMessage.
        /// </summary>
        public static string GetMessage(string format, params string[] args)
        {
            // Arguments go straight to string.Format, so the format must use {0}-style
            // placeholders.
            return GetJPMessage(format, args);
        }

        /// <summary>
        /// The messages that use "%s01"-style markers are not filled in by string.Format. Only {n}
        /// placeholders are replaced.
        /// </summary>
        public static string GetJPMessage(string format, params string[] args)
        {
            // Copying into object[] makes the strings pass as the params array of format
            // arguments, so the array is not treated as a single argument.
            var param = new object[args.Length];
            // A null args array throws at Length; an empty one works only for a format with no
            // placeholders.
            args.CopyTo(param, 0);
            // string.Format throws FormatException if the format refers to an index beyond the
            // number of args given.
            return string.Format(format, param);
        }

        // ---------------------------------------------
        // 各メッセージ等
        // ---------------------------------------------
        public static readonly string CRLF = Environment.NewLine;
        /// <summary>
        /// This is two platform newlines and is used to put a blank line before a section label.
        /// </summary>
        public static readonly string CRLF2 = CRLF + CRLF;
        /// <summary>
        /// Revit リボン内のタブタイトルを定義
        /// </summary>
        public static readonly string REVITリボン_タブ_タイトル = "BelnedexTools";

        /// <summary>
        /// Revit リボンのライセンスボタンのタイトルを定義
        /// </summary>
        public static readonly string REVITリボン_ライセンス_タイトル = "ライセンス\n取得/解放";

        /// <summary>
        /// Revit リボンのライセンスボタンのツールチップを定義
        /// </summary>
        public static readonly string REVITリボン_ライセンス_ツールチップ = "ライセンスを取得/解放します。";

        /// <summary>
        /// Revit リボンのオンラインサポートボタンのタイトルを定義
        /// </summary>
        public static readonly string REVITリボン_オンラインサポート_タイトル = "オンライン\nサポート";

        /// <summary>
        /// Revit リボンのオンラインサポートボタンのツールチップを定義
        /// </summary>
        public static readonly string REVITリボン_オンラインサポート_ツールチップ = "オンラインサポートページを表示します。";

        /// <summary>
        /// Revit リボンのオプションボタンのタイトルを定義
        /// </summary>
        public static readonly string REVITリボン_オプション_タイトル = "オプション";

        /// <summary>
        /// Revit リボンのヘルプボタンのタイトルを定義
        /// </summary>
        public static readonly string REVITリボン_ヘルプ_タイトル = "マニュアル";

        /// <summary>
        /// Revit リボンのバージョン情報ボタンのタイトルを定義
        /// </summary>
        public static readonly string REVITリボン_バージョン情報_タイトル = "バージョン情報";

        /// <summary>
        /// Revit リボンの機能を有効にするボタンのタイトルを定義
        /// </summary>
        public static readonly string REVITリボン_機能有効_タイトル = "機能を\n有効にする";

        /// <summary>
        /// Revit リボンの機能を無効にするボタンのタイトルを定義
        /// </summary>
        public static readonly string REVITリボン_機能無効_タイトル = "機能を\n無効にする";

        /// <summary>
        /// The messages below are built by joining these fragments after them. For example,
        /// SAVE_FAIL becomes "の保存に失敗しました。".
        /// </summary>
        public static readonly string FAIL = "失敗しました。";
        /// <summary>
        /// Each fragment is meant to follow a subject noun.
        /// </summary>
        public static readonly string SAVE_SUCCESS = "を保存しました。";
        /// <summary>
        /// FAIL must be declared before this line. Static readonly fields are initialized in the
        /// order they are written, so an earlier use would pick up null.
        /// </summary>
        public static readonly string SAVE_FAIL = "の保存に" + FAIL;
        /// <summary>
        /// Same ordering rule as above: FAIL must already be set.
        /// </summary>
        public static readonly string LOAD_FAIL = "の読み込みに" + FAIL;
        /// <summary>
        /// This fragment is used after 共有パラメータ to report that adding parameters succeeded.
        /// </summary>
        public static readonly string APPEND_SUCCESS = "を追加しました。";
        /// <summary>
        /// Same ordering rule as above: FAIL must already be set.
        /// </summary>
        public static readonly string APPEND_FAIL = "の追加に" + FAIL;
        /// <summary>
        /// This is used after "が" to report a file that was not found.
        /// </summary>
        public static readonly string NOT_FOUND = "見つかりませんでした。";
        /// <summary>
        /// This is used after "の" to report invalid content.
        /// </summary>
        public static readonly string INVALID_VALUE = "値が不正です。";
        /// <summary>
        /// This is used in the message for stopping the shared-parameter add.
        /// </summary>
        public static readonly string STOP = "中止しました。";

        /// <summary>
        /// This is the subject noun shared by the option-input messages below.
        /// </summary>
        public static readonly string 共有パラメータ = "共有パラメータ";
        /// <summary>
        /// Two newlines, then the label, then one newline, so the location text starts on its own
        /// line.
        /// </summary>
        public static readonly string 場所 = CRLF2 + "場所:" + CRLF;
        /// <summary>
        /// Same layout as 場所, used for the content section.
        /// </summary>
        public static readonly string 内容 = CRLF2 + "内容:" + CRLF;

        /// <summary>
        /// オプション入力 オプション
        /// </summary>
        public static readonly string オプション設定 = "オプション設定";

        /// <summary>
        /// オプション入力 オプション保存 成功
        /// </summary>
        public static readonly string オプション入力_ファイル保存_成功 = オプション設定 + SAVE_SUCCESS;

        /// <summary>
        /// オプション入力 オプション保存 失敗
        /// </summary>
        public static readonly string オプション入力_ファイル保存_失敗
            = オプション設定 + SAVE_FAIL + CRLF2 + "　{0}" + CRLF2 + "{1}";

        /// <summary>
        /// オプション入力 共通パラメータ 未インストール
        /// </summary>
        public static readonly string オプション入力_共通パラメータ_未インストール
            = 共有パラメータ + "ファイルがシステムにインストールされておりません。" + 場所 + "　%s01";

        /// <summary>
        /// オプション入力 共通パラメータ 追加定義ファイル
        /// </summary>
        public static readonly string 共通パラメータ追加定義ファイル = 共有パラメータ + "追加定義ファイル";

        /// <summary>
        /// オプション入力 共通パラメータ ファイル無し
        /// </summary>
        public static readonly string オプション入力_共通パラメータ_追加ファイル無し
            = 共通パラメータ追加定義ファイル + "が" + NOT_FOUND + 場所 + "　%s01";

        /// <summary>
        /// オプション入力 共通パラメータ ファイル読み込み失敗
        /// </summary>
        public static readonly string オプション入力_共通パラメータ_追加ファイル読込エラー
            = 共通パラメータ追加定義ファイル + "の" + LOAD_FAIL + 場所 + "　%s01" + 内容 + "　%s02";

        /// <summary>
        /// オプション入力 共通パラメータ 記述不正
        /// </summary>
        public static readonly string オプション入力_共通パラメータ_追加ファイル記述エラー
            = 共通パラメータ追加定義ファイル + "の" + INVALID_VALUE + 場所 + "　%s01" + 内容 + "　%s02件目" +
                                CRLF2 + "%s03";

        /// <summary>
        /// オプション入力 共通パラメータ 行追加失敗
        /// </summary>
        public static readonly string オプション入力_共通パラメータ_行追加失敗
            = 共有パラメータ + APPEND_FAIL + 場所 + "　%s01件目" + 内容 + "　%s02";

        /// <summary>
        /// オプション入力 共通パラメータ 行追加中止
        /// </summary>
        public static readonly string オプション入力_共通パラメータ_行追加中止
            = 共有パラメータ + "の追加を" + STOP;

        /// <summary>
        /// オプション入力 共通パラメータ定義追加 成功
        /// </summary>
        public static readonly string オプション入力_共通パラメータ追加_成功 = 共有パラメータ + APPEND_SUCCESS;

        /// <summary>
        /// トランザクション名
        /// </summary>
        public static readonly string オプション入力_トランザクション名 = "共有パラメータを追加";

        /// <summary>
        /// デバッグ 記号
        /// </summary>
        public static readonly string デバッグ_パラメータ_記号 = "記号";

        /// <summary>
        /// デバッグ 機器ID
        /// </summary>
        public static readonly string デバッグ_パラメータ_機器ID = "機器ID";

        /// <summary>
        /// デバッグ 室ID
        /// </summary>
        public static readonly string デバッグ_パラメータ_室ID = "室ID";

        /// <summary>
        /// デバッグ ファミリ 情報
        /// </summary>
        public static readonly string デバッグ_ファミリ_情報 = "ファミリ情報";

        /// <summary>
        /// デバッグ ファミリ 未選択
        /// </summary>
        public static readonly string デバッグ_ファミリ_未選択 = "ファミリを選択してください。";



        /// <summary>
        /// 開く エラー Revitファイルが未保存
        /// </summary>
        public static readonly string 開く_未保存エラー_タイトル = "Revitファイル未保存";

        /// <summary>
        /// 開く エラー Revitファイルが未保存
        /// </summary>
        public static readonly string 開く_未保存エラー_メッセージ =
              $"このRevitファイルは一度も保存されていません。{CRLF}"
            + $"ファイルを保存してからM-drawを開いてください。";


        /// <summary>
        /// 開く エラー MDraw連携中
        /// </summary>
        public static readonly string 開く_連携中エラー_タイトル = "M-draw連携中";

        /// <summary>
        /// 開く エラー MDraw連携中
        /// </summary>
        public static readonly string 開く_連携中エラー_メッセージ = $"RevitはM-drawと連携中です。";



        /// <summary>
        /// ヘルプ エラー ヘルプ未インストール
        /// </summary>
        public static readonly string ヘルプ_インストールエラー_タイトル = "[インストールエラー]";

        /// <summary>
        /// ヘルプ エラー ヘルプ未インストール
        /// </summary>
        public static readonly string ヘルプ_インストールエラー_メッセージ =
              $"ヘルプファイルがインストールされていません。{CRLF}"
            + $"M-draw for Revitのアドオンモジュールの再インストールを行ってください。";

        /// <summary>
        /// オンラインサポート表示 エラー
        /// </summary>
        public static readonly string オンラインサポート_表示エラー_タイトル = "オンラインサポートページ";

        /// <summary>
        /// オンラインサポート表示 エラー
        /// </summary>
        public static readonly string オンラインサポート_表示エラー_メッセージ = "オンラインサポートページを表示できませんでした。";

        /// <summary>
        /// 操作マニュアル エラー マニュアル未インストール
        /// </summary>
        public static readonly string 操作マニュアル_インストールエラー_タイトル = "[インストールエラー]";

        /// <summary>
        /// 操作マニュアル エラー マニュアル未インストール
        /// </summary>
        public static readonly string 操作マニュアル_インストールエラー_メッセージ =
              $"操作マニュアルがインストールされていません。{CRLF}"
            + $"M-draw for Revitのアドオンモジュールの再インストールを行ってください。";

        /// <summary>
        /// ユーザーガイド エラー マニュアル未インストール
        /// </summary>
        public static readonly string ユーザーガイド_インストールエラー_タイトル = "[インストールエラー]";

        /// <summary>
        /// ユーザーガイド エラー マニュアル未インストール
        /// </summary>
        public static readonly string ユーザーガイド_インストールエラー_メッセージ =
              $"ユーザーガイドがインストールされていません。{CRLF}"
            + $"M-draw for Revitのアドオンモジュールの再インストールを行ってください。";

        /// <summary>
        /// サンプルデータ エラー ヘルプ未インストール
        /// </summary>
        public static readonly string サンプルデータ_インストールエラー_タイトル = "[インストールエラー]";

        /// <summary>
        /// サンプルデータ フォルダが開けない
        /// </summary>
        public static readonly string サンプルデータ_インストールエラー_メッセージ =
              $"サンプルデータフォルダを開けません。{CRLF}"
            + $"M-draw for Revitのアドオンモジュールの再インストールを行ってください。";

        /// <summary>
        /// Mdrawドキュメント未保存
        /// </summary>
        public static readonly string Mdrawドキュメント未保存_タイトル = "M-drawドキュメント未保存";

        /// <summary>
        /// Mdrawドキュメント未保存
        /// </summary>
        public static readonly string Mdrawドキュメント未保存_メッセージ = $"M-drawのデータは存在しませんでした。";

        /// <summary>
        /// 紐づけ設定保存　成功メッセージ
        /// </summary>
        public static readonly string 紐付け設定保存成功_メッセージ = "紐付け設定を保存しました。";

        /// <summary>
        /// 紐づけ設定保存　失敗メッセージ
        /// </summary>
        public static readonly string 紐付け設定保存失敗_メッセージ = "紐付け設定の保存に失敗しました。";

        /// <summary>
        /// メッセージ タイトル 情報
        /// </summary>
        public static readonly string メッセージ_タイトル_情報 = "情報";

        /// <summary>
        /// メッセージ タイトル エラー
        /// </summary>
        public static readonly string メッセージ_タイトル_エラー = "エラー";

        /// <summary>
        /// バージョン情報　ライセンス　種類
        /// </summary>
        public static readonly string ライセンス_種類 = "ライセンス種類: {0}";

        /// <summary>
        /// バージョン情報　ライセンス　利用状況
        /// </summary>
        public static readonly string ライセンス_状況 = "ライセンス状況: {0}";

        /// <summary>
        /// バージョン情報　ライセンス　残り期間
        /// </summary>
        public static readonly string ライセンス_残り期間 = "残り{0}日 ({1}まで) ";

        /// <summary>
        /// バージョン情報　ライセンス　利用状況　体験版
        /// </summary>
        public static readonly string ライセンス_体験版 = "体験版";

        /// <summary>
        /// バージョン情報　ライセンス　利用状況　サブスクリプション契約
        /// </summary>
        public static readonly string ライセンス_サブスクリプション契約 = "サブスクリプション契約";

        /// <summary>
        /// バージョン情報　ライセンス　利用状況
        /// </summary>
        public static readonly string ライセンス機関 = "ライセンス期間: ";

        /// <summary>
        /// バージョン情報　ユーザー情報　組織名
        /// </summary>
        public static readonly string バージョン情報_組織名 = "組織名: {0}";

        /// <summary>
        /// バージョン情報　ユーザー情報　ユーザー名
        /// </summary>
        public static readonly string バージョン情報_名前 = "名前: {0}";

        /// <summary>
        /// バージョン情報　ユーザー情報　プロダクトキー
        /// </summary>
        public static readonly string バージョン情報_プロダクトキー = "プロダクトキー: {0}";

        /// <summary>
        /// 操作マニュアルのURL用項目
        /// </summary>
        public static readonly string 操作マニュアル_ボタン名 = "操作マニュアル";

        /// <summary>
        /// 操作マニュアルのURL用項目
        /// </summary>
        public static readonly string 操作マニュアル_URL = "https://manual.example/manual/revit/manual.pdf";

        /// <summary>
        /// RUGライブラリURL用項目
        /// </summary>
        public static readonly string RUGライブラリ_ボタン名 = "RUGライブラリ";

        /// <summary>
        /// RUGライブラリURL用項目
        /// </summary>
        public static readonly string RUGライブラリ_URL = "https://bim-design.com/rug/library/";

    }
}
