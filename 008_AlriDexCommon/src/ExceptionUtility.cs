using log4net;
using System;
using System.Runtime.CompilerServices;

namespace AlriDex.Common
{
    /// <summary>
    /// Catches, logs and optionally reports exceptions for the callers across the suite.
    /// </summary>
    public static class ExceptionUtility
    {
        static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Runs the action; an exception is logged and gives false.
        /// </summary>
        /// <returns>true:成功、false：例外発生</returns>
        public static bool Try(Action action)
        {
            try
            {
                action?.Invoke();
                return true;
            }
            catch (Exception ex)
            {
                DebugException(ex);
                return false;
            }
        }

        /// <summary>
        /// 想定内の例外を記録する。showDialogがTrueの場合はエラーメッセージを表示する。
        /// </summary>
        public static void DebugException(Exception ex, string message = "", bool showDialog = false)
        {
            logger.Debug(message, ex);
            System.Diagnostics.Debug.WriteLine(message + " " + ex);
            if (showDialog) showErrorDialog(message, ex);
        }

        /// <summary>
        /// 処理の失敗を記録する。showDialogがTrueの場合はエラーメッセージを表示する。
        /// </summary>
        public static void ProcessException(Exception ex, string message, bool showDialog)
        {
            logger.Error(message, ex);
            if (showDialog) showErrorDialog(message, ex);
        }

        // Kept apart so the WPF message box is loaded only when a dialog is really shown.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void showErrorDialog(string message, Exception ex)
        {
            MessageBoxUtility.ErrorMessageBox(string.IsNullOrEmpty(message) ? ex?.Message : message + CommonParams.CRLF + ex?.Message);
        }
    }
}
