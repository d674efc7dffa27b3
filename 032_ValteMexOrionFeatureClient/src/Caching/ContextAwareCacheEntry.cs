/*
 * Wraps an entry created under a composite CacheKey so that callers of ContextAwareMemoryCache see
 * an entry keyed the way they asked for it. Every option property and both lists pass straight
 * through to the inner entry, so settings made on the wrapper take effect on the real entry.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Caching
{
    internal class ContextAwareCacheEntry : ICacheEntry
    {
        private readonly ICacheEntry _cacheEntry;

        public ContextAwareCacheEntry(ICacheEntry cacheEntry)
            => _cacheEntry = cacheEntry ?? throw new ArgumentNullException(nameof(cacheEntry));

        /// <summary>
        /// When the inner key is a CacheKey, this returns that CacheKey's Key member instead of the
        /// composite key, and any other inner key is returned unchanged.
        /// </summary>
        public object Key
            => _cacheEntry.Key is CacheKey context
                ? context.Key
                : _cacheEntry.Key;

        public object? Value
        {
            get => _cacheEntry.Value;
            set => _cacheEntry.Value = value;
        }

        public DateTimeOffset? AbsoluteExpiration
        {
            get => _cacheEntry.AbsoluteExpiration;
            set => _cacheEntry.AbsoluteExpiration = value;
        }

        public TimeSpan? AbsoluteExpirationRelativeToNow
        {
            get => _cacheEntry.AbsoluteExpirationRelativeToNow;
            set => _cacheEntry.AbsoluteExpirationRelativeToNow = value;
        }

        public TimeSpan? SlidingExpiration
        {
            get => _cacheEntry.SlidingExpiration;
            set => _cacheEntry.SlidingExpiration = value;
        }

        /// <summary>
        /// This returns the inner entry's own list, so the token that
        /// ContextAwareMemoryCache.CreateEntry adds through the wrapper lands on the real entry.
        /// </summary>
        public IList<IChangeToken> ExpirationTokens => _cacheEntry.ExpirationTokens;

        public IList<PostEvictionCallbackRegistration> PostEvictionCallbacks => _cacheEntry.PostEvictionCallbacks;

        public CacheItemPriority Priority
        {
            get => _cacheEntry.Priority;
            set => _cacheEntry.Priority = value;
        }

        public long? Size
        {
            get => _cacheEntry.Size;
            set => _cacheEntry.Size = value;
        }

        /// <summary>
        /// With Microsoft.Extensions.Caching.Memory an entry is committed to the cache when it is
        /// disposed, so the wrapper must be disposed for the value to be stored.
        /// </summary>
        public void Dispose() => _cacheEntry.Dispose();
    }
}
