using System;
using System.Collections.Concurrent;
using System.Threading;

namespace TorteZo.Infrastructure
{

    /// <summary>
    /// Named lock - a thread safety per resource for updating dictionaries with locks.
    ///              Even though this lock is O(1) you may lose time waiting lock access, even if you access only few unique resources.
    /// </summary>
    public class NamedTimeLock : IDisposable
    {
        private static readonly ConcurrentDictionary<string, LockItem> _dictionary = new ConcurrentDictionary<string, LockItem>();
        private static readonly object addRemoveSync = new object();
        static volatile int currentLocks = 0;
        private readonly string resNameLocked;
        private readonly object objectLocked;

        public NamedTimeLock(string resName)
        {
            // A null name shares its lock with the name "null".
            resNameLocked = resName ?? "null";
            Interlocked.Increment(ref currentLocks);
            lock (addRemoveSync)
            {
                // The count is raised under addRemoveSync so Dispose cannot remove the entry
                // between lookup and use, which would hand two holders different Sync objects.
                LockItem res = _dictionary.AddOrUpdate(resNameLocked, (_) => new LockItem(),
                                (_, item) => { item.Locks++; return item; });
                objectLocked = res.Sync;
            }
            // Entered outside addRemoveSync so a thread waiting on one name does not stop others
            // from taking or releasing different names.
            Monitor.Enter(objectLocked);
        }

        public void Dispose()
        {
            Interlocked.Decrement(ref currentLocks);
            lock (addRemoveSync)
            {
                if (_dictionary.TryGetValue(resNameLocked, out LockItem? item))
                {
                    item.Locks--;
                    if (item.Locks <= 0)
                    {
                        _dictionary.TryRemove(resNameLocked, out _);
                    }
                }
            }
            // Dispose must run on the constructing thread, as Monitor.Exit requires the owner.
            Monitor.Exit(objectLocked);
        }

        public static int CountLocks => currentLocks;
        public static int CountDict => _dictionary.Count;            // For unit testing
    }

    class LockItem
    {
        public object Sync = new object();
        public int Locks = 1;
    }
}
