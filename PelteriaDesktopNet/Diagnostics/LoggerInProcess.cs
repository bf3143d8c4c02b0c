/*
 * Writes lines to a file from within one process, guarded by a per-instance lock. The prefix
 * optionally carries a timestamp, the thread id and the private memory size. A message equal to
 * the previous one is written as "=" to keep repeats short. All write errors are swallowed, so
 * logging never throws to the caller.
 */
using static Pelteria.Paths;
using static Pelteria.Diagnostics.Logger;
#nullable disable

namespace Pelteria.Diagnostics
{
    public class LoggerInProcess : Logger
    {
        private readonly bool WithMemoryInfo;
        private readonly bool WithThreadNumber;
        private readonly bool WithDateTime;

        private readonly object _logLock = new object();

        private string lastLogData = null;

        public LoggerInProcess(string logFileName, bool withMemoryInfo = false, bool withThreadNumber = false, bool withDateTime = true, LogLevel minLogLevel = LogLevel.Info)
            : base(logFileName, minLogLevel)
        {
            WithMemoryInfo = withMemoryInfo;
            WithThreadNumber = withThreadNumber;
            WithDateTime = withDateTime;
        }

        public override void Log(string log, char level, string? fileName = null)
        {
            try
            {
                string logLevel = $"[{level.ToString()}] {(WithThreadNumber ? " T" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString() : "")}";
                // A fileName is taken relative to the user data folder, while null keeps this
                // logger's own file.
                var logFileNameFinal = fileName == null ? _LogFileName : Path.Combine(Def.PelteriaDataFolderUser, fileName);
                if (WithMemoryInfo)
                {
                    long mem = System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64;
                    // Integer division by 1024: 10,240,500 bytes shows as [10000KB].
                    string memoryData = "[" + ((mem / 1024).ToString()) + "KB]";
                    logLevel += " " + memoryData;
                }
                lock (_logLock)
                {
                    // Compares against this instance's last message regardless of target file. The
                    // lock keeps check, write and update together, so two threads cannot both see
                    // the old value.
                    if (string.Equals(lastLogData, log))
                        File.AppendAllText(logFileNameFinal, $"{(WithDateTime ? DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") : "")}{logLevel} =\r\n");
                    else
                        File.AppendAllText(logFileNameFinal, $"{(WithDateTime ? DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") : "")}{logLevel} {log}\r\n");

                    lastLogData = log;
                }

            }
            catch
            {
            }
        }
    }
}
