/*
 * Keeps one in-memory array of every credential entity from the database under a single key,
 * expiring a fixed refresh interval after it was added. GetAllCredentials loads it on first use or
 * after expiry; ClearCache removes it so the next read reloads.
 */
using System;
using System.Linq;
using System.Runtime.Caching;
using ValteMex.Orion.Core.SharedCredentials.Linq;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    /// <summary>
    /// Cache for SharedCredentials
    /// </summary>
    public static class CredentialCache
    {
        private static IDatabaseProxy _databaseProxy;
        private static readonly String AllCredentialsCacheKey = "AllCredentials";
        private static readonly MemoryCache Cache = new MemoryCache("CredentialCache");
        
        private static T AddOrGetExisting<T>(string key, Func<T> newValueFactory)
        {
            // The Lazy, not the array, is stored, so callers racing on an empty cache share one
            // Lazy and the database load runs once.
            var newValue = new Lazy<T>(newValueFactory);
            var value = Cache.AddOrGetExisting(key, newValue, new CacheItemPolicy { AbsoluteExpiration = new DateTimeOffset(DateTime.Now.AddTicks(SharedCredentialsSettings.Instance.SharedCredentialCacheRefreshInterval.Ticks)) });
            // AddOrGetExisting returns null when this call's Lazy was stored; otherwise the cached
            // Lazy wins and the new one is dropped without running.
            var lazy = value as Lazy<T> ?? newValue;
            try
            {
                return lazy.Value;
            }
            catch
            {
                // A failed load is not kept, so the next call tries the load again.
                Cache.Remove(key);
                throw;
            }
        }

        internal static CredentialEntity[] GetAllCredentials()
        {
            return AddOrGetExisting(AllCredentialsCacheKey, InitCache);
        }
        private static CredentialEntity[] InitCache()
        {
            if (_databaseProxy == null)
            {
                _databaseProxy = new DatabaseProxy();
            }
            return _databaseProxy.GetAllCredentials().ToArray();
        }

        /// <summary>
        /// Clears the current AllCredentials cache
        /// </summary>
        public static void ClearCache()
        {
            // When the cache setting is disabled the call does nothing.
            if (SharedCredentialsSettings.Instance.SharedCredentialCacheEnabled)
            {
                Cache.Remove(AllCredentialsCacheKey);
            }
        }
    }
}
