/*
 * Shared constants for the suite's messages: line breaks, an encoding name, date formats, and
 * Japanese texts for update checks, version information and license authentication and state.
 * Entries containing {0} or {1} are composite format templates whose slots the caller fills in
 * order.
 */
using System;

namespace AlriDex.Common
{
    /// <summary>
    /// 共通メッセージ定義。{0}形式の項目はStringUtility.GetMessageに引数を渡して使う。
    /// </summary>
    public static class CommonParams
    {
        /// <summary>
        /// Environment.NewLine, so the break is CRLF on Windows but only LF on other platforms,
        /// whatever the name says.
        /// </summary>
        public static readonly string CRLF = Environment.NewLine;
        /// <summary>
        /// Two line breaks, giving a blank line between a message and what follows.
        /// </summary>
        public static readonly string CRLF2 = CRLF + CRLF;

        /// <summary>
        /// 全角文字を2桁として数える文字コード名
        /// </summary>
        public static readonly string メッセージ_文字コード_Shift_JIS = "Shift_JIS";
        /// <summary>
        /// Custom .NET format with four-digit year and two-digit month and day; the slash is the
        /// culture's date separator, not a literal, unless the invariant culture is used.
        /// </summary>
        public static readonly string 表示形式_年月日 = "yyyy/MM/dd";

        // 最新版チェック
        public static readonly string 最新版チェック_タイトル = "最新版チェック";
        public static readonly string 最新版チェック_最新版無し = "お使いのバージョンは最新です。";
        public static readonly string 最新版チェック_メンテナンス契約期間外 = "メンテナンス契約期間外のため、最新版を確認できません。";
        public static readonly string 最新版チェック_ライセンス認証無し = "ライセンスが認証されていないため、最新版を確認できません。";

        // バージョン情報
        public static readonly string バージョン情報_組織名 = "組織名: {0}";
        public static readonly string バージョン情報_名前 = "名前: {0}";
        public static readonly string バージョン情報_プロダクトキー = "プロダクトキー: {0}";
        public static readonly string ライセンス_種類 = "ライセンス種類: {0}";
        public static readonly string ライセンス_状況 = "ライセンス状況: {0}";
        public static readonly string ライセンス期間 = "ライセンス期間: ";
        /// <summary>
        /// Slot {0} takes the remaining days and {1} the end date, already formatted by the caller.
        /// </summary>
        public static readonly string ライセンス_残り期間 = "残り{0}日 ({1}まで) ";
        public static readonly string ライセンス_体験版 = "体験版";
        public static readonly string ライセンス_サブスクリプション契約 = "サブスクリプション契約";

        // ライセンス認証
        public static readonly string ライセンス_認証失敗 = "ライセンスの認証に失敗しました。";
        public static readonly string ライセンス_保存完了後_認証失敗 = "ライセンス情報を保存しましたが、ライセンスの認証に失敗しました。";
        public static readonly string ライセンス_認証解除_失敗 = "ライセンスの認証解除に失敗しました。";
        /// <summary>
        /// Starts with two line breaks, so appending it to a failure message leaves a blank line
        /// before the cause text.
        /// </summary>
        public static readonly string ライセンス_原因 = CRLF2 + "原因: ";
        public static readonly string ライセンス_認証サーバー復旧_認証完了 = "認証サーバーとの接続が復旧し、ライセンスを認証しました。";
        public static readonly string ライセンス_認証サーバー障害_仮認証 = "認証サーバーに接続できないため、仮認証で起動します。";
        public static readonly string ライセンス_他プロセス_認証中 = "他のプロセスがライセンスを認証中です。しばらくしてから再試行してください。";
        public static readonly string ライセンス_ライセンスID_認識失敗 = "ライセンスIDを認識できませんでした。";

        // ライセンス種類・状態
        public static readonly string ライセンス_種類_不明 = "不明";
        public static readonly string ライセンス_種類_オンライン = "オンライン";
        public static readonly string ライセンス_種類_USB = "USB";
        public static readonly string ライセンス_種類_社内版 = "（社内版）";
        public static readonly string ライセンス_種類_ライセンスID = "ライセンスID";
        public static readonly string ライセンス_状態_無効 = "無効";
        public static readonly string ライセンス_状態_有効 = "有効";
        public static readonly string ライセンス_状態_有効_仮認証 = "有効（仮認証）";
        /// <summary>
        /// Slot {0} is the start and {1} the end; the leading space lets it follow a state word
        /// such as 有効 directly.
        /// </summary>
        public static readonly string ライセンス_状態_期間 = " ({0}～{1})";
        /// <summary>
        /// Same pattern as 表示形式_年月日 but a separate field, so changing one leaves the other as is.
        /// </summary>
        public static readonly string ライセンス_状態_期間_形式 = "yyyy/MM/dd";
    }
}
