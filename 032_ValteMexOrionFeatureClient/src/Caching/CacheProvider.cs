using Microsoft.Extensions.Caching.Memory;
using ValteMex.Orion.Feature.Client.Context;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Caching
{
    /// <summary>
    /// Hands out context-aware views over one shared memory cache; entries from every view share a
    /// single expiration token source, so one expiry clears them all.
    /// </summary>
    internal class CacheProvider : ICacheProvider
    {
        /// <summary>
        /// Null means no cache was injected, and the process-wide default below is used instead.
        /// </summary>
        private readonly IMemoryCache? _memoryCache;
        private readonly IFeatureContextProvider _contextProvider;
        private readonly IExpirationTokenProvider _expirationTokenProvider;
        private readonly IFeatureClientSettings _settings;

        [SuppressMessage(
            "Reliability",
            "CA2000:Dispose objects before losing scope",
            Justification = nameof(IMemoryCache) + " can be disposed in case of custom cache provided, but never provided global one. Additionally, if the memory cache would be disposed, the lazy itself will be disposed as well, therefore, recreation will not be possible anyway.")]
        private static IMemoryCache CreateDefaultMemoryCache()
            => new MemoryCache(new MemoryCacheOptions());

        // Important! DO NOT DISPOSE!
        // We don't want to dispose of the default memory cache. If dispose was to be called (intentionally or unintentionally),
        // then the user would not be able to create a new instance of either the cache provider nor memory cache (since the singleton
        // is already disposed and the lazy can't be reset).
        private static readonly Lazy<IMemoryCache> DefaultMemoryCache
            = new Lazy<IMemoryCache>(CreateDefaultMemoryCache, LazyThreadSafetyMode.PublicationOnly);
        /// <summary>
        /// Every provider built without its own cache resolves to the same default instance, so
        /// their entries share one store and are kept apart only by context in the key.
        /// </summary>
        private IMemoryCache MemoryCache => _memoryCache ?? DefaultMemoryCache.Value;

        /// <summary>
        /// Only the memory cache may be null; missing settings fall back to a fresh
        /// FeatureClientSettings rather than throwing.
        /// </summary>
        public CacheProvider(
            IFeatureContextProvider contextProvider,
            IExpirationTokenProvider expirationTokenProvider,
            IMemoryCache? memoryCache,
            IFeatureClientSettings settings)
            => (
                    _memoryCache,
                    _contextProvider,
                    _expirationTokenProvider,
                    _settings
                ) = (
                    memoryCache,
                    contextProvider ?? throw new ArgumentNullException(nameof(contextProvider)),
                    expirationTokenProvider ?? throw new ArgumentNullException(nameof(expirationTokenProvider)),
                    settings ?? new FeatureClientSettings()
                    );

        /// <summary>
        /// Each call builds a new lightweight wrapper; the context is resolved per key access from
        /// the provider, not fixed here.
        /// </summary>
        public IMemoryCache GetCache()
            => new ContextAwareMemoryCache(
                MemoryCache,
                _expirationTokenProvider,
                _settings,
                _contextProvider);

        /// <summary>
        /// The context is fixed for the wrapper's lifetime, regardless of what the context provider
        /// returns later.
        /// </summary>
        public IMemoryCache GetCache(FeatureContext context)
            => new ContextAwareMemoryCache(
                MemoryCache,
                _expirationTokenProvider,
                _settings,
                context);
    }
}
