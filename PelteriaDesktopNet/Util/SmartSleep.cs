/*
 * Adapts a sleep time between a minimum and a maximum to how productive a loop's iterations were:
 * the larger the useful share, the shorter the sleep. A caller counts every pass with
 * ComputeIteration and marks passes as either useful or wasted. Mixing both kinds on one instance
 * throws. Static helpers give plain timed waits that log failures instead of throwing.
 */
using Pelteria.Diagnostics;
#nullable disable


namespace Pelteria.Util
{
    public class SmartSleep : IDisposable
    {
        long _usefulIterations = 0;
        long _wastedIterations = 0;
        long _totalIterations = 0;

        readonly int _minSleep;
        readonly int _maxSleep;
        readonly ExpendableWaitHandle waitHandle = ExpendableWaitHandle.OfManual();

        public SmartSleep(int minSleep, int maxSleep)
        {
            _minSleep = minSleep;
            _maxSleep = maxSleep;
        }

        public void UsefulIteration()
        {
            if (_wastedIterations > 0)
                throw new Exception("You must choose between Wasted or Useful, you can't use both");

            Interlocked.Increment(ref _usefulIterations);
        }

        public void WastedIteration()
        {
            if (_usefulIterations > 0)
                throw new Exception("You must choose between Wasted or Useful, you can't use both");

            Interlocked.Increment(ref _wastedIterations);
        }

        public long WastedIterations { get { return _wastedIterations; } }

        public void ComputeIteration()
        {
            Interlocked.Increment(ref _totalIterations);
        }

        /// <summary>
        /// The useful share comes from the useful count, or from total minus wasted when only
        /// wasted passes were marked. Example: min 100, max 1100, 10 total and 4 wasted give 6
        /// useful, rate 0.4, and 1000 × 0.4 = 400, so the result is 500 ms. With no total counted
        /// yet it returns min. Convert.ToInt32 rounds halves to even.
        /// </summary>
        public int CurrentSleepTime()
        {
            var sleepAmplitude = _maxSleep - _minSleep;
            int usefulBasedSleep = 0;

            long _usefulIterationsCopy = _usefulIterations;
            if (_usefulIterationsCopy == 0 && _wastedIterations > 0)
                _usefulIterationsCopy = _totalIterations - _wastedIterations;


            if (_totalIterations > 0)
            {
                var rateSleep = 1 - ((double)_usefulIterationsCopy / _totalIterations);
                usefulBasedSleep = Convert.ToInt32(sleepAmplitude * rateSleep);
            }

            return _minSleep + usefulBasedSleep;
        }

        public void Sleep(int? ms = null)
        {
            // This class never calls Set on the handle, so each wait runs its full time. After
            // Dispose the wait returns at once.
            waitHandle.WaitOne(ms ?? CurrentSleepTime());
        }

        public void Dispose()
        {
            waitHandle.Dispose();
        }

        public static void SleepSlim(int waitMs, CancellationToken? ct = null)
        {
            try
            {
                using (var wp = new ManualResetEventSlim(false))
                {
                    // The event is never set, so this waits waitMs or until the token is
                    // cancelled. Cancellation throws OperationCanceledException, which is caught
                    // and written to the common log.
                    wp.Wait(waitMs, ct ?? CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "SleepSlim");
            }
        }

        public static void SleepEx(int waitMs)
        {
            try
            {
                using (var wp = new ManualResetEvent(false))
                {
                    // Same timed wait using a kernel event, with no cancellation.
                    wp.WaitOne(waitMs);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(ex, "SleepEx");
            }
        }

    }
}
