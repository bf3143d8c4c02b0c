/*
 * Tracks communication attempts by integer id in memory and writes one '§'-separated line per
 * attempt to log-com.txt when it ends. LogBegin opens an entry, LogAppend adds data to it, and
 * LogEnd stamps the end time and result. LogEnd then removes the entry and appends it to the file
 * under a named system mutex shared with other processes. WriteLogCurrentOpenLinkLogState dumps
 * entries still open into the common log.
 */
using System.Collections.Concurrent;
using System.Text;
using static Pelteria.Paths;

#nullable disable

namespace Pelteria.Diagnostics
{

    class LoggerCom
    {
        /// <summary>
        /// Each value is a seven-slot row laid out by the Idx constants. A repeated id merges into
        /// the existing open row rather than starting a new one.
        /// </summary>
        static private readonly ConcurrentDictionary<int, string[]> _dicLog = new ConcurrentDictionary<int, string[]>();
        static private readonly Mutex logFileMutex = new Mutex(false, "PelteriaPlagiarismDetectorLoggerComFile");
        static internal readonly string LogCommFileName = Path.Combine(Def.PelteriaDataFolderUser, "log-com.txt");

        //dt_begin; resultado; Fetch method; proxy; url; data

        //used by log file dt_begin; dt_end;
        private const int IdxDtBegin = 0;

        private const int IdxResult = 1;
        private const int IdxFetchMethod = 2;
        private const int IdxProxy = 3;
        private const int IdxUrl = 4;
        //used by log file dt_data
        private const int IdxData = 5;

        //used by log file dt_end
        private const int IdxDtEnd = 6;

        public static void LogBegin(int id, string url, string proxy, string fetchMethod)
        {
            Log(id, url, proxy, null, null, fetchMethod);
        }

        public static void LogAppend(int id, string data)
        {
            Log(id, null, null, data, null, null);
        }

        /// <summary>
        /// A null result becomes "ok" or "nok" depending on success. Log flushes whenever result is
        /// non-null, so this call always closes the entry.
        /// </summary>
        public static void LogEnd(int id, bool success,  string? result = null, string? data = null)
        {
            if (result == null) result = success ? "ok" : "nok";
            Log(id, null, null, data, result, null);
        }

        //dt_begin; resultado; Fetch method; proxy; url; data
        //0         1          2             3      4    5
        private static void Log(int id, string? url = null, string? proxy = null, string? data = null, string? result = null, string? fetchMethod = null)
        {
            // The first call for an id creates the row with the begin time and empty strings for
            // missing values. Later calls only append "|" plus data and ignore url, proxy and
            // fetch method. Trace: LogBegin(7,...) leaves data "", LogAppend(7,"a") makes it "|a",
            // and LogEnd(7,true) without data appends a bare "|", giving "|a|" before the flush.
            _dicLog.AddOrUpdate(id, (key) => { return new string[] { DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), null, fetchMethod ?? "", proxy ?? "", url ?? "", data ?? "", null };},
                 (key, old) => {
                     old[IdxData] += "|" + data;
                     return old;
                 });


            if (result != null)
                LinkedFlush(id, result);
        }

        public static void WriteLogCurrentOpenLinkLogState()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("WriteLogCurrentOpenLinkLogState-START");
                // Rows are joined with '§'. Null slots such as result and end time print as empty
                // text.
                foreach (var item in _dicLog.Values)
                {
                    sb.AppendLine(string.Join('§', item));
                }
                sb.AppendLine("WriteLogCurrentOpenLinkLogState-END");
                Logger.Log(sb.ToString());
            }
            catch
            {
            }
        }

        private static void LinkedFlush(int id, string result)
        {

            try
            {
                string[]? linha;
                // TryRemove lets only one caller take the row, so a row is written at most once
                // even if two threads end the same id.
                if (_dicLog.TryRemove(id, out linha))
                {
                    try
                    {
                        // The named mutex serialises appends across processes on the machine, with
                        // the wait bounded to 2000 ms.
                        logFileMutex.WaitOne(2000);

                        //DATA VALUES final, RESULTADO value
                        linha[IdxDtEnd] = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                        linha[IdxResult] = result;
                        File.AppendAllText(LogCommFileName, string.Join('§', linha) + "\r\n");
                    }
                    catch (AbandonedMutexException)
                    {
                        //DATA VALUES final, RESULTADO value
                        linha[IdxDtEnd] = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                        // An abandoned mutex is owned by this thread once the exception is raised,
                        // so the same write is repeated here.
                        linha[IdxResult] = result;
                        File.AppendAllText(LogCommFileName, string.Join('§', linha) + "\r\n");
                    }
                    catch (IOException) // impossivel escrever no network drive
                    {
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
            catch
            {

            }
        }
    }
}
