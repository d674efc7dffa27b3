/*
 * Keeps the full list of credential entities loaded from the database in one process-wide
 * MemoryCache entry, which expires after the configured refresh interval. GetAllCredentials loads
 * the list on first use or after expiry. ClearCache drops the entry so the next read reloads it,
 * but only when caching is enabled in the settings.
 */
using System;
using System.Linq;
using System.Runtime.Caching;

using ValteMex.Orion.Core.SharedCredentials.Linq;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    public static class CredentialCache
	{
		private static readonly string AllCredentialsCacheKey = "AllCredentials";
		private static readonly MemoryCache Cache = new MemoryCache("CredentialCache");

		/// <summary>
		/// Created on the first load and reused by later reloads.
		/// </summary>
		private static IDatabaseProxy _databaseProxy;

		private static T AddOrGetExisting<T>(string key, Func<T> newValueFactory)
		{
			// The Lazy wrapper makes concurrent callers share whichever entry was stored first. A
			// failed load is removed, so the next call tries the load again.
			var lazyValue = new Lazy<T>(newValueFactory);
			// AddOrGetExisting returns null when the key was absent, so the new Lazy is used in
			// that case. The expiry time is fixed when the entry is stored, not when it is read.
			var result = Cache.AddOrGetExisting(key, lazyValue, new CacheItemPolicy
			    {
			        AbsoluteExpiration = 
			               new DateTimeOffset(DateTime.Now + SharedCredentialsSettings.Instance.SharedCredentialCacheRefreshInterval)
			    }) as Lazy<T> ?? lazyValue;
			try
			{
				return result.Value;
			}
			catch
			{
				Cache.Remove(key);
				throw;
			}
		}

	    internal static CredentialEntity[] GetAllCredentials()
	    {
	        return AddOrGetExisting<CredentialEntity[]>(AllCredentialsCacheKey, InitCache);
	    }

		private static CredentialEntity[] InitCache()
	    {
            if (_databaseProxy == null)
            {
                _databaseProxy = new DatabaseProxy();
            }

	        return _databaseProxy.GetAllCredentials().ToArray();
	    }

		public static void ClearCache()
		{
			// When the setting is off, the entry is left in place and simply expires on its own
			// schedule.
			if (SharedCredentialsSettings.Instance.SharedCredentialCacheEnabled)
			{
                Cache.Remove(AllCredentialsCacheKey);
			}
		}
	}
}
