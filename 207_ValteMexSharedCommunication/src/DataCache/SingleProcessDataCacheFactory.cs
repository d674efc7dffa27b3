using System;
using System.Collections.Concurrent;
using ValteMex.SharedCommunication.Contracts.DataCache;
using ValteMex.SharedCommunication.Contracts.Utils;

namespace ValteMex.SharedCommunication.DataCache
{
    /// <summary>
    /// Values live in this process only, shared by every cache of the same name and type in it.
    /// </summary>
    public class SingleProcessDataCacheFactory : IDataCacheFactory
    {
        private static readonly ConcurrentDictionary<Tuple<string, Type>, object> Entries = new ConcurrentDictionary<Tuple<string, Type>, object>();

        private readonly IDateTime dateTime;

        public SingleProcessDataCacheFactory(IDateTime dateTime)
        {
            this.dateTime = dateTime ?? throw new ArgumentNullException(nameof(dateTime));
        }

        public IDataCache<T> CreateCache<T>(string name, TimeSpan timeToLive)
        {
            var entry = (SingleProcessDataCache<T>.Entry)Entries.GetOrAdd(Tuple.Create(name, typeof(T)), _ => new SingleProcessDataCache<T>.Entry());
            return new SingleProcessDataCache<T>(entry, timeToLive, dateTime);
        }
    }
}
