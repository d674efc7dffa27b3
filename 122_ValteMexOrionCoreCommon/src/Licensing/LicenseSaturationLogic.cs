/*
 * Gathers license usage for installed modules by running each module's element count queries
 * through SWIS. GetElementsManagedCount returns a flat map from element type to count.
 * GetALaCartModulesSaturationInfo pairs each count with a license maximum, from FeatureManager or
 * from the cached HA pool lookup for "HAPool", and can keep only elements at or above a saturation
 * percentage. Both walk the modules the same way: skip modules without queries and empty queries,
 * fill missing display names from the default table, skip types FeatureManager does not list, and
 * log per-query failures rather than rethrow them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.Caching;
using ValteMex.Logging;
using ValteMex.InformationService.Addons;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Strings;
using Resources = ValteMex.Orion.Core.Common.Strings.Resources;
using ValteMex.Orion.Core.Common.Swis;
using ModuleQueries = ValteMex.Orion.Core.Common.ModuleQueries.Queries.Orion;

namespace ValteMex.Orion.Core.Common.Licensing
{
    internal static class LicenseSaturationLogic
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Fallback display names keyed by well-known element type, used only when a query supplies
        /// no display name; types missing from this table keep whatever name they had.
        /// </summary>
        private static readonly Dictionary<string, string> defaultElementDisplayName = new Dictionary<string, string>
                                                                                       {
                                                                                           { WellKnownElementTypes.Nodes, Resources.LIBCODE_ZS0_7 },
                                                                                           { WellKnownElementTypes.Volumes, Resources.LIBCODE_ZS0_8 },
                                                                                           { WellKnownElementTypes.Interfaces, Resources.LIBCODE_ZS0_1 },
                                                                                           { WellKnownElementTypes.APM.Components, Resources.LIBCODE_ZS0_2 },
                                                                                           { WellKnownElementTypes.VNQM.IPPhones, Resources.LIBCODE_ZS0_5 },
                                                                                           { WellKnownElementTypes.VNQM.IPSLASites, Resources.LIBCODE_ZS0_6 },
                                                                                           { WellKnownElementTypes.VNQM.IPSLAOperations, Resources.LIBCODE_ZS0_3 },
                                                                                           { WellKnownElementTypes.IPAM.IPAddresses, Resources.LIBCODE_ZS0_4 },
                                                                                           { WellKnownElementTypes.SEUM.MaxTransactions, Resources.LIBCODE_ZS0_9 },
                                                                                       };

        /// <summary>
        /// Creates a new proxy from the system creator for this one query and disposes it after the
        /// DataTable comes back.
        /// </summary>
        private static DataTable Query(string query)
        {
            using (var proxy = ((IInformationServiceProxyCreator)SwisConnectionProxyPool.GetSystemCreator()).Create())
            {
                return proxy.Query(query);
            }
        }

        /// <summary>
        /// Returns number of available HA Pools from cache. Otherwise, calls Swis proxy to determine that number and updates cache.
        /// </summary>
        private static int GetHaPoolsFeatureCount(InProcessInformationServiceProxy swisProxy = null)
        {
            // The maximum is cached process-wide in MemoryCache.Default under this key for 30
            // seconds, so repeated checks inside that window skip the SWIS invoke.
            const string cacheKey = "HAPoolsMaxCount";

            // The "as int?" cast yields null both when the key was never set and when it has
            // expired; a cached 0 is non-null and is returned like any other count.
            int? data = MemoryCache.Default[cacheKey] as int?;

            if (data != null)
                return data.Value;

            PropertyBag assignment;

            // A caller-supplied proxy is used as is and left open; otherwise a system proxy is
            // created and disposed just for this invoke.
            if (swisProxy != null)
            {
                assignment = swisProxy.Invoke<PropertyBag>("Orion.Licensing.Licenses", "GetAvailableAssignments",
                                                                1, "HA");
            }
            else
            {
                using (var proxy = ((IInformationServiceProxyCreator)SwisConnectionProxyPool.GetSystemCreator()).Create())
                {
                    assignment = proxy.Invoke<PropertyBag>("Orion.Licensing.Licenses", "GetAvailableAssignments",
                                                                1, "HA");
                }
            }

            // A missing "Maximum" entry becomes null, which then fails to parse below.
            string maximumCountStr = assignment.ContainsKey("Maximum") ? Convert.ToString(assignment["Maximum"]) : null;

            int maximumCount;
            // When parsing fails, TryParse leaves maximumCount at 0, so that 0 is logged, cached
            // for the same 30 seconds and returned as the count.
            if (!int.TryParse(maximumCountStr, out maximumCount))
            {
                log.ErrorFormat("Unable to parse maximum count of HA pools. Original value: {0}", maximumCountStr);
            }

            MemoryCache.Default.Set(cacheKey, maximumCount, DateTimeOffset.Now.AddSeconds(30));
            return maximumCount;
        }

        /// <summary>
        /// Returns number of managed elements per element type
        /// </summary>
        internal static Dictionary<string, int> GetElementsManagedCount()
        {
            // Each element type can be added once; a second query for a type already present makes
            // Add throw, the catch below logs it, and the first count stays.
            Dictionary<string, int> elementCounts = new Dictionary<string, int>();
            FeatureManager fm = new FeatureManager();

            foreach (var module in ModulesCollector.GetInstalledModules())
            {
                // Modules without any count queries are logged and contribute nothing to the
                // result.
                if (module.ElementCountQueries.Count == 0)
                {
                    log.WarnFormat("No element count query for module. Product short name {0} Product tag {1}", module.ProductShortName, module.ProductTag);
                    continue;
                }

                foreach (var elementCountQuery in module.ElementCountQueries)
                {
                    if (string.IsNullOrEmpty(elementCountQuery.Query))
                        continue;

                    // Fills a missing display name only when the default table knows the type; the
                    // name is written into the query object itself.
                    if (string.IsNullOrEmpty(elementCountQuery.ElementDisplayName)
                        && defaultElementDisplayName.ContainsKey(elementCountQuery.ElementType))
                    {
                        elementCountQuery.ElementDisplayName = defaultElementDisplayName[elementCountQuery.ElementType];
                    }

                    try
                    {
                        // Types FeatureManager does not list are logged at warning level here,
                        // while the a-la-carte method logs the same case at debug level.
                        if (!fm.ValidElementTypes.Contains(elementCountQuery.ElementType))
                        {
                            log.WarnFormat("Unknown element type: {0}", elementCountQuery.ElementType);
                            continue;
                        }
                        
                        // For nodes, the module's own query text is replaced by the one
                        // GetLicensedNodesCountQuery(false) builds, and that replacement is what
                        // runs.
                        if (elementCountQuery.ElementType.Equals(WellKnownElementTypes.Nodes))
                        {
                            elementCountQuery.Query = ModuleQueries.Queries.Orion.GetLicensedNodesCountQuery(false);
                        }

                        var results = Query(elementCountQuery.Query);

                        if (results.Columns.Count != 1 && results.Rows.Count != 1)
                        {
                            log.WarnFormat("Invalid query: {0}", elementCountQuery);
                            continue;
                        }

                        // The first column of the first row is the count; a value Convert.ToInt32
                        // cannot convert throws and ends in the catch, so that type is left out.
                        elementCounts.Add(elementCountQuery.ElementType, Convert.ToInt32(results.Rows[0][0]));
                    }
                    catch (Exception ex)
                    {
                        // continue even we get an exception, do not prevent telemetry to get generated
                        log.WarnFormat("LicenseSaturationQuery: {0} Exception: {1}", elementCountQuery.Query, ex);
                    }
                }
            }

            return elementCounts;
        }

        /// <summary>
        /// Logs the threshold, shown as 0 when none is given, and forwards the proxy and filter
        /// unchanged to GetALaCartModulesSaturationInfo.
        /// </summary>
        internal static List<ModuleLicenseSaturationInfo> GetModulesSaturationInfo(InProcessInformationServiceProxy swisProxy, int? filterByExceededSaturationLimit = null)
        {
            log.VerboseFormat("Detecting modules with license saturated higher that {0}%", filterByExceededSaturationLimit.GetValueOrDefault());

            return GetALaCartModulesSaturationInfo(swisProxy, filterByExceededSaturationLimit);
        }

        /// <summary>
        /// Returns modules which have license saturated higher that <c>filterByExceededSaturationLimit</c>%
        /// </summary>
        /// <param name="filterByExceededSaturationLimit">
        /// This parameter defines limit in percentage of used licenses. If value is set to 95, we will return all modules
        /// where any element has reached 95% limit of available licenses.
        /// If <c>filterByExceededSaturationLimit</c> is <c>null</c>, then all modules with all license saturation are returned.
        /// </param>
        /// <returns>List of modules with license information</returns>
        internal static List<ModuleLicenseSaturationInfo> GetModulesSaturationInfo(int? filterByExceededSaturationLimit = null)
        {
            // A null proxy makes every query open and dispose its own system proxy through Query.
            return GetALaCartModulesSaturationInfo(null, filterByExceededSaturationLimit);
        }

        /// <summary>
        /// Returns a-la-cart modules which have license saturated higher that <c>filterByExceededSaturationLimit</c>%
        /// </summary>
        /// <param name="filterByExceededSaturationLimit">
        /// This parameter defines limit in percentage of used licenses. If value is set to 95, we will return all modules
        /// where any element has reached 95% limit of available licenses.
        /// If <c>filterByExceededSaturationLimit</c> is <c>null</c>, then all modules with all license saturation are returned.
        /// </param>
        /// <returns>List of modules with license information</returns>
        internal static List<ModuleLicenseSaturationInfo> GetALaCartModulesSaturationInfo(InProcessInformationServiceProxy swisProxy = null, int? filterByExceededSaturationLimit = null)
        {
            log.VerboseFormat("Detecting a la cart modules license saturation.");

            // Only modules with at least one kept element are added, in the order ModulesCollector
            // returns them.
            List<ModuleLicenseSaturationInfo> modules = new List<ModuleLicenseSaturationInfo>();
            FeatureManager fm = new FeatureManager();

            foreach (var module in ModulesCollector.GetInstalledModules())
            {
                if (module.ElementCountQueries.Count == 0)
                {
                    log.WarnFormat("No element count query for module. Product short name {0} Product tag {1}", module.ProductShortName, module.ProductTag);
                    continue;
                }

                // Collected per module and dropped if no element survives the checks and the
                // filter.
                List<ElementLicenseSaturationInfo> elementsLicenseSaturationInfo = new List<ElementLicenseSaturationInfo>();

                foreach (var elementCountQuery in module.ElementCountQueries)
                {
                    if (string.IsNullOrEmpty(elementCountQuery.Query))
                        continue;

                    if (string.IsNullOrEmpty(elementCountQuery.ElementDisplayName)
                        && defaultElementDisplayName.ContainsKey(elementCountQuery.ElementType))
                    {
                        elementCountQuery.ElementDisplayName = defaultElementDisplayName[elementCountQuery.ElementType];
                    }

                    try
                    {
                        if (!fm.ValidElementTypes.Contains(elementCountQuery.ElementType))
                        {
                            log.DebugFormat("Unknown element type: {0}", elementCountQuery.ElementType);
                            continue;
                        }

                        DataTable results;
                        // Queries use the caller's proxy when one is given, else Query with its
                        // own short-lived proxy.
                        if (swisProxy != null)
                        {
                            results = swisProxy.Query(elementCountQuery.Query);
                        }
                        else
                        {
                            results = Query(elementCountQuery.Query);
                        }

                        if (results.Columns.Count != 1 && results.Rows.Count != 1)
                        {
                            log.WarnFormat("Invalid query: {0}", elementCountQuery);
                            continue;
                        }

                        // The type "HAPool", matched case-insensitively so "hapool" counts too,
                        // takes its maximum from GetHaPoolsFeatureCount; every other type asks
                        // FeatureManager.GetMaxElementCount.
                        int maxCount = elementCountQuery.ElementType.Equals("HAPool", StringComparison.OrdinalIgnoreCase)
                                            ? GetHaPoolsFeatureCount()
                                            : fm.GetMaxElementCount(elementCountQuery.ElementType);

                        // The reported ElementType is the display name when one exists, else the
                        // raw element type string.
                        var element = new ElementLicenseSaturationInfo
                                           {
                                               Count = Convert.ToInt32(results.Rows[0][0]),
                                               MaxCount = maxCount,
                                               ElementType = !string.IsNullOrEmpty(elementCountQuery.ElementDisplayName) ? elementCountQuery.ElementDisplayName : elementCountQuery.ElementType
                                           };

                        // With a limit, an element is kept only when its Saturation is at least
                        // that value, e.g. limit 95 keeps 95 and above and drops 94; with null
                        // every element is kept.
                        if (filterByExceededSaturationLimit != null)
                        {
                            if (element.Saturation >= filterByExceededSaturationLimit)
                            {
                                elementsLicenseSaturationInfo.Add(element);
                            }
                        }
                        else
                        {
                            elementsLicenseSaturationInfo.Add(element);
                        }
                    }
                    catch (Exception ex)
                    {
                        // continue even we get an exception, do not prevent telemetry to get generated
                        log.WarnFormat("LicenseSaturationQuery: {0} Exception: {1}", elementCountQuery.Query, ex);
                    }
                }

                if (elementsLicenseSaturationInfo.Count > 0)
                {
                    // ModuleName is filled from the module's ProductTag, not its short name.
                    modules.Add(new ModuleLicenseSaturationInfo
                                {
                                     ProductDisplayName = module.ProductDisplayName,
                                     ModuleName = module.ProductTag,
                                     ElementList = elementsLicenseSaturationInfo
                                });
                }
            }

            return modules;
        }
    }
}
