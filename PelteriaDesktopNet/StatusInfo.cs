/*
 * Types for an entry of the program status as SystemStatus.SetStatus takes it: an item, a level, a
 * message.
 */
using System;

namespace Pelteria
{
    public enum StatusItem
    {
        License,
        LocalIndex,
        SearchEngines,
        Proxy
    }

    public enum StatusLevel
    {
        Info,
        Warning,
        Error
    }

    public class StatusInfo
    {
        public string Message { get; set; }
        public StatusLevel Level { get; set; }
        public StatusLevel MinLevelToShowInMain { get; set; }
        public EventHandler CommandAction { get; set; }
    }
}
