/*
 * Builds plain text blocks for a log. One describes the operating system, the process and the
 * processor count. One names the system with an optional version and build. Others are start or
 * end lines prefixed with the calling method's name. Each method only returns a string, and
 * writing it to a logger is left to the caller.
 */
using log4net;
using System;
using System.Text;

namespace AlriDex.Common
{
    public static class LogUtility
    {
        /// <summary>
        /// Puts each value on its own line as a label and value, with blank lines between the OS,
        /// process and processor groups.
        /// </summary>
        public static string GetSysmteInfometion()
        {
            var logBuilder = new StringBuilder();
            logBuilder.AppendLine("System.Environment Properties");
            logBuilder.AppendLine("OSVersion：" + Environment.OSVersion.ToString());
            logBuilder.AppendLine("Is64BitOperatingSystem：" + Environment.Is64BitOperatingSystem.ToString());
            logBuilder.AppendLine("OSVersion.ServicePack：" + Environment.OSVersion.ServicePack);
            logBuilder.AppendLine("OSVersion.Version：" + Environment.OSVersion.Version?.ToString());
            logBuilder.AppendLine("OSVersion.Version.Build：" + Environment.OSVersion.Version.Build.ToString());
            logBuilder.AppendLine("");
            logBuilder.AppendLine("Is64BitProcess：" + Environment.Is64BitProcess.ToString());
            logBuilder.AppendLine("Version：" + Environment.Version?.ToString());
            logBuilder.AppendLine("GetCommandLineArgs：" + Environment.GetCommandLineArgs()?.ToString());
            logBuilder.AppendLine("WorkingSet=" + Environment.WorkingSet.ToString());
            logBuilder.AppendLine("");
            logBuilder.AppendLine("ProcessorCount:" + Environment.ProcessorCount.ToString());
            logBuilder.AppendLine("");
            return logBuilder.ToString();
        }

        /// <summary>
        /// Version and build lines are left out when they are null or empty, so
        /// GetProjectInfometion("Tool") gives only the system line and a blank line.
        /// </summary>
        public static string GetProjectInfometion(string name, string version = "", string build = "")
        {
            var logBuilder = new StringBuilder();
            logBuilder.AppendLine("System："+name);
            if (!string.IsNullOrEmpty(version))
                logBuilder.AppendLine("Version："+version);
            if (!string.IsNullOrEmpty(build))
                logBuilder.AppendLine("Build："+build);
            logBuilder.AppendLine("");
            return logBuilder.ToString();
        }

        public static string GetStartLog(string name = "", params object[] items)
        {
            // Frame 2 skips GetCurrentMethodName and this method to name the caller. Called from
            // Load with ("id={0}", 5), the result is "Load 開始 id=5".
            string log = ReflectionUtility.GetCurrentMethodName(2)+" 開始";
            if (!string.IsNullOrEmpty(name))
                log += " " + string.Format(name, items);
            return log;
        }

        public static string GetEndLog(string name = "", params object[] items)
        {
            // Works like GetStartLog but appends 終了. The name is used as a format string, so a
            // placeholder index with no matching item makes string.Format throw.
            string log = ReflectionUtility.GetCurrentMethodName(2) + " 終了";
            if (!string.IsNullOrEmpty(name))
                log += " " + string.Format(name, items);
            return log;
        }
    }
}
