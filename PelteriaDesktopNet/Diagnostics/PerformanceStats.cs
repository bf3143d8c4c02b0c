/*
 * Collects debug-only performance counters and samples them once per second into a timeline that
 * can be exported as CSV. Every method marked Conditional("DEBUG") vanishes from call sites built
 * without DEBUG. In such builds the counters stay 0, TimeLine stays null and Get returns 0.
 * BeginTimer must run before ExportToCsv for the export to contain data.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using static Pelteria.Paths;

#nullable disable


namespace Pelteria.Diagnostics
{

    class PerformanceStats
    {
        public enum PerfCounterType
        {
            CefSharpLocks,
            CefSharpRunning,
            NoSEAvaliableWaiting,
            WaitingSE,
            GetAvailableProccessLocks
        }

        public static MultipleCounter<PerfCounterType> Counters = new MultipleCounter<PerfCounterType>();
        public static ConcurrentDictionary<PerfCounterType, ConcurrentDictionary<int, int>> TimeLine = null;
        /// <summary>
        /// Held in a static field so the timer stays referenced and keeps firing.
        /// </summary>
        static System.Threading.Timer timer = null;
        static int CurrentSecond = 0;


        [Conditional("DEBUG")]
        public static void BeginTimer()
        {
            TimeLine = new ConcurrentDictionary<PerfCounterType, ConcurrentDictionary<int, int>>();
            // First tick after 1000 ms, then every 1000 ms. Each tick stores every counter's value
            // under the current second index, then advances it, so after three ticks each type has
            // keys 0, 1 and 2.
            timer = new System.Threading.Timer((state) =>
            {
                foreach (PerfCounterType t in Enum.GetValues(typeof(PerfCounterType)))
                {
                    TimeLine.AddOrUpdate(t, (PerfCounterType key) =>
                    {
                        var result = new ConcurrentDictionary<int, int>();
                        result.TryAdd(CurrentSecond, Get(key));
                        return result;

                    }, (PerfCounterType key, ConcurrentDictionary<int, int> dict) =>
                    {
                        dict.TryAdd(CurrentSecond, Get(key));
                        return dict;
                    });
                }
                CurrentSecond++;
            }, null, 1000, 1000);
        }

        [Conditional("DEBUG")]
        internal static void ExportToCsv()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (PerfCounterType t in Enum.GetValues(typeof(PerfCounterType)))
                {
                    sb.Append(t.ToString());
                    sb.Append(';');
                    // Each row is the type name followed by its samples in second order, e.g.
                    // "WaitingSE;0;2;1". If BeginTimer never ran, TimeLine is null, the exception
                    // is swallowed and no file is written.
                    sb.Append(string.Join(";", TimeLine[t].OrderBy((o) => o.Key).Select((s) => s.Value.ToString()).ToArray()));
                    sb.Append("\r\n");
                }
                File.WriteAllText(Path.Combine(Def.PelteriaDataFolderUser, "performance.csv"), sb.ToString());
            }
            catch (Exception)
            {
            }
        }

        [Conditional("DEBUG")]
        public static void AddCounter(PerfCounterType ct, int value = 1)
        {
            Counters.IncCounter(ct, value);
        }

        [Conditional("DEBUG")]
        public static void DecCounter(PerfCounterType ct, int value = 1)
        {
            Counters.DecCounter(ct, value);
        }

        [Conditional("DEBUG")]
        internal static void SetCounter(PerformanceStats.PerfCounterType ct, int value)
        {
            Counters.SetCounter(ct, value);
        }


        internal static int Get(PerformanceStats.PerfCounterType counterType)
        {
            return Counters.Get(counterType);
        }
    }
}
