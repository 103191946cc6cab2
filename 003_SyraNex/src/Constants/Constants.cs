/*
 * Holds display strings for the commands and the application, and builds full labels by joining
 * each command name and the application name with a separator.
 */
namespace SyraNex.Constants
{
    public class Constants
    {
        public Constants() { }

        public static readonly string ImportCommandName = "blprをインポート";
        public static readonly string OutputCommandName = "rblpをエクスポート";
        public static readonly string OutputRblpCommandName = "rblpのエクスポート";
        public static readonly string LoadCommandName = "選定機器をロード";
        public static readonly string ApplicationName = "B-LOOP for Revit";
        public static readonly string Separator = " - ";
        /// <summary>
        /// Static fields are initialized in textual order, so Separator and ApplicationName must
        /// stay declared above these joined labels; the result reads command name, " - ",
        /// application name.
        /// </summary>
        public static readonly string ImportForRevitCommandName = string.Join(Separator, ImportCommandName, ApplicationName);
        public static readonly string OutputForRevitCommandName = string.Join(Separator, OutputCommandName, ApplicationName);
        public static readonly string LoadForRevitCommandName = string.Join(Separator, LoadCommandName, ApplicationName);
    }
}
