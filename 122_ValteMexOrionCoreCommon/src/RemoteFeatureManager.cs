/*
 * Supplies enabled features, module license details and per-type element limits from the
 * information service on the primary engine, kept in one static cached set shared by every
 * instance. GetFeatures is the cache's loader and fills it from three queries scoped to the local
 * site, or with empty data when an additional poller lacks the Core license. Local and remote
 * synchronization changes both clear the cache, and every public member reads the cached set again
 * when called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Caching;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Licensing;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Settings;
using ValteMex.Orion.Licensing.Lease;
using ValteMex.Orion.Core.Common.Synchronization;
using LazyWithoutExceptionCache = ValteMex.Common.Threading.LazyWithoutExceptionCache<ValteMex.Orion.Feature.Client.IFeatureClient>;
using ValteMex.Orion.Feature.Client;
using ValteMex.Orion.Feature.Client.IoC;

namespace ValteMex.Orion.Core.Common
{
    public class RemoteFeatureManager : FeatureManagerBase
    {
        private static readonly Log log = new Log();

        private static readonly LazyWithoutExceptionCache featureClient =
            new LazyWithoutExceptionCache(() => new FeatureClientBuilder().BuildClient());

        private static readonly ValteMex.Common.Threading.LazyWithoutExceptionCache<CachedFeatureSet> cached = new ValteMex.Common.Threading.LazyWithoutExceptionCache<CachedFeatureSet>(delegate
        {
            CachedFeatureSet cachedFeatureSet = new CachedFeatureSet(GetFeatures, log)
            {
                InitialTimeout = FeatureManagerSettings.Instance.RemoteInitialTimeout,
                UpdateTimeout = FeatureManagerSettings.Instance.RemoteUpdateTimeout,
                CacheDuration = FeatureManagerSettings.Instance.RemoteCacheDuration
            };
            cachedFeatureSet.Init();
            // Both LocalChange and RemoteChange notifications call ClearCache, so any change drops
            // the cached data instead of patching it.
            IDisposable subscription = new LocalSynchronizationSubscriber<LocalChange>().Subscribe(ClearCache);
            IDisposable subscription2 = new LocalSynchronizationSubscriber<RemoteChange>().Subscribe(ClearCache);
            AppDomain.CurrentDomain.DomainUnload += delegate
            {
                subscription2.Dispose();
                subscription.Dispose();
            };
            return cachedFeatureSet;
        });

        private static FeatureSet GetFeatures()
        {
            // Only an additional poller without the LicenseContext.FreePoller feature must hold a
            // Core license; a failure other than ModuleLicenseException propagates.
            if (RegistrySettings.IsAdditionalPoller() && !featureClient.Value.IsEnabled("LicenseContext.FreePoller"))
            {
                try
                {
                    new CoreLicense(LicensedArea.AnyPollingEngine).CheckLicense();
                }
                catch (ModuleLicenseException ex)
                {
                    log.Warn("Missing Core license, all features will be limited to 0.", ex);
                    // Empty lists and counts make IsFeatureEnabled false for every name and
                    // GetMaxElementCount 0 for every type, which gives the limit of 0 in the
                    // warning.
                    return new FeatureSet
                    {
                        EnabledFeatures = new List<string>(),
                        LincenseInfos = new List<ModuleLicenseInfo>(),
                        ElementCounts = new Dictionary<string, int>()
                    };
                }
            }

            string mainOrionServer = GetMainOrionServer();
            log.DebugFormat("Loading Feature Manager data from SWIS on server {0}", mainOrionServer);
            try
            {
                using (InformationServiceConnection connection = InformationServiceConnectionProvider.CreateSystemConnectionV3(mainOrionServer))
                {
                    return new FeatureSet
                    {
                        EnabledFeatures = GetEnabledFeatures(connection),
                        LincenseInfos = GetLicensedModules(connection),
                        ElementCounts = GetElementCounts(connection)
                    };
                }
            }
            catch (Exception exc)
            {
                // The exception is logged and rethrown with its stack intact, so the caller of the
                // loader sees the failure.
                log.Fatal("Unable to load Feature Manager data from SWIS", exc);
                throw;
            }
        }

        /// <summary>
        /// Each of these properties reads cached.Value.Features at call time rather than keeping a
        /// copy.
        /// </summary>
        public override IEnumerable<string> EnabledFeatures => cached.Value.Features.EnabledFeatures;

        public IEnumerable<ModuleLicenseInfo> ModuleLicenseInfos => cached.Value.Features.LincenseInfos;

        public override IEnumerable<string> ValidElementTypes => cached.Value.Features.ElementCounts.Keys;

        public override bool IsFederationEnabled => GetIsEOCEnabled();

        /// <summary>
        /// Linear scan of the feature list with an ordinal case-insensitive comparer; an unknown
        /// name gives false.
        /// </summary>
        public override bool IsFeatureEnabled(string featureName)
            => EnabledFeatures.Contains(featureName, StringComparer.OrdinalIgnoreCase);

        public override int GetMaxElementCount(string elementType)
        {
            // The null check comes first because Dictionary.TryGetValue throws on a null key. A
            // null or unlisted type yields 0, while GetMaxElementCount("nodes") still finds a
            // "Nodes" row because the dictionary ignores case.
            if (elementType != null && cached.Value.Features.ElementCounts.TryGetValue(elementType, out int value))
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// True whenever the Interfaces count is non-zero, so a negative count also reads as
        /// allowed.
        /// </summary>
        [Obsolete("Please don't use this property for detecting NPM. Use ModuleManager, PackageManager or EntityManager for detecting specific feature.")]
        public override bool AllowInterfaces => GetMaxElementCount(WellKnownElementTypes.Interfaces) != 0;

        /// <summary>
        /// When the engine lookup returns null, the local machine is queried instead.
        /// </summary>
        private static string GetMainOrionServer() => EngineDAL.GetPrimaryEngineName() ?? "localhost";

        private static List<string> GetEnabledFeatures(InformationServiceConnection connection)
        {
            List<string> features = new List<string>();
            // The query is filtered by the local site ID, so only this site's features come back,
            // and each row's first column is converted to text.
            DataTable dataTable = Query(connection, $"SELECT FeatureName FROM Orion.EnabledFeatures WHERE InstanceSiteID={GetLocalOrionSiteID()}");
            if (dataTable == null || dataTable.Rows.Count == 0 )
            {
                return features;
            }

            foreach (DataRow enabledFeature in dataTable.Rows)
            {
                features.Add(enabledFeature[0].ToString());
            }

            return features;
        }

        private static List<ModuleLicenseInfo> GetLicensedModules(InformationServiceConnection connection)
        {
            List<ModuleLicenseInfo> licensedModules = new List<ModuleLicenseInfo>();

            DataTable result = Query(connection, $"SELECT Name, LicenseName, Version, IsEval, DaysRemaining, IsExpired, IsRC, IsScalable, MaintenanceExpiration, Expiration, IsSubscription FROM Orion.InstalledModule WHERE InstanceSiteID = {GetLocalOrionSiteID()}");
            if (result == null || result.Rows.Count == 0)
            {
                return licensedModules;
            }

            foreach (DataRow row in result.Rows)
            {
                // DisplayName and ModuleName both take the Name column. The direct casts need the
                // columns to hold exactly bool or DateTime, otherwise they throw
                // InvalidCastException and the whole load fails; DaysRemaining goes through
                // Convert.ToInt32 and accepts any convertible numeric type.
                licensedModules.Add(new ModuleLicenseInfo
                {
                    DisplayName = row["Name"].ToString(),
                    ModuleName = row["Name"].ToString(),
                    LicenseName = row["LicenseName"].ToString(),
                    Version = row["Version"].ToString(),
                    IsEval = (bool)row["IsEval"],
                    DaysRemaining = Convert.ToInt32(row["DaysRemaining"]),
                    IsExpired = (bool)row["IsExpired"],
                    IsRC = (bool)row["IsRC"],
                    IsScalable = (bool)row["IsScalable"],
                    MaintenanceExpiration = (DateTime)row["MaintenanceExpiration"],
                    Expiration = (DateTime)row["Expiration"],
                    IsSubscription = (bool)row["IsSubscription"]
                });
            }

            return licensedModules;
        }

        private static Dictionary<string, int> GetElementCounts(InformationServiceConnection connection)
        {
            // Keys compare ignoring case, which GetMaxElementCount relies on for its lookups.
            Dictionary<string, int> elementCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            DataTable dataTable = Query(connection, $"SELECT ElementType, MaxElementCount FROM Orion.ElementInfo WHERE InstanceSiteID={GetLocalOrionSiteID()}");
            foreach (DataRow row in dataTable?.Rows)
            {
                int value;
                string text = row[0].ToString();
                // A value that doesn't parse as an int, such as the empty text of a null column,
                // leaves value at 0. A repeated ElementType keeps the last row's count.
                int.TryParse(row[1].ToString(), out value);
                elementCounts[text] = value;
            }

            return elementCounts;
        }

        private static bool GetIsEOCEnabled()
        {
            // Returns false without calling IsEOCEnabled unless the registry marks this as a full
            // Orion or web-only install.
            if (!RegistrySettings.IsFullOrion() && !RegistrySettings.IsWebOnly())
            {
                return false;
            }

            return IsEOCEnabled();
        }

        private static int GetLocalOrionSiteID() => OrionSitesCache.Instance.GetLocalOrionSiteID();

        /// <summary>
        /// Fills and returns a new DataTable, so callers get an empty table rather than null when
        /// no rows match. The command is disposed before returning.
        /// </summary>
        private static DataTable Query(InformationServiceConnection connection, string query)
        {
            log.DebugFormat("SWQL:\n{0}", query);
            using (InformationServiceCommand cmd = new InformationServiceCommand(query, connection))
            {
                InformationServiceDataAdapter isda = new InformationServiceDataAdapter(cmd);
                DataTable dt = new DataTable();
                isda.Fill(dt);
                return dt;
            }
        }

        public override IModuleLicense GetModuleLicense(string productName, Version appVersion, string versionSpec, int licenseVersion, DateTime buildDate, string elementCountFeature)
        {
            if (string.IsNullOrWhiteSpace(elementCountFeature))
            {
                throw new ArgumentException("Element count feature can't be null or empty", "elementCountFeature");
            }

            // Both arguments are delegates, so the license record and the element limit are looked
            // up in the cache each time they are invoked, not now. The record is matched on
            // LicenseName with case-sensitive equality and is null when no module matches.
            return new RemoteModuleLicense(() => ModuleLicenseInfos.FirstOrDefault((ModuleLicenseInfo x) => x.LicenseName == productName), delegate
            {
                return GetMaxElementCount(LicenseBasedProductInfoProvider.GetElementTypeFromFeature(elementCountFeature));
            });
        }

        /// <summary>
        /// Called by both synchronization subscriptions; because the cache is static, clearing it
        /// affects every RemoteFeatureManager instance.
        /// </summary>
        internal static void ClearCache()
        {
            cached.Value.Clear();
        }
    }
}
