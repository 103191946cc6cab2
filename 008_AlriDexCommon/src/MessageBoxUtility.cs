/*
 * Thin wrappers over WPF's MessageBox.Show; the error and stop variants write an Error or Warn log
 * entry before showing, and each returns the button the user pressed.
 */
using log4net;
using System.Windows;

namespace AlriDex.Common
{
    /// <summary>
    /// Message boxes shown by the suite; errors and stops are also written to the log.
    /// </summary>
    public static class MessageBoxUtility
    {
        /// <summary>
        /// Logger named after this class, so these entries can be filtered apart from the callers'
        /// own loggers.
        /// </summary>
        static ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public static MessageBoxResult MessageBox(string text, string caption = "", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.None)
        {
            return System.Windows.MessageBox.Show(text, caption, button, image);
        }

        public static MessageBoxResult ErrorMessageBox(string text, string caption = "", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.Error)
        {
            // Logged before the modal box opens, so the text is recorded even while the box waits
            // for the user.
            logger.Error(text);
            return MessageBox(text, caption, button, image);
        }

        /// <summary>
        /// Stop messages log at Warn level, one below errors, with the stop icon by default.
        /// </summary>
        public static MessageBoxResult StopMessageBox(string text, string caption = "", MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage image = MessageBoxImage.Stop)
        {
            logger.Warn(text);
            return MessageBox(text, caption, button, image);
        }
    }
}
