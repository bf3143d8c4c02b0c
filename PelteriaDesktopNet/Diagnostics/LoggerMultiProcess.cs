/*
 * Appends lines to a file shared by several processes, serialised by a machine-wide named mutex
 * with a one-second wait. Each line carries timestamp, level tag and process id, so interleaved
 * writers can be told apart. A null or empty fileName uses the logger's own file, and every
 * failure is swallowed.
 */
using static Pelteria.Paths;
using static Pelteria.Diagnostics.Logger;

namespace Pelteria.Diagnostics
{
    internal class LoggerMultiProcess : Logger
    {
        private static readonly Mutex logFileMutex = new Mutex(false, "PelteriaPlagiarismDetectorLogFile");

        public LoggerMultiProcess(string logFileName, LogLevel minLogLevel = LogLevel.Info) : base(logFileName, minLogLevel) { }

        public override void Log(string log, char level, string? fileName = "")
        {
            try
            {
                logFileMutex.WaitOne(1000);
                File.AppendAllText(string.IsNullOrEmpty(fileName) ? _LogFileName : Path.Combine(Def.PelteriaDataFolderUser, fileName), $"{DateTime.Now:dd/MM/yyyy HH:mm:ss} [{level.ToString()}][{System.Diagnostics.Process.GetCurrentProcess().Id}] {log}\r\n");
            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    logFileMutex.ReleaseMutex();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
