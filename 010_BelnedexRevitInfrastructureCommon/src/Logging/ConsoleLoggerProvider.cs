/*
 * Gives each category a LineLogger that writes its formatted lines to standard output; disposal
 * has nothing to release.
 */
using Microsoft.Extensions.Logging;
using System;

namespace Belnedex.Revit.Infrastructure.Common.Logging
{
    /// <summary>
    /// ログを標準出力に書くロガーを作ります。
    /// </summary>
    public class ConsoleLoggerProvider : ILoggerProvider
    {
        public ILogger CreateLogger(string categoryName) => new LineLogger(categoryName, Console.WriteLine);

        public void Dispose() { }
    }
}
