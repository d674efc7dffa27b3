/*
 * Puts a per-request layer in front of another ISingleValueCache<SwisSchema>, keeping the schema
 * in a request item dictionary under a fixed key. GetOrAdd first looks in that dictionary. On a
 * miss it asks the inner cache, which may in turn call source. It then stores the result back, so
 * later calls in the same request never reach the inner cache. The dictionary and key can be
 * injected, which lets the class run without a live HTTP context.
 */
using System;
using System.Collections;
using System.Web;

namespace ValteMex.Orion.Core.Common.InformationService
{
    public class WebContextSchemaCache : ISingleValueCache<SwisSchema>
    {
        public static readonly string DefaultContextKey = "Swis.WebContextSchemaCache";

        private readonly ISingleValueCache<SwisSchema> cache;
        private readonly Func<IDictionary> contextItemsFunc;
        private readonly string contextKey;

        /// <summary>
        /// HttpContext.Current is read on each GetOrAdd, not here, so the default form needs an
        /// active HTTP request at call time.
        /// </summary>
        public WebContextSchemaCache(ISingleValueCache<SwisSchema> cache)
            : this(cache, () => HttpContext.Current.Items, DefaultContextKey)
        {
        }

        public WebContextSchemaCache(ISingleValueCache<SwisSchema> cache, Func<IDictionary> contextItems, string contextKey)
        {
            if (cache == null)
            {
                throw new ArgumentNullException(nameof(cache));
            }

            if (contextItems == null)
            {
                throw new ArgumentNullException(nameof(contextItems));
            }

            if (contextKey == null)
            {
                throw new ArgumentNullException(nameof(contextKey));
            }

            this.cache = cache;
            this.contextItemsFunc = contextItems;
            this.contextKey = contextKey;
        }

        public SwisSchema GetOrAdd(Func<SwisSchema> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));

            }

            var context = contextItemsFunc();
            // The as cast treats a missing entry, or a value under this key that is not a
            // SwisSchema, as a miss.
            var schema = context[contextKey] as SwisSchema;
            if (schema != null)
            {
                return schema;
            }

            schema = cache.GetOrAdd(source);
            // A null result is stored but still reads as a miss, so the next call in the same
            // request asks the inner cache again.
            context[this.contextKey] = schema;
            return schema;
        }
    }
}
