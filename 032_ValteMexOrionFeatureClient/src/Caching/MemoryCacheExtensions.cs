using Microsoft.Extensions.Caching.Memory;
using System;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Caching
{
    /// <summary>
    /// Provides methods for safe using <see cref="IMemoryCache"/>.
    /// </summary>
    public static class MemoryCacheExtensions
    {
        /// <summary>
        /// Gets the value associated with this key if present.
        /// Otherwise invokes the <paramref name="factory"/> and caches the result without overriding the entry options set by the cache.
        /// </summary>
        /// <typeparam name="TItem">The type of object being requested.</typeparam>
        /// <param name="key">An object identifying the requested entry.</param>
        /// <param name="factory">The factory to invoke.</param>
        /// <param name="setEntryOptions">An Action to set some values of the cache entry (eg. add some expiration token).</param>
        /// <returns>The item associated with this key.</returns>
        public static TItem GetOrCreateWithoutOptionsOverriding<TItem>(
            this IMemoryCache cache,
            object key,
            Func<TItem> factory,
            Action<ICacheEntry>? setEntryOptions = null)
        {
            // Check and create are not atomic; two concurrent misses may both run the factory, and
            // the last write wins.
            if (!cache.TryGetValue(key, out object result))
            {
                // If the factory throws, nothing is cached and the exception reaches the caller.
                result = factory();
                using ICacheEntry cacheEntry = cache.CreateEntry(key);

                // Runs after CreateEntry, so it adds to the cache's defaults (token, expiration)
                // instead of replacing them, unless it sets them explicitly.
                setEntryOptions?.Invoke(cacheEntry);
                cacheEntry.Value = result;
            }

            // A cached value of another type throws InvalidCastException here.
            return (TItem)result;
        }
    }
}
