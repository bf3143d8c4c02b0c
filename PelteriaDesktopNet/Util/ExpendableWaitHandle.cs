/*
 * Wraps an EventWaitHandle so it can be disposed while another thread is waiting on it. While a
 * wait is in progress, Dispose only marks the handle, and the waiter disposes it in its finally
 * block once the wait ends. After disposal, waits return false and Set does nothing. The factories
 * choose manual reset, where one Set leaves the handle signaled for every current and later
 * waiter, or auto reset, where each Set releases a single waiter.
 */
#nullable disable

namespace Pelteria.Util
{
    public class ExpendableWaitHandle : IDisposable
    {
        private readonly EventWaitHandle eventWaitHandle;
        private bool disposedValue;
        private bool disposing;
        private bool waiting;

        private ExpendableWaitHandle(bool initialState, EventResetMode mode)
        {
            eventWaitHandle = new EventWaitHandle(initialState, mode);
        }


        public static ExpendableWaitHandle OfManual()
        {
            return new ExpendableWaitHandle(false, EventResetMode.ManualReset);
        }

        public static ExpendableWaitHandle OfAuto()
        {
            return new ExpendableWaitHandle(false, EventResetMode.AutoReset);
        }

        public static ExpendableWaitHandle OfAuto(bool initialState)
        {
            return new ExpendableWaitHandle(initialState, EventResetMode.AutoReset);
        }

        /// <summary>
        /// Returns true only when signaled within the timeout. A timeout, or an exception from a
        /// disposed handle, gives false.
        /// </summary>
        public bool WaitOne(int millisecondsTimeout = Timeout.Infinite)
        {
            if (!disposedValue)
            {
                try
                {
                    waiting = true;
                    return eventWaitHandle.WaitOne(millisecondsTimeout);
                }
                catch (Exception)
                {//disposed
                }
                finally
                {
                    waiting = false;
                    if (disposing)
                        DisposeNow();
                }
            }
            return false;
        }

        private void DisposeNow()
        {
            if (!disposedValue)
            {
                eventWaitHandle.Dispose();
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            disposing = true;
            if (!waiting)
                DisposeNow();
        }

        internal void Set()
        {
            if (!disposedValue)
            {
                try
                {
                    eventWaitHandle.Set();
                }
                catch (Exception)
                {//disposed
                }
            }
        }

        /// <summary>
        /// Waits in 133 ms slices so abort.IsAborting and disposal are checked between slices. An
        /// abort is therefore noticed within about 133 ms and returns false.
        /// </summary>
        internal bool WaitOne(AbortHandler abort)
        {
            if (!disposedValue)
            {
                try
                {
                    waiting = true;
                    while (!disposedValue && !abort.IsAborting)
                    {
                        if(eventWaitHandle.WaitOne(133))
                            return true;
                    }
                }
                catch (Exception)
                {//disposed
                }
                finally
                {
                    waiting = false;
                    if (disposing)
                        DisposeNow();
                }
            }
            return false;
        }
    }
}
