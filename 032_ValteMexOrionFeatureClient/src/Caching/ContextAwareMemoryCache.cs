/*
 * Presents a shared IMemoryCache split by feature context. Each caller key is wrapped in a
 * CacheKey together with either a context fixed at construction or the context the provider
 * reports at the moment of the call, so the same caller key under two contexts names two separate
 * entries. Entries created here carry the token provider's current token and a default absolute
 * lifetime from settings. Because Dispose does nothing, the wrapped cache outlives this wrapper.
 */
using Microsoft.Extensions.Caching.Memory;
using ValteMex.Orion.Feature.Client.Context;
using System;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Caching
{
    internal class ContextAwareMemoryCache : IMemoryCache
    {
        private readonly IMemoryCache _memoryCache;
        private readonly IFeatureContextProvider? _contextProvider;
        private readonly IExpirationTokenProvider _expirationTokenProvider;
        private readonly IFeatureClientSettings _settings;
        private readonly FeatureContext? _fixedContext;

        /// <summary>
        /// Pins every key to the given context, so it is not read again on each call.
        /// </summary>
        public ContextAwareMemoryCache(
            IMemoryCache memoryCache,
            IExpirationTokenProvider expirationTokenProvider,
            IFeatureClientSettings options,
            FeatureContext context)
            : this(memoryCache, expirationTokenProvider, options) => _fixedContext = context;

        /// <summary>
        /// The context is looked up on every call, so one wrapper follows whatever the provider
        /// reports at that moment.
        /// </summary>
        public ContextAwareMemoryCache(
            IMemoryCache memoryCache,
            IExpirationTokenProvider expirationTokenProvider,
            IFeatureClientSettings options,
            IFeatureContextProvider contextProvider)
            : this(memoryCache, expirationTokenProvider, options)
            => _contextProvider = contextProvider ?? throw new ArgumentNullException(nameof(contextProvider));

        /// <summary>
        /// Both public constructors run this first and then set exactly one of the fixed context or
        /// the provider.
        /// </summary>
        private ContextAwareMemoryCache(
            IMemoryCache memoryCache,
            IExpirationTokenProvider expirationTokenProvider,
            IFeatureClientSettings options)
            => (_memoryCache, _expirationTokenProvider, _settings)
                    = (
                    memoryCache ?? throw new ArgumentNullException(nameof(memoryCache)),
                    expirationTokenProvider ?? throw new ArgumentNullException(nameof(expirationTokenProvider)),
                    options ?? throw new ArgumentNullException(nameof(options))
                    );

        public bool TryGetValue(object key, out object value)
        {
            CacheKey k = GetInternalCacheKey(key);
            return _memoryCache.TryGetValue(k, out value);
        }

        /// <summary>
        /// The default lifetime and the token are set before the entry is returned. A caller can
        /// still change them before disposing it, as the setEntryOptions action in
        /// GetOrCreateWithoutOptionsOverriding does.
        /// </summary>
        public ICacheEntry CreateEntry(object key)
        {
            CacheKey k = GetInternalCacheKey(key);
            ContextAwareCacheEntry e = new ContextAwareCacheEntry(_memoryCache.CreateEntry(k));
            _ = e.AddExpirationToken(_expirationTokenProvider.GetToken());
            e.AbsoluteExpirationRelativeToNow = _settings.DefaultCacheExpiration;
            return e;
        }

        public void Remove(object key)
        {
            CacheKey k = GetInternalCacheKey(key);
            _memoryCache.Remove(k);
        }

        /// <summary>
        /// CacheProvider hands the same token provider to every wrapper it creates, so this expires
        /// entries made through any of them, whatever their context.
        /// </summary>
        internal void ExpireAll() => _expirationTokenProvider.Expire();

        public void Dispose() { }

        /// <summary>
        /// A key that is already a CacheKey passes through unchanged and is never wrapped twice.
        /// For example, Remove(new CacheKey(ctxA, "x")) on a wrapper pinned to ctxB still targets
        /// ctxA. A fixed context takes precedence over the provider.
        /// </summary>
        private CacheKey GetInternalCacheKey(object key) => key is CacheKey k
            ? k
            : new CacheKey(_fixedContext ?? _contextProvider!.GetCurrentContext(), key);
    }
}
