using System;
using System.Collections.Concurrent;

namespace TellaRix
{
    /// <summary>Hands out one shared instance of each service, created on first use.</summary>
    public class ServiceLocator
    {
        public static ServiceLocator Default { get; } = new ServiceLocator();

        private readonly ConcurrentDictionary<Type, Lazy<object>> services = new ConcurrentDictionary<Type, Lazy<object>>();

        public T Get<T>() where T : new()
        {
            // Lazy runs each constructor once per type; if GetOrAdd races, only the stored
            // wrapper's Value is ever read.
            return (T)services.GetOrAdd(typeof(T), _ => new Lazy<object>(() => new T())).Value;
        }
    }
}
