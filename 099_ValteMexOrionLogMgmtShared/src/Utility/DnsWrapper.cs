/*
 * Resolves host names to IP addresses through a per-instance MemoryCache with sliding expiry.
 * Every lookup first asks GetHostAddressesFromCache, which answers empty names, cached entries
 * when checkCache is true, and IP literals; only when it returns null does a DNS query run, and
 * its filtered result is cached. Synchronous failures are logged and cached as empty for a tenth
 * of the normal interval.
 */
using ValteMex.Logging;
using System;
using System.Linq;
using System.Net;
using System.Runtime.Caching;
using System.Threading.Tasks;

namespace ValteMex.Orion.LogMgmt.Shared.Utility
{
	public class DnsWrapper : IDnsWrapper, IDisposable
	{
		private static readonly Log Log = new Log();
		private MemoryCache memoryCache;
		private readonly ISharedSettings sharedSettings;
		private readonly string cacheName;
		/// <summary>
		/// A new instance on each access with both arrays empty; being non-null, it stops callers
		/// from querying DNS.
		/// </summary>
		private static IpAddressResults EmptyResults => new IpAddressResults(new IPAddress[0], new string[0]);

		public DnsWrapper(ISharedSettings sharedSettings)
		{
			this.sharedSettings = sharedSettings ?? throw new ArgumentNullException(nameof(sharedSettings));
			// The type's full name serves as the cache name and is reused when the cache is
			// rebuilt.
			cacheName = this.GetType().FullName ?? "";
			this.memoryCache = new MemoryCache(cacheName , null);
		}

		/// <summary>
		/// The async DNS call has no try, so a failed lookup throws to the caller and nothing is
		/// cached.
		/// </summary>
		public async Task<IPAddress[]> GetHostAddressesAsync(string hostNameOrAddress, bool checkCache)
		{
			var results = this.GetHostAddressesFromCache(hostNameOrAddress, checkCache);
			if (results != null)
				return results.IpAddresses;

			var ip = await Dns.GetHostAddressesAsync(hostNameOrAddress).ConfigureAwait(false);
			results = this.ToIpAddressResults(ip);
			this.CacheResult(hostNameOrAddress, results, this.sharedSettings.DnsPrelookupInterval);
			return results.IpAddresses;
		}

		public IPAddress[] GetHostAddresses(string hostNameOrAddress, bool checkCache) => this.GetHostAddressesInternal(hostNameOrAddress, checkCache).IpAddresses;

		public string[] GetHostAddressStrings(string hostNameOrAddress, bool checkCache) => this.GetHostAddressesInternal(hostNameOrAddress, checkCache).IpAddressStrings;

		private IpAddressResults GetHostAddressesInternal(string hostNameOrAddress, bool checkCache)
		{
			var results = this.GetHostAddressesFromCache(hostNameOrAddress, checkCache);
			if (results != null)
				return results;

			// Read up front because a failure swaps in the shorter interval: with 10 minutes, a
			// failed name stays cached as empty for 1 minute.
			var cacheInterval = this.sharedSettings.DnsPrelookupInterval;
			try
			{
				results = this.ToIpAddressResults(Dns.GetHostAddresses(hostNameOrAddress));
			}
			catch (Exception ex)
			{
				Log.Info($"Failed to resolve host '{hostNameOrAddress}'", ex);
				results = EmptyResults;
				cacheInterval = this.NegativeResultCacheInterval;
			}

			this.CacheResult(hostNameOrAddress, results, cacheInterval);

			return results;
		}

		private IpAddressResults ToIpAddressResults(IPAddress[] ips)
		{
			// With ExcludeNonroutableIps set, loopback, IPv6 link-local and IPv6 multicast
			// addresses are dropped; the strings are built from what remains.
			return new IpAddressResults(this.sharedSettings.ExcludeNonroutableIps
				? ips
					.Where(ip => !IPAddress.IsLoopback(ip) && !ip.IsIPv6LinkLocal && !ip.IsIPv6Multicast)
					.ToArray()
				: ips);
		}

		public IPAddress[] GetLocalAddresses(bool checkCache) => this.GetHostAddressesInternal(Dns.GetHostName(), checkCache).IpAddresses;

		public string[] GetLocalAddressStrings(bool checkCache) => this.GetHostAddressesInternal(Dns.GetHostName(), checkCache).IpAddressStrings;

		/// <summary>
		/// True for any key still held, including empty results from failures and parsed IP
		/// literals.
		/// </summary>
		public bool CacheContains(string hostNameOrAddress) => this.memoryCache.Contains(hostNameOrAddress);

		private IpAddressResults GetHostAddressesFromCache(string hostOrIp, bool checkCache)
		{
			if (string.IsNullOrEmpty(hostOrIp))
				return EmptyResults;

			IpAddressResults results;
			// With checkCache false the stored entry is ignored, but this call's result still
			// overwrites it.
			if (checkCache)
			{
				results = this.memoryCache[hostOrIp] as IpAddressResults;
				if (results != null)
					return results;
			}

			// IP literals skip DNS and the routability filter and are cached like a lookup result.
			if (IPAddress.TryParse(hostOrIp, out var ip))
			{
				results = new IpAddressResults(new[] { ip });
				this.CacheResult(hostOrIp, results, this.sharedSettings.DnsPrelookupInterval);
				return results;
			}

			// Turns a miss into empty results so no DNS query runs; the miss itself is not cached.
			if (this.CheckCacheOnly)
				return EmptyResults;

			return null;
		}

		/// <summary>
		/// Sliding expiration keeps an entry alive as long as it is read at least once per
		/// interval.
		/// </summary>
		private void CacheResult(string hostNameOrAddress, IpAddressResults ret, TimeSpan cacheInterval)
		{
			// MemoryCache.Set replaces any existing entry under the same key, so the latest
			// result is the one kept.
			this.memoryCache.Set(hostNameOrAddress, ret, new CacheItemPolicy() { SlidingExpiration = cacheInterval });
		}

	    private TimeSpan NegativeResultCacheInterval => TimeSpan.FromMilliseconds(this.sharedSettings.DnsPrelookupInterval.TotalMilliseconds / 10);

	    internal bool CheckCacheOnly { get; set; }


        /// <summary>
        /// Drops every entry, failed ones included, and starts an empty cache under the same name.
        /// </summary>
        internal void ResetCache()
        {
            this.memoryCache.Dispose();
            this.memoryCache = new MemoryCache(this.cacheName, null);
        }

        public void Dispose()
        {
            memoryCache?.Dispose();
        }

		private class IpAddressResults
		{
			internal IpAddressResults(IPAddress[] ipAddresses)
			{
				this.IpAddresses = ipAddresses;
				this.IpAddressStrings = ipAddresses != null
					? ipAddresses.Select(ip => ip.ToString()).ToArray()
					: null;
			}

			internal IpAddressResults(IPAddress[] ipAddresses, string[] ipAddressStrings)
			{
				this.IpAddresses = ipAddresses;
				this.IpAddressStrings = ipAddressStrings;
			}

			internal string[] IpAddressStrings { get; }

			internal IPAddress[] IpAddresses { get; }
		}
	}
}
