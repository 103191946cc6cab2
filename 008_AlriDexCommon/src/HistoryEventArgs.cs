using System;

namespace AlriDex.Common
{
    /// <summary>
    /// The manager that raised the event, the state replaced (null when there is none) and the
    /// state that became current.
    /// </summary>
    public class HistoryEventArgs : EventArgs
    {
        public object Sender { get; }
        public HistoryContainer OldHistory { get; }
        public HistoryContainer NewHistory { get; }

        public HistoryEventArgs(object sender, HistoryContainer oldHistory, HistoryContainer newHistory)
        {
            Sender = sender;
            OldHistory = oldHistory;
            NewHistory = newHistory;
        }
    }
}
