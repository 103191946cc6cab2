/*
 * Plain data holders for a notification: its type, optional id, level, texts, icon, extra objects,
 * colors given by name and an optional progress display. Colors default to "Black" text on a
 * "Blue" background, and nothing here checks the values.
 */
using System;

namespace AlriDex.Common
{
    public class Notification
    {
        public NotificationType Type { get; set; }
        public int? Id { get; set; } = null;
        public int Level { get; set; }
        public string Title {get;set;}
        public string Message { get; set; }
        public string C1Sum { get; set; }
        public string IconFilePath { get; set; }
        public object IconImage { get; set; } 
        public object Tag { get; set; }
        public object Content { get; set; }
        public string ForegroundColor { get; set; } = "Black";
        public string BackgroundColor { get; set; } = "Blue";
        public ProgressSettings Progress { get; set; }
    }

    public class ProgressSettings
    {
        public bool IsHidden { get; set; }
        public int Rate { get; set; }
        public string Text { get; set; }
        public bool IsIndeterminate { get; set; }
    }
}
