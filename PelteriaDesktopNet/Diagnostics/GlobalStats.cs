namespace Pelteria.Diagnostics
{
    /// <summary>
    /// Keys of GlobalStats.Counters; one shared instance holds all three.
    /// </summary>
    public enum StatsCounterType
    {
        PELTERIA_QUEUE_DEPTH,
        PELTERIA_QUEUE_DEPTH_MAX,
        PELTERIA_QUEUE_REJECTED
    }

    /// <summary>Counters of the whole program, kept while it runs.</summary>
    public static class GlobalStats
    {
        /// <summary>
        /// One process-wide instance; the three helpers below all write through it.
        /// </summary>
        public static MultipleCounter<StatsCounterType> Counters = new MultipleCounter<StatsCounterType>();

        public static void AddCounter(StatsCounterType ct, int value) => Counters.IncCounter(ct, value);

        public static void SetCounter(StatsCounterType ct, int value) => Counters.SetCounter(ct, value);

        public static void SetMaxCounter(StatsCounterType ct, int value) => Counters.SetMaxCounter(ct, value);
    }
}
