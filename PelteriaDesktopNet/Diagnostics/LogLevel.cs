namespace Pelteria.Diagnostics
{
    /// <summary>Log levels, from the most detailed; a logger writes the levels at or above its minimum.</summary>
    public enum LogLevel
    {
        /// <summary>
        /// Order matters: Logger.Log compares levels with &gt;=, so Debug must stay the lowest.
        /// </summary>
        Debug,
        Info,
        Warning,
        Error
    }
}
