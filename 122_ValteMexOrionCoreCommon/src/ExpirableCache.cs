/*
 * Keeps per-key values stamped with the UTC time they were last set or renewed, and treats an
 * entry as expired once the fixed lifetime has passed. Expired entries are never removed; the
 * indexer getter replaces a missing or expired entry only when a creator function was supplied,
 * and otherwise returns what is stored.
 */
using System;
using System.Collections.Concurrent;

namespace ValteMex.Orion.Core.Common
{
    public class ExpirableCache<K, V>
    {
        private readonly ConcurrentDictionary<K, ExpirableCacheItem<V>> _cache;
        private readonly TimeSpan _lifetime;
        private readonly Func<K, V> _valuesCreator;

        private class ExpirableCacheItem<T>
        {
            private DateTime _creationTime;
            public T Value;

            public ExpirableCacheItem(T value)
            {
                UpdateValue(value);
            }

            public bool IsExpired(TimeSpan lifetime)
            {
                // The check uses >=, so a zero lifetime makes every entry expired at once.
                return DateTime.UtcNow - _creationTime >= lifetime;
            }

            public void Renew()
            {
                _creationTime = DateTime.UtcNow;
            }

            public void UpdateValue(T value)
            {
                Value = value;
                Renew();
            }
        }

        public ExpirableCache(TimeSpan lifetime) : this(lifetime, null)
        {
        }

        public ExpirableCache(TimeSpan lifetime, Func<K, V> valuesCreator)
        {
            _lifetime = lifetime;
            _cache = new ConcurrentDictionary<K, ExpirableCacheItem<V>>();
            _valuesCreator = valuesCreator;
        }

        public bool ContainsKey(K key)
        {
            return _cache.ContainsKey(key);
        }

        public bool IsExpired(K key)
        {
            // Throws KeyNotFoundException for an absent key, so callers check ContainsKey first,
            // as ContainsKeyAndNotExpired does.
            return _cache[key].IsExpired(_lifetime);
        }

        public bool ContainsKeyAndNotExpired(K key)
        {
            return ContainsKey(key) && !IsExpired(key);
        }

        public bool Add(K key, V value)
        {
            // Returns false for any present key, even an expired one, and leaves that entry
            // untouched.
            if (ContainsKey(key)) return false;

            _cache[key] = new ExpirableCacheItem<V>(value);

            return true;
        }

        public bool Renew(K key)
        {
            if (!ContainsKey(key)) return false;

            // Resets the timestamp but keeps the stored value.
            _cache[key].Renew();

            return true;
        }

        public V this[K key]
        {
            get
            {
                // Without a creator, an expired value is returned as is and an absent key throws
                // at the return below.
                if (!ContainsKeyAndNotExpired(key) && _valuesCreator != null)
                {
                    _cache[key] = new ExpirableCacheItem<V>(_valuesCreator(key));
                }

                return _cache[key].Value;
            }

            set
            {
                if (_cache.ContainsKey(key))
                {
                    _cache[key].UpdateValue(value);
                }
                else
                {
                    _cache[key] = new ExpirableCacheItem<V>(value);
                }
            }
        }
    }
}
