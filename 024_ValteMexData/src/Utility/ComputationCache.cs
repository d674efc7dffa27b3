/*
 * Memoizes results per key: Lookup returns a stored value, or computes it with the supplied
 * function, stores it and returns it, all under a lock on the dictionary.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Data.Utility
{
    class ComputationCache<K, V>
    {
        private Dictionary<K, V> innerCache = new Dictionary<K,V>();

        public V Lookup (K key, Func<K,V> func)
        {
            lock (innerCache)
            {
                V value;
                if (innerCache.TryGetValue (key, out value))
                {
                    return value;
                }

                // The value is computed while the lock is held, so concurrent callers never
                // compute the same key twice; if func throws, nothing is stored and the next
                // lookup retries.
                value = func.Invoke (key);
                innerCache.Add (key, value);
                return value;
            }
        }
    }
}
