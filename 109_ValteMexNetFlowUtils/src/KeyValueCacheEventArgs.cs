using System;

namespace ValteMex.Netflow.Utils
{
    /// <summary>
    /// The key and value of the cache entry an event is about.
    /// </summary>
    public class KeyValueCacheEventArgs<TKey, TValue> : EventArgs
    {
        public KeyValueCacheEventArgs(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; }

        public TValue Value { get; }
    }
}
