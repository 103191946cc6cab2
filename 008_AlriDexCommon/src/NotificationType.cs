/*
 * Bit-flag notification categories; each value, None included, has its own bit, so values can be
 * combined.
 */
using System;

namespace AlriDex.Common
{
    [Flags]
    public enum NotificationType
    {
        None = 1 << 0,
        Info = 1 << 1,
        Warn = 1 << 2,
        Error = 1 << 3,
        Help = 1 << 4,
        Progress = 1 << 5,
    }
}
