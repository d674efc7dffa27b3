/*
 * Answers feature and element-limit queries by merging the product infos from a product info
 * provider into one feature set. That set is cached once per AppDomain in a static lazy
 * CachedFeatureSet, whose update timeout and cache duration come from FeatureManagerSettings. The
 * cache is cleared whenever a LocalChange synchronization message arrives, and each query reads
 * the current cached set. An internal constructor can install a replacement provider for every
 * instance, and LicenseBasedProductInfoProvider is used when none is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Common.Threading;
using ValteMex.Licensing.Framework;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Synchronization;using ValteMex.Orion.Core.Common.Extensions;
using ValteMex.Orion.Core.Common.Settings;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Licensing.Lease;

namespace ValteMex.Orion.Core.Common
{
    public class LocalFeatureManager : FeatureManagerBase
    {
        /// <summary>
        /// Static, so setting it through any instance changes the provider used by every manager in
        /// the AppDomain.
        /// </summary>
        private static volatile IProductInfoProvider productInfoProviderMock;
        public LocalFeatureManager()
        {            
        }

        internal LocalFeatureManager(IProductInfoProvider providerMock)
            :this()
        {
            productInfoProviderMock = providerMock ?? throw new ArgumentNullException(nameof(providerMock));
        }

        private static readonly Log log = new Log();

        /// <summary>
        /// The cache, its initialization and the change subscription are created on the first
        /// access to Value, including through ClearCache.
        /// </summary>
        private static readonly LazyWithoutExceptionCache<CachedFeatureSet> cached = new LazyWithoutExceptionCache<CachedFeatureSet>(() =>
        {
            var lazy = new CachedFeatureSet(GetFeatures, log)
            {
                UpdateTimeout = FeatureManagerSettings.Instance.LocalUpdateTimeout,
                CacheDuration = FeatureManagerSettings.Instance.LocalCacheDuration
            };

            lazy.Init();

            var subscription1 = new LocalSynchronizationSubscriber<LocalChange>().Subscribe(ClearCache);
            // Disposing on unload ends the subscription together with the AppDomain.
            AppDomain.CurrentDomain.DomainUnload += (o, e) =>
            {
                subscription1.Dispose();
            };

            return lazy;
        });

        /// <summary>
        /// Combines the features, element limits and module license details of every product from
        /// the provider into one set.
        /// </summary>
        private static FeatureSet GetFeatures()
        {
            // Reading the field once keeps the same provider for the whole run even if it is
            // replaced concurrently.
            var provider = productInfoProviderMock;
            
            if (provider == null)
            {
                provider = new LicenseBasedProductInfoProvider();
            }

            // Element types are keyed ignoring case, so "Nodes" and "nodes" add into one limit.
            var counts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            var lincenseInfos = new List<ModuleLicenseInfo>();
            var features = new List<string>();

            foreach (var pinfo in provider.Products)
            {
                features.AddRange(pinfo.EnabledFeatures);

                foreach (var pair in pinfo.ElementLimits)
                {
                    int p;
                    if (counts.TryGetValue(pair.Key, out p))
                    {
                        // Adds in long and caps at int.MaxValue: 2,000,000,000 plus 500,000,000
                        // gives 2,500,000,000, which is stored as 2,147,483,647.
                        long value = (long)p + (long)pair.Value;
                        counts[pair.Key] = (int)Math.Min(value, int.MaxValue);
                    }
                    else
                    {
                        counts.Add(pair.Key, pair.Value);
                    }
                }

                // Only licensed products with both a primary license and a module produce an
                // entry, and only that first license is described.
                if (pinfo is LicensedProductInfo info && info.License != null && info.Module != null)
                {
                    var lic = info.License;
                    var module = info.Module;
                    
                    // A license expiring at DateTime.MaxValue is neither eval nor subscription;
                    // otherwise commercial types count as subscription and others as eval, and
                    // zero or negative days left mark it expired.
                    var mli = new ModuleLicenseInfo
                    {
                        ActivationKey = lic.ActivationKey,
                        DaysRemaining = lic.ExpirationDaysLeft,
                        DisplayName = module.ProductDisplayName,
                        IsEval = lic.Expiration != DateTime.MaxValue && !lic.LicenseType.IsCommercial(),
                        IsSubscription = lic.Expiration != DateTime.MaxValue && lic.LicenseType.IsCommercial(),
                        IsExpired = lic.ExpirationDaysLeft <= 0,
                        IsRC = lic.TryGetFeature("ValteMex.Is.ReleaseCandidate", out var feature) && feature.Available > 0,
                        IsScalable = module.IsScalable,
                        MaintenanceExpiration = lic.MaintenanceExpiration.ToUniversalTime(),
                        ModuleName = module.ProductTag,
                        LicenseName = module.LicenseName,
                        Version = module.Version,
                        Expiration = lic.Expiration,
                    };
                    lincenseInfos.Add(mli);
                }
            }
            // Feature names are de-duplicated ignoring case, keeping the first spelling seen.
            return new FeatureSet
            {
                EnabledFeatures = features.Distinct(StringComparer.OrdinalIgnoreCase).ToList(),
                ElementCounts = counts,
                LincenseInfos = lincenseInfos
            };
        }

        public override IEnumerable<string> EnabledFeatures
        {
            get { return cached.Value.Features.EnabledFeatures; }
        }

        /// <summary>
        /// Lists every element type that appeared in any product's limits, including ones whose
        /// summed limit is zero.
        /// </summary>
        public override IEnumerable<string> ValidElementTypes
        {
            get { return cached.Value.Features.ElementCounts.Keys; }
        }

        internal IEnumerable<ModuleLicenseInfo> ModuleLicenseInfos
        {
            get { return cached.Value.Features.LincenseInfos; }
        }

        public override bool IsFederationEnabled
        {
            get { return IsEOCEnabled(); }
        }

        /// <summary>
        /// Matching ignores case, like the de-duplication in GetFeatures.
        /// </summary>
        public override bool IsFeatureEnabled(string featureName)
        {
            return cached.Value.Features.EnabledFeatures.Contains(featureName, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Null or unknown element types yield 0, the same result as a zero limit.
        /// </summary>
        public override int GetMaxElementCount(string elementType)
        {
            if (elementType != null && cached.Value.Features.ElementCounts.TryGetValue(elementType, out var count))
                return count;

            return 0;
        }

        [Obsolete("Please don't use this property for detecting NPM. Use ModuleManager, PackageManager or EntityManager for detecting specific feature.")]
        public override bool AllowInterfaces
        {
            get { return GetMaxElementCount(WellKnownElementTypes.Interfaces) != 0; }
        }

        public override IModuleLicense GetModuleLicense(string productName, Version appVersion, string versionSpec, int licenseVersion, DateTime buildDate, string elementCountFeature)
        {
            return new ModuleLicense(productName, appVersion, versionSpec, licenseVersion, buildDate, elementCountFeature);
        }

        /// <summary>
        /// The next query rebuilds the set through GetFeatures.
        /// </summary>
        internal static void ClearCache()
        {
            cached.Value.Clear();
        }
    }
}
