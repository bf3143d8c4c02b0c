/*
 * Keeps thread-safe integer counters per key and raises OnChange after each update, on the thread
 * that made it. Keys never seen read as 0.
 */
using System;
using System.Collections.Concurrent;

namespace Pelteria.Diagnostics
{
    public class MultipleCounter<TKey>
    {
        public event Action OnChange;
        readonly ConcurrentDictionary<TKey, int> Counters = new ConcurrentDictionary<TKey, int>();

        public string BuildSummary()
        {
            var result = new System.Text.StringBuilder();
            // Enumeration takes no lock and key order is not defined, so lines may come in any
            // order and may reflect updates made meanwhile.
            foreach (var item in Counters)
            {
                result.Append(item.Key.ToString());
                result.Append(" - ");
                result.AppendLine(item.Value.ToString());
            }
            return result.ToString();
        }

        /// <summary>
        /// A missing key starts at value, e.g. two calls with 3 give 6.
        /// </summary>
        public void IncCounter(TKey ct, int value = 1)
        {
            Counters.AddOrUpdate(ct, value, (key, oldValue) => { return oldValue + value; });
            OnChange?.Invoke();
        }

        public void DecCounter(TKey ct, int value = 1)
        {
            // A missing key starts at -value, so decrementing first yields a negative count.
            Counters.AddOrUpdate(ct, -value, (key, oldValue) => { return oldValue - value; });
            OnChange?.Invoke();
        }

        public void SetCounter(TKey ct, int value)
        {
            Counters.AddOrUpdate(ct, value, (key, oldValue) => { return value; });
            OnChange?.Invoke();
        }

        public void SetMaxCounter(TKey ct, int value)
        {
            // Keeps the larger of the stored and new values, e.g. stored 5 with value 3 stays 5.
            Counters.AddOrUpdate(ct, value, (key, oldValue) => { return Math.Max(oldValue, value); });
            OnChange?.Invoke();
        }

        public int Get(TKey counterType)
        {
            int c;
            if (Counters.TryGetValue(counterType, out c))
            {
                return c;
            }

            return 0;
        }

    }
}
