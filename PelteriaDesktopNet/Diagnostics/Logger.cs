/*
 * Base logging layer: a set of static loggers, each bound to its own file in the user data folder,
 * and static shortcuts that pick a target by LogType. It also keeps an in-memory ring of recent
 * messages and rotates files by size. Subclasses decide how a line is written, while the instance
 * Log filters by minimum level and converts the level to a one-letter tag before calling them.
 * Static field initializers build the loggers before the static constructor creates CrashMarker.
 * Default can be replaced at runtime, and every shortcut aimed at the common log reads the field
 * at call time, so all of them follow the replacement.
 */
using System.Diagnostics;
using System.Text;
using static Pelteria.Paths;
using static Pelteria.Diagnostics.Logger;

#nullable disable

namespace Pelteria.Diagnostics
{
    public abstract class Logger
    {
        /// <summary>
        /// LevelChar tags any level absent from this map as 'U'.
        /// </summary>
        static public Dictionary<LogLevel, char> LogLevelChar = new Dictionary<LogLevel, char>() 
        { 
            { LogLevel.Info, 'I' }, 
            { LogLevel.Warning, 'W' },
            { LogLevel.Error, 'E' },
            { LogLevel.Debug, 'D' }
        };
        
        private static readonly object _qLogLock = new object();
        /// <summary>
        /// Ring bound for QLog: once 1000 entries are queued, each new one pushes out the oldest.
        /// </summary>
        private const int QLogMaxLength = 1000;
        private static readonly Queue<string> _queue = new Queue<string>();

        public static CrashMarker CrashMarker { get; private set; }

        private static Logger _loggerCommon = new LoggerInProcess(Path.Combine(Def.PelteriaDataFolderUser, "log.txt"), true, true);
        private static readonly Logger _loggerHostSubprocess = new LoggerMultiProcess(Path.Combine(Def.PelteriaDataFolderUser, "log-host.txt"));
        private static readonly Logger _loggerDirectUrlComparison = new LoggerInProcess(Path.Combine(Def.PelteriaDataFolderUser, "log-url-comp.txt"), false, false);
        private static readonly Logger _loggerSearchEnginesReport = new LoggerInProcess(Path.Combine(Def.PelteriaDataFolderUser, "log-se-rep.txt"), false, false);

        private static readonly Logger _loggerDebug = new LoggerInProcess(null, false, false);

        protected string _LogFileName;
        protected LogLevel _MinLogLevel = LogLevel.Info;

        static Logger()
        {
            CrashMarker = new CrashMarker(Path.Combine(Def.PelteriaDataFolderUser, "log-th-status.txt"), 500, 64);
        }

        protected Logger(string logFileName, LogLevel minLogLevel = LogLevel.Info)
        {
            _LogFileName = logFileName;
            _MinLogLevel = minLogLevel;
        }

        public string FileName { get { return _LogFileName;} }

        /// <summary>
        /// Yields e.g. "T12" for managed thread 12.
        /// </summary>
        protected string GetThreadNumber()
        {
            return "T" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }

        public abstract void Log(string logData, char logLevel, string? fileName = null);

        /// <summary>
        /// Drops the message unless level compares at or above this instance's minimum, using the
        /// enum's underlying values.
        /// </summary>
        public void Log(string logData, LogLevel level = LogLevel.Info, string? fileName = null)
        {
            if (level >= _MinLogLevel)
            {
                Log(logData, LevelChar(level), fileName);
            }
        }

        public static Logger Default { get { return _loggerCommon; } set { _loggerCommon = value; } }
        public static Logger LoggerPelteriaHost { get { return _loggerHostSubprocess; } }

        /// <summary>
        /// Keeps a timestamped line in memory instead of a file. StackFrame(1) is the caller of
        /// QLog, so that method's name is prefixed. The lock covers both enqueue and trim, so the
        /// count never exceeds 1000 once a call returns.
        /// </summary>
        public static void QLog(string log)
        {
            lock(_qLogLock)
            {
                var method = new System.Diagnostics.StackFrame(1).GetMethod().Name;
                _queue.Enqueue(DateTime.Now.ToString("HH:mm:ss ") + method + ": " + log);
                if (_queue.Count > QLogMaxLength)
                    _queue.Dequeue();
            }
        }

        public static string GetQLogText()
        {
            StringBuilder sb = new StringBuilder();
            lock(_qLogLock)
            {
                // Reverse yields newest first. The text is built inside the lock so it reflects
                // one consistent state of the queue.
                foreach (var s in _queue.Reverse())
                {
                    sb.AppendLine(s);
                }
            }

            return sb.ToString();
        }

        internal static void WriteLogGlobalStats(string logData)
        {
            // Appends the text followed by a line break and a "---" separator, with no level tag
            // or timestamp, unlike the other logs.
            File.AppendAllText(Path.Combine(Def.PelteriaDataFolderUser, "log-global-stats.txt"), logData + "\r\n---");
        }

        #region Obsolete
        /// <summary>
        /// Every shortcut in this region ends at the common, URL-comparison, search-report or host
        /// logger. The params variants join their pieces with '|', e.g. Error("a","b") logs "a|b"
        /// at Error level.
        /// </summary>
        public static void Log(string log) => Logger.Log(log, Logger.LogType.Common, LogLevel.Info);

        public static void Log(string log, string fileName, LogLevel logLevel = LogLevel.Info ) => _loggerCommon.Log(log, logLevel, fileName);
        public static void Error(params string[] log) => Logger.Log(string.Join('|', log), Logger.LogType.Common, LogLevel.Error);
        public static void Warn(params string[] log) => Logger.Log(string.Join('|', log), Logger.LogType.Common, LogLevel.Warning);
        public static void Info(params string[] log) => Logger.Log(string.Join('|', log), Logger.LogType.Common, LogLevel.Info);
        public static void Dbg(params string[] log) => Logger.Log(string.Join('|', log), Logger.LogType.Common, LogLevel.Debug);


        /// <summary>
        /// Conditional("DEBUG") removes calls from code compiled without DEBUG, so their arguments
        /// are not even evaluated there.
        /// </summary>
        [Conditional("DEBUG")]
        public void Dbg(string log) => Logger.Log(log, Logger.LogType.Common, LogLevel.Debug);

        [Conditional("DEBUG")]
        public static void LogDebug(string log, string fileName) => _loggerCommon.Log(log, LogLevel.Debug, fileName);

        /// <summary>
        /// Routes by type. Common, Communication and any other value fall through to the common
        /// log.
        /// </summary>
        public static void Log(string log, LogType logType, LogLevel logLevel = LogLevel.Info)
        {
            if (logType == LogType.DirectUrlComparison)
            {
                _loggerDirectUrlComparison.Log(log, logLevel);
                return;
            }
            if (logType == LogType.SearchEnginesReport)
            {
                _loggerSearchEnginesReport.Log(log, logLevel);
                return;
            }
            _loggerCommon.Log(log, logLevel);
        }

        public static void LogSubProcess(string log)
        {
            _loggerHostSubprocess.Log(log);
        }

        #endregion

        /// <summary>
        /// Forwards to the LoggerExtension formatter on the common logger and returns the formatted
        /// text.
        /// </summary>
        public static string Log(Exception ex, string optMsg = "")
        {
            return _loggerCommon.Log(ex, optMsg);
        }

        /// <summary>
        /// Rotates oversized logs: each file past its limit goes to Paths.RenameOverwriteFile with
        /// a ".old.txt" name, so log.txt becomes log.old.txt. Limits are 9 × 1024 × 1024 =
        /// 9,437,184 bytes for the common, host and URL-comparison logs, and 3,000,000 bytes for
        /// the communication and search-report logs. Any exception skips the remaining checks and
        /// is written to the common log.
        /// </summary>
        internal static void CleanLogFiles()
        {
            try
            {
                var fileInfo = new FileInfo(_loggerCommon.FileName);
                if (fileInfo.Exists && fileInfo.Length > 1024 * 1024 * 9)
                {
                    Paths.RenameOverwriteFile(_loggerCommon.FileName, Path.ChangeExtension(_loggerCommon.FileName, ".old.txt"));
                }
                fileInfo = new FileInfo(LoggerCom.LogCommFileName);
                if (fileInfo.Exists && fileInfo.Length > 3000000)
                {
                    Paths.RenameOverwriteFile(LoggerCom.LogCommFileName, Path.ChangeExtension(LoggerCom.LogCommFileName, ".old.txt"));
                }
                fileInfo = new FileInfo(_loggerHostSubprocess.FileName);
                if (fileInfo.Exists && fileInfo.Length > 1024 * 1024 * 9)
                {
                    Paths.RenameOverwriteFile(_loggerHostSubprocess.FileName, Path.ChangeExtension(_loggerHostSubprocess.FileName, ".old.txt"));
                }
                fileInfo = new FileInfo(_loggerDirectUrlComparison.FileName);
                if (fileInfo.Exists && fileInfo.Length > 1024 * 1024 * 9)
                {
                    Paths.RenameOverwriteFile(_loggerDirectUrlComparison.FileName, Path.ChangeExtension(_loggerDirectUrlComparison.FileName, ".old.txt"));
                }
                fileInfo = new FileInfo(_loggerSearchEnginesReport.FileName);
                if (fileInfo.Exists && fileInfo.Length > 3000000)
                {
                    Paths.RenameOverwriteFile(_loggerSearchEnginesReport.FileName, Path.ChangeExtension(_loggerSearchEnginesReport.FileName, ".old.txt"));
                }
            }
            catch (Exception ex)
            {
                Log(ex, "CleanLogFiles");
            }
        }


        protected static char LevelChar(LogLevel level)
        {
            char c;
            if (LogLevelChar.TryGetValue(level, out c))
            {
                return c;
            }
            else return 'U';
        }

        public enum LogType
        {
            Common = 0,
            DirectUrlComparison = 1,
            SearchEnginesReport = 2,
            Communication = 3,
        }
    }
}
