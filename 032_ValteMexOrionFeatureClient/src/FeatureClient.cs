/*
 * Returns the set of enabled feature names for a feature context and caches it per context.
 * GetFeatures picks the context (the current one, or Default when the filter is inactive) and asks
 * that context's cache for a fixed key. Only when the cache invokes the factory does
 * GetLicensedFeatures run: it fetches names from a newly created provider service using the
 * current server license context, then narrows them with the feature filter.
 */
namespace ValteMex.Orion.Feature.Client
{
    using Caching;
    using Context;
    using Logging;
    using System;
    using System.Linq;
    using Utils;

    internal class FeatureClient : IFeatureClient
    {
        private readonly IFeatureContextProvider _contextProvider;
        private readonly Caching.ICacheProvider _cacheProvider;
        private readonly Filtering.IFeatureFilter _featureFilter;
        private readonly Service.IFeatureProviderServiceFactory _providerServiceFactory;
        private readonly Orion.IOrionServerLicenseContextProvider _orionServerLicenseContext;

    
        private static readonly ValteMex.Logging.Log Log = new ValteMex.Logging.Log();

        /// <summary>
        /// One key is enough because GetCache(context) gives each context its own cache.
        /// </summary>
        private const string FeatureClientCacheKey = "feature.client.cache";

        public FeatureClient(
            IFeatureContextProvider contextProvider,
            Caching.ICacheProvider cacheProvider,
            Filtering.IFeatureFilter featureFilter,
            Service.IFeatureProviderServiceFactory providerServiceFactory,
            Orion.IOrionServerLicenseContextProvider orionServerLicenseContext)
 
        {
            _contextProvider = contextProvider ?? throw new ArgumentNullException(nameof(contextProvider));
            _cacheProvider = cacheProvider ?? throw new ArgumentNullException(nameof(cacheProvider));
            _featureFilter = featureFilter ?? throw new ArgumentNullException(nameof(featureFilter));
            _providerServiceFactory = providerServiceFactory ?? throw new ArgumentNullException(nameof(providerServiceFactory));
            _orionServerLicenseContext = orionServerLicenseContext ?? throw new ArgumentNullException(nameof(orionServerLicenseContext));
        }

    
        public IReadOnlySet<string> GetFeatures()
        {
            return GetFeatures(_contextProvider.GetCurrentContext());
        }

        public IReadOnlySet<string> GetFeatures(FeatureContext context)
        {
            // With the filter inactive, every context collapses to Default, so all callers share
            // one cached set instead of filling a cache per context.
            if (!_featureFilter.IsActive)
                context = FeatureContext.Default;

            var features = _cacheProvider.GetCache(context)
                .GetOrCreateWithoutOptionsOverriding(
                    FeatureClientCacheKey,
                    () => GetLicensedFeatures(context));

            // The guard keeps string.Join over the whole set from running when trace logging is
            // off.
            if (Log.IsTraceEnabled)
                Log.Trace("Loaded features" + GetContextLogString(context) + ": " + string.Join(", ", features));
        
            return features;
        }

        private string GetContextLogString(FeatureContext context)
        {
            return context.IsEmpty ? string.Empty : $" (context: {context})";
        }
        
        private IReadOnlySet<string> GetLicensedFeatures(FeatureContext context)
        {
            Service.OrionServerLicenseContext orionServerLicenseContext = _orionServerLicenseContext.GetCurrentOrionServerLicenseContext();

            string[] features;
            using (var service = _providerServiceFactory.Create())
            {
                // ToArray reads the whole result while the service is still open, so nothing is
                // enumerated after the using block disposes it.
                features = service.GetFeatures(orionServerLicenseContext).ToArray();
            }

            // The case-insensitive comparer makes Contains and Overlaps match "featurea" against
            // "FeatureA", and names that differ only in case collapse to one entry.
            return new ReadOnlySet<string>(_featureFilter.Filter(context, features), StringComparer.InvariantCultureIgnoreCase);
        }
    }
}
