/*
 * Gives each category a LineLogger whose lines go to AppDataLog.Write and so land in the daily log
 * file. LineLogger turns one entry into a level, category and message line, with any exception
 * text on the following lines.
 */
using Microsoft.Extensions.Logging;
using System;

namespace Belnedex.Revit.Infrastructure.Common.Logging
{
    /// <summary>
    /// ログを AppDataLog のログファイルに書くロガーを作ります。
    /// </summary>
    public class FileLoggerProvider : ILoggerProvider
    {
        public ILogger CreateLogger(string categoryName) => new LineLogger(categoryName, AppDataLog.Write);

        public void Dispose() { }
    }

    /// <summary>
    /// 1 件のログを「レベル カテゴリ メッセージ」の 1 行にして書き出すロガー
    /// </summary>
    internal class LineLogger : ILogger
    {
        private readonly string _categoryName;
        private readonly Action<string> _write;

        public LineLogger(string categoryName, Action<string> write)
        {
            _categoryName = categoryName;
            _write = write;
        }

        /// <summary>
        /// Scopes are not tracked; returning null means scope state never reaches the output.
        /// </summary>
        public IDisposable BeginScope<TState>(TState state) => null;

        /// <summary>
        /// Every level except None passes, including Trace and Debug.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel)) return;
            var line = $"[{logLevel}] {_categoryName}: {formatter(state, exception)}";
            // The exception's ToString, with its stack trace, follows the message on new lines.
            if (exception != null) line += Environment.NewLine + exception;
            _write(line);
        }
    }
}
