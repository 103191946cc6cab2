/*
 * Appends timestamped, tab-separated lines to one log file per local day under the roaming
 * application data folder. All writers go through Write, including the parameter-failure helper
 * and the file loggers, and they are serialised by one shared lock.
 */
using System;
using System.IO;

namespace Belnedex.Revit.Infrastructure.Common.Logging
{
    /// <summary>
    /// アプリケーションデータのログフォルダ（%APPDATA%\B-LOOP-for-Revit\Logs）に書くログ
    /// </summary>
    public static class AppDataLog
    {
        /// <summary>
        /// ログフォルダ。OpenLogDirectoryCommand が開くフォルダと同じ
        /// </summary>
        public static string LogDirectory => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "B-LOOP-for-Revit", "Logs");

        /// <summary>
        /// Guards directory creation and the append together, so writers in this process never
        /// append to the same file at once.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// パラメータの追加に失敗したことを当日のログファイルに追記します。
        /// </summary>
        public static void LogParameterAddFailure(string parameterName, string message)
        {
            Write($"パラメータ追加失敗\t{parameterName}\t{message}");
        }

        internal static void Write(string line)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(LogDirectory);
                File.AppendAllText(Path.Combine(LogDirectory, $"{DateTime.Now:yyyyMMdd}.log"),
                    $"{DateTime.Now:yyyy/MM/dd HH:mm:ss}\t{line}{Environment.NewLine}");
            }
        }
    }
}
