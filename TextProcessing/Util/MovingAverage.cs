/*
 * Keeps a running average capped at Limit samples plus the extremes seen, with every access
 * serialized on one lock.
 */
namespace TellaRix.Util
{
    internal class MovingAverage
    {
        double Total;
        int Count;
        readonly int Limit;
        public double MaxFound;
        public double MinFound;
        readonly object Sync = new object();
        public MovingAverage(int limit = int.MaxValue) => this.Limit = limit;

        public void Add(double value)
        {
            lock (Sync)
            {
                // At the cap the current average, not the oldest sample, is removed. With Limit 2,
                // adding 10, 20 and 40 gives a total of 15 + 40 = 55 over 2 samples, an average of
                // 27.5. The default limit makes it a plain cumulative average.
                if (Count >= Limit)
                {
                    Total -= GetAverage();
                    Count--;
                }
                Count++;
                Total += value;

                if (Count == 1 || value > MaxFound) MaxFound = value;
                if (Count == 1 || value < MinFound) MinFound = value;
            }
        }

        public int GetIntAverage()
        {
            lock (Sync)
            {
                if (Count == 0) return 0;
                return (int)(Total / Count);
            }
        }

        public double GetAverage()
        {
            lock (Sync)
            {
                if (Count == 0) return 0;
                return Total / Count;
            }
        }

        public override string ToString()
        {
            return GetIntAverage().ToString();
        }
    }
}
