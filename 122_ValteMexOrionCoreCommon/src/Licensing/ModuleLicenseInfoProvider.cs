/*
 * Builds the list of module license entries, choosing a source by installation type. On a web-only
 * installation it takes license status from RemoteFeatureManager and relabels it with each locally
 * installed module's name, display name and version. Otherwise it takes LocalFeatureManager's
 * entries first, then adds entries computed from the local license manager for modules not yet
 * listed. The computed entries come from a static cache whose loader is GetLocalModuleInfo.
 * Per-module failures are logged and skipped. A failure of the whole load is logged, and whatever
 * entries were gathered before it are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.Licensing.Framework;
using ValteMex.Orion.Core.Common.Extensions;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Licensing
{
    public class ModuleLicenseInfoProvider
    {
        private static readonly Log log = new Log();

        static ModuleLicenseInfoProvider()
        {
            // Built once for the type and shared by all callers. The cache wraps
            // GetLocalModuleInfo and is set to a one-minute duration with a four-second update
            // timeout.
            LocalModuleInfoCache = new CachedFeatureSet(GetLocalModuleInfo, log)
            {
                CacheDuration = TimeSpan.FromMinutes(1),
                UpdateTimeout = TimeSpan.FromSeconds(4)
            };
        }

        public static List<ModuleLicenseInfo> GetModuleLicenseInformation()
        {
            var results = new List<ModuleLicenseInfo>();
            try
            {
                if (RegistrySettings.IsWebOnly())
                {
                    log.Debug("Additional Website: Loading all installed Orion modules information");
                    var installedModules = ModulesCollector.GetInstalledModules();

                    log.Debug("Additional Website: Loading license infos from RemoteFeatureManager");
                    // The lookup is keyed on license name ignoring case, so a module license name
                    // "abc" matches a remote entry "ABC". If several remote entries share a name,
                    // GetRemoteLicenseInfo uses only the first.
                    var remote = new RemoteFeatureManager().ModuleLicenseInfos
                        .ToLookup(m => m.LicenseName, m => m, StringComparer.OrdinalIgnoreCase);

                    foreach (var module in installedModules)
                    {
                        GetRemoteLicenseInfo(module, remote, results);
                    }
                }
                else
                {
                    log.Debug("Loading LocalFeatureManager module license information");
                    // Active entries are added first, so they take precedence over cached entries
                    // with the same module name below.
                    foreach (var info in new LocalFeatureManager().ModuleLicenseInfos)
                    {
                        log.DebugFormat("Returning active license info for {0} v{1}", info.ModuleName, info.Version);
                        results.Add(info);
                    }

                    log.Debug("Loading license information from all installed modules");
                    foreach (var info in LocalModuleInfoCache.Features.LincenseInfos)
                    {
                        // This check uses ordinal, case-sensitive equality on ModuleName. A cached
                        // entry is added only when no entry already in the list has exactly that
                        // module name.
                        if (!results.Any(module => info.ModuleName == module.ModuleName))
                        {
                            log.DebugFormat("Creating inactive license info for {0} v{1}", info.ModuleName, info.Version);
                            results.Add(info);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged, not rethrown. The caller gets any entries added before the failure,
                // possibly none.
                log.ErrorFormat("Unable to load Liceses. {0}", ex);
            }

            // The summary is built only when debug logging is on. Example line: " Display
            // (Tag:1.0), Evaluation, Expired;".
            if (log.IsDebugEnabled)
            {
                var sb = new StringBuilder().AppendFormat("Module License Infos ({0})", results.Count);
                foreach (var info in results)
                {
                    sb.AppendLine().AppendFormat(" {0} ({1}:{2})", info.DisplayName, info.ModuleName, info.Version);

                    if (info.IsEval) sb.AppendFormat(", Evaluation");
                    if (info.IsExpired) sb.Append(", Expired");
                    if (info.IsRC) sb.Append(", RC");
                    if (info.IsScalable) sb.Append(", Scalable");
                    sb.Append(";");
                }
                log.Debug(sb);
            }
            return results;
        }

        /// <summary>
        /// For one installed module, finds the remote entry by license name and adds a copy. The
        /// copy keeps the remote status fields (days, eval, RC, scalable, expired, dates, key,
        /// subscription) but takes its identity from the local module. If no entry is found or an
        /// exception occurs, nothing is added for that module.
        /// </summary>
        private static void GetRemoteLicenseInfo(ModuleInfo module, ILookup<string, ModuleLicenseInfo> remote, ICollection<ModuleLicenseInfo> results)
        {
            log.DebugFormat("Loading License Information for {0} version {1}", module.ProductTag, module.Version);
            try
            {
                var info = remote[module.LicenseName].FirstOrDefault();
                if (info == null)
                {
                    log.DebugFormat("Remote license info not found for {0}", module.LicenseName);
                    return;
                }

                // The mismatch check only feeds a debug message, so it is skipped unless debug
                // logging is on.
                if (log.IsDebugEnabled)
                {
                    if (info.ModuleName != module.ProductTag
                        || info.DisplayName != module.ProductDisplayName
                        || info.Version != module.Version)
                    {
                        log.DebugFormat("Copied license info for {0} version {1} '{2}' as {3} version {4} '{5}'",
                            info.ModuleName, info.Version, info.DisplayName,
                            module.ProductTag, module.Version, module.ProductDisplayName);
                    }
                }

                // The activation key becomes an empty string when null, and both dates are
                // converted to UTC.
                var license = new ModuleLicenseInfo
                {
                    ModuleName = module.ProductTag,
                    LicenseName = module.LicenseName,
                    DisplayName = module.ProductDisplayName,
                    DaysRemaining = info.DaysRemaining,
                    IsEval = info.IsEval,
                    IsRC = info.IsRC,
                    IsScalable = info.IsScalable,
                    IsExpired = info.IsExpired,
                    Version = module.Version,
                    ActivationKey = info.ActivationKey ?? string.Empty,
                    MaintenanceExpiration = info.MaintenanceExpiration.ToUniversalTime(),
                    Expiration = info.Expiration.ToUniversalTime(),
                    IsSubscription = info.IsSubscription
                };

                results.Add(license);

            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unable to load license for {0} v{1} ({2}:{3}) - remote.  {4}",
                    module.ProductTag, module.Version, module.LicenseName, module.LicenseVersion, ex);
            }
        }

        /// <summary>
        /// The local counterpart of GetRemoteLicenseInfo. It derives status from the license
        /// framework's product data for one installed module and adds at most one entry to results.
        /// </summary>
        private static void GetLocalLicenseInfo(ModuleInfo info, ILookup<string, ILicensedProductInfo> licensed, ICollection<ModuleLicenseInfo> results)
        {
            log.DebugFormat("Loading License Information for {0} version {1}", info.ProductTag, info.Version);
            try
            {
                var license = licensed[info.LicenseName].FirstOrDefault();
                if (license == null)
                {
                    // The set only decides which debug message is written. In both cases no entry
                    // is added for the module.
                    if (_shortNamesNotSupportingNewLicensing.Contains(info.ProductTag))
                    {
                        log.DebugFormat("Unable to load license for {0} v{1} ({2}:{3}) - not supported", info.ProductTag, info.Version, info.LicenseName, info.LicenseVersion);
                    }
                    else
                    {
                        log.DebugFormat("Unable to find license for {0} v{1} ({2}:{3}) - not available", info.ProductTag, info.Version, info.LicenseName, info.LicenseVersion);
                    }
                    return;
                }

                LicenseFeature rcFeature;
                // RC is true only when the license has this feature and its Available value is
                // above zero. If the feature is missing, TryGetFeature returns false and so does
                // RC.
                var isReleaseCandidate = license.License.TryGetFeature("ValteMex.Is.ReleaseCandidate", out rcFeature) && rcFeature.Available > 0;

                var m = new ModuleLicenseInfo
                {
                    ModuleName = info.ProductTag,
                    LicenseName = info.LicenseName,
                    DisplayName = info.ProductDisplayName,
                    DaysRemaining = license.License.ExpirationDaysLeft,
                    IsEval = license.License.Expiration != DateTime.MaxValue && !license.License.LicenseType.IsCommercial(),
                    IsRC = isReleaseCandidate,
                    IsScalable = info.IsScalable,
                    IsExpired = license.License.ExpirationDaysLeft <= 0,
                    Version = info.Version,
                    ActivationKey = license.License.ActivationKey ?? string.Empty,
                    MaintenanceExpiration = license.License.MaintenanceExpiration.ToUniversalTime(),
                    Expiration = license.License.Expiration.ToUniversalTime(),
                    IsSubscription = license.License.Expiration != DateTime.MaxValue && license.License.LicenseType.IsCommercial()
                };

                results.Add(m);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unable to load license for {0} v{1} ({2}:{3}) - local.  {4}",
                    info.ProductTag, info.Version, info.LicenseName, info.LicenseVersion, ex);
            }
        }



        /// <summary>
        /// Product tags are matched ignoring case, so "ncm" matches "NCM".
        /// </summary>
        private static readonly HashSet<string> _shortNamesNotSupportingNewLicensing = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                                                                                           {
                                                                                               "Orion",
                                                                                               "NCM", 
                                                                                               "VIM", 
                                                                                               "PM"
                                                                                           };



        /// <summary>
        /// The cache loader. It reads the installed modules and builds license-backed product info
        /// from every license in the manager. The `as` cast and null filter drop any product that
        /// is not ILicensedProductInfo. The rest are grouped by module license name ignoring case,
        /// and GetLocalLicenseInfo is run for each installed module.
        /// </summary>
        private static FeatureSet GetLocalModuleInfo()
        {
            var installedModules = ModulesCollector.GetInstalledModules();

            var licenseManager = LicenseManager.GetInstance();

            var results = new List<ModuleLicenseInfo>();

            var licensed = new LicenseBasedProductInfoProvider(
                LicensedProductSource.Create(new EveryProductLicenseSource(licenseManager), new CachedProductSource(installedModules)),
                licenseManager
            ).Products
              .Select(p => p as ILicensedProductInfo)
              .Where(p => p != null)
              .ToLookup(
                  p => p.Module.LicenseName,
                  p => p,
                  StringComparer.OrdinalIgnoreCase
            );

            foreach (var info in installedModules)
            {
                GetLocalLicenseInfo(info, licensed, results);
            }

            // Only LincenseInfos carries data. The element counts and enabled features are created
            // empty.
            return new FeatureSet
            {
                ElementCounts = new Dictionary<string, int>(0),
                EnabledFeatures = new List<string>(0),
                LincenseInfos = results,
            };
        }

        /// <summary>
        /// Assigned in the static constructor before any static method can run.
        /// </summary>
        private static readonly CachedFeatureSet LocalModuleInfoCache;

    }
}
