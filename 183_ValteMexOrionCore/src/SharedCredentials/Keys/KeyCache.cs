/*
 * Keeps key records in two thread-safe dictionaries, one keyed by key ID and one by purpose, so a
 * record loaded through either lookup can also be reached through the other. Each GetOrAdd runs
 * the caller's factory only on a miss. It then registers the result in the other index with
 * TryAdd, which leaves an entry already present there untouched.
 */
using System;
using System.Collections.Concurrent;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class KeyCache
    {
        private readonly ConcurrentDictionary<int, KeyRecord> _byKeyID = new ConcurrentDictionary<int, KeyRecord>();
        /// <summary>
        /// Purposes compare case-insensitively with the invariant culture, so "Backup" and "backup"
        /// share one entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, KeyRecord> _byPurpose = new ConcurrentDictionary<string, KeyRecord>(StringComparer.InvariantCultureIgnoreCase);

        public KeyRecord GetOrAddByKeyID(int keyId, Func<int, KeyRecord> factory)
        {
            return _byKeyID.GetOrAdd(keyId, id => AddByPurpose(factory(id)));
        }

        public KeyRecord GetOrAddByPurpose(string purpose, Func<string, KeyRecord> factory)
        {
            return _byPurpose.GetOrAdd(purpose, aPurpose => AddByKeyID(factory(aPurpose)));
        }

        public void Clear()
        {
            _byKeyID.Clear();
            _byPurpose.Clear();
        }

        private KeyRecord AddByPurpose(KeyRecord key)
        {
            _byPurpose.TryAdd(key.Purpose, key);
            return key;
        }

        private KeyRecord AddByKeyID(KeyRecord key)
        {
            _byKeyID.TryAdd(key.KeyID, key);
            return key;
        }
    }
}
