/*
 * Hands a URL or folder path to the operating system shell, which opens it in the associated
 * application.
 */
using System.Diagnostics;

namespace Belnedex.Revit.Infrastructure.Common.Command
{
    public static class CommandLibrary
    {
        /// <summary>
        /// URL やフォルダを既定のアプリケーション（ブラウザ、エクスプローラ）で開きます。
        /// </summary>
        public static void OpenUrl(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
