using System;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.SharedCommunication.Contracts.DataCache;
using ValteMex.SharedCommunication.Contracts.Utils;

namespace ValteMex.SharedCommunication.DataCache
{
    /// <summary>
    /// A value counts as kept until this cache's time to live from when it was stored has passed, so
    /// each reader of a shared entry gets data as fresh as it asks. One getter runs at a time per
    /// entry, so callers waiting meanwhile take the value it got.
    /// </summary>
    internal class SingleProcessDataCache<T> : IDataCache<T>
    {
        internal class Entry
        {
            public readonly SemaphoreSlim Lock = new SemaphoreSlim(1, 1);
            public bool HasData;
            public T Data;
            public DateTime StoredAt;
        }

        private readonly Entry entry;
        private readonly TimeSpan timeToLive;
        private readonly IDateTime dateTime;

        public SingleProcessDataCache(Entry entry, TimeSpan timeToLive, IDateTime dateTime)
        {
            this.entry = entry;
            this.timeToLive = timeToLive;
            this.dateTime = dateTime;
        }

        public async Task<T> GetDataAsync(Func<Task<T>> getData, CancellationToken cancellationToken = default(CancellationToken))
        {
            await entry.Lock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                if (entry.HasData && dateTime.UtcNow < entry.StoredAt + timeToLive)
                {
                    return entry.Data;
                }

                // A getter that throws leaves nothing stored.
                var data = await getData().ConfigureAwait(false);
                Store(data);
                return data;
            }
            finally
            {
                entry.Lock.Release();
            }
        }

        public async Task SetDataAsync(T data)
        {
            await entry.Lock.WaitAsync().ConfigureAwait(false);
            try
            {
                Store(data);
            }
            finally
            {
                entry.Lock.Release();
            }
        }

        private void Store(T data)
        {
            entry.Data = data;
            entry.StoredAt = dateTime.UtcNow;
            entry.HasData = true;
        }
    }
}
