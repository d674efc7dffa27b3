/*
 * Caches a SwisSchema in the ASP.NET application cache (HttpRuntime.Cache). The key is recomputed
 * on every call and the absolute expiry on every insert. The default key joins a fixed prefix, the
 * current user's permissions hash and the current culture name. Users who differ in permissions or
 * culture therefore get separate entries, each kept for 30 seconds with no sliding renewal. On a
 * miss GetOrAdd calls source and inserts its result.
 */
using ValteMex.Orion.Core.Common;
using System;
using System.Globalization;
using System.Web;
using System.Web.Caching;

namespace ValteMex.Orion.Core.Common.InformationService
{
    public class SystemWebSchemaCache : ISingleValueCache<SwisSchema>
    {
        public static readonly string DefaultCacheKey = "Swis.SystemWebSchemaCache";
        public static readonly TimeSpan DefaultExpiration = TimeSpan.FromSeconds(30);

        private readonly Func<string> cacheKeyFunc;
        private readonly Func<DateTime> expirationFunc;

        public SystemWebSchemaCache()
            : this(() =>
            {
                var permissionsHash = AccountHelper.GetCurrentUserPermissionsHash();
                // Example: hash "abc" and culture "en-US" give
                // "Swis.SystemWebSchemaCache.abc.en-US".
                return $"{DefaultCacheKey}.{permissionsHash}.{CultureInfo.CurrentCulture.Name}";
            }, () => DateTime.UtcNow + DefaultExpiration)
        {
        }

        public SystemWebSchemaCache(Func<string> cacheKey, Func<DateTime> expiration)
        {
            if (cacheKey == null)
            {
                throw new ArgumentNullException(nameof(cacheKey));
            }

            if (expiration == null)
            {
                throw new ArgumentNullException(nameof(expiration));
            }

            cacheKeyFunc = cacheKey;
            expirationFunc = expiration;
        }

        public SwisSchema GetOrAdd(Func<SwisSchema> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var key = cacheKeyFunc();
            var schema = HttpRuntime.Cache[key] as SwisSchema;
            if (schema != null)
            {
                return schema;
            }

            schema = source();
            // Insert replaces any entry another request stored for this key in the meantime, so
            // source may run more than once per key when requests overlap.
            HttpRuntime.Cache.Insert(key, schema, null, expirationFunc(), Cache.NoSlidingExpiration);

            return schema;
        }
    }
}
