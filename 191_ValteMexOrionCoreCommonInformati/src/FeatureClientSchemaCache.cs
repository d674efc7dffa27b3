/*
 * Caches a SwisSchema per key in a feature-client cache and builds it from the caller's factory
 * when the cache misses. GetOrAdd adds a fixed prefix to the key from cacheKeyFunc, returns a
 * cached SwisSchema if one is found, and otherwise calls source and stores the result with the
 * configured absolute expiration.
 */
using System;
using System.Globalization;
using Microsoft.Extensions.Caching.Memory;
using ValteMex.Orion.Feature.Client.Caching;
using ValteMex.Orion.Feature.Client.Context;
using ValteMex.Orion.Feature.Client.IoC;

namespace ValteMex.Orion.Core.Common.InformationService
{
	public class FeatureClientSchemaCache : ISingleValueCache<SwisSchema>
	{
		private static readonly string DefaultFeatureClientCacheKey = "Swis.FeatureClientSchemaCache";
		private readonly ValteMex.Orion.Feature.Client.Caching.ICacheProvider featureClientCacheProvider;
		private readonly Func<string> cacheKeyFunc;
		private readonly TimeSpan absoluteExpirationRelativeToNow;

		public FeatureClientSchemaCache(IFeatureContextProvider contextProvider, Func<string> cacheKeyFunc, TimeSpan absoluteExpirationRelativeToNow)
		{
			this.featureClientCacheProvider = new FeatureClientBuilder()
				.With(contextProvider)
				.BuildCacheProvider();

			this.cacheKeyFunc = cacheKeyFunc;
			this.absoluteExpirationRelativeToNow = absoluteExpirationRelativeToNow;
		}

		public static FeatureClientSchemaCache CreateWebFeatureClientSchemaCache()
		{
			// The web variant keys entries by the current culture name and keeps each entry for 30
			// seconds.
			return new FeatureClientSchemaCache(new FeatureContextProviderBuilder().BuildWebFeatureContextProvider(), () =>
			{
				return CultureInfo.CurrentCulture.Name;
			}, TimeSpan.FromSeconds(30));
		}

		public SwisSchema GetOrAdd(Func<SwisSchema> source)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}

			// For culture "en-US" the key is "Swis.FeatureClientSchemaCache.en-US", and
			// cacheKeyFunc runs on every call.
			string key = $"{FeatureClientSchemaCache.DefaultFeatureClientCacheKey}.{cacheKeyFunc()}";

			// A missing entry, or an entry of another type, counts as a miss.
			if (this.featureClientCacheProvider.GetCache().Get(key) is SwisSchema schema)
			{
				return schema;
			}

			SwisSchema value = source();

			return this.featureClientCacheProvider.GetCache().Set(key, value, this.absoluteExpirationRelativeToNow);
		}
	}
}
