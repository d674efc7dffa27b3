/*
 * Builds a LicenseStore from the license inventory, the pool and server repositories and stored
 * license filters. The public Create loads licenses through a fixed pipeline: virtual conversion,
 * early filters, removal of features overridden by bundle licenses, bundle generation, then late
 * filters. It then loads pools and servers, drops servers that belong to a pool, and hands
 * everything to the internal Create. That overload wraps each detail as a License or
 * FilteredLicense, keeps one winner set per product name, and replays the saved assignments that
 * the new store accepts. Filter removals are written back to the filter repository during loading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;
using ValteMex.Orion.Licensing.Contract;
using ValteMex.Orion.Licensing.Equivalence;
using ValteMex.Orion.Licensing.Filters;
using LicenseFeature = ValteMex.Licensing.Gen4.Models.LicenseFeature;
using LicenseType = ValteMex.Licensing.Gen4.Models.LicenseType;

namespace ValteMex.Orion.Licensing
{
    public class LicenseStoreFactory : ILicenseStoreFactory
    {
        /// <summary>
        /// Shared by all instances; the Log.IsDebugEnabled checks keep identity formatting from
        /// running when debug output is off.
        /// </summary>
        private static readonly Log Log = new Log();

        private readonly ILicenseInventory         _licenses;
        private readonly IOrionPoolsRepository      _pools;
        private readonly IOrionServersRepository    _servers;
        private readonly ILicenseFiltersRepository _filters;
        private readonly IVirtualLicenseFactory     _virtualLicenseFactory;

        private readonly ILicensePriorityEvaluator<ILicenseDetail> _licenseComparer;
        private readonly ILicenseLikenessComparer _likenessComparer;

        public LicenseStoreFactory(ILicenseInventory licenses, IOrionPoolsRepository pools, IOrionServersRepository servers,
            ILicenseFiltersRepository filters, IVirtualLicenseFactory virtualLicenseFactory, ILicensePriorityEvaluator<ILicenseDetail> licenseComparer,
            ILicenseLikenessComparer likenessComparer
        )
        {
            // Every dependency is required, so a missing one fails at construction rather than on
            // the first Create call.
            if (licenses == null)
            {
                throw new ArgumentNullException("licenses");
            }

            if (pools == null)
            {
                throw new ArgumentNullException("pools");
            }

            if (servers == null)
            {
                throw new ArgumentNullException("servers");
            }

            if (filters == null)
            {
                throw new ArgumentNullException("filters");
            }

            if (virtualLicenseFactory == null)
            {
                throw new ArgumentNullException("virtualLicenseFactory");
            }

            if (licenseComparer == null)
            {
                throw new ArgumentNullException("licenseComparer");
            }

            if (likenessComparer == null)
            {
                throw new ArgumentNullException("likenessComparer");
            }

            _licenses              = licenses;
            _pools                 = pools;
            _servers               = servers;
            _filters               = filters;
            _virtualLicenseFactory = virtualLicenseFactory;
            _licenseComparer       = licenseComparer;
            _likenessComparer      = likenessComparer;
        }

        /// <summary>
        /// Throws on a null assignments collection; an empty one yields a store with no assignments
        /// replayed.
        /// </summary>
        public LicenseStore Create(IReadOnlyCollection<LicenseAssignment> assignments)
        {
            if (assignments == null)
            {
                throw new ArgumentNullException("assignments");
            }

            using (Log.Block("Create"))
            {
                ILicenseDetail[] allLicenses = LoadAllLicenses();
                IReadOnlyCollection<OrionPool> allPools = _pools.LoadAll();
                IReadOnlyCollection<OrionServer> allServers = _servers.LoadAll();
                // Pools enumerate their member servers, so this leaves only standalone servers and
                // keeps a pooled server from also appearing as its own consumer.
                allServers = allServers.Except(allPools.SelectMany(x => (IEnumerable<OrionServer>)x)).ToArray();

                return Create(allLicenses, allPools, allServers, assignments);
            }
        }

        /// <summary>
        /// Returns true only when it deleted the filter tagged "Hiding commercial for Eval". That
        /// happens when no unexpired Observability trial exists, some HCO Observability license
        /// exists, and the early filters contain that tag. The removal goes to the repository by
        /// tag and the passed array is left as it is, so the caller must reload filters to see the
        /// change.
        /// </summary>
        private bool RevertHcoCommercialFilterIfEvalExpired( ILicenseDetail[] baseLicenses, ILicenseFilter[] earlyFilters)
        {
            var hasActiveTrialObservability = baseLicenses.Any(l => l.IsObservabilityLicense() && l.LicenseType == LicenseType.Trial && !l.IsExpired);
            if (hasActiveTrialObservability)
            {
                return false;
            }

            var hasHcoObservability = baseLicenses.Any(l => l.IsObservabilityLicense() && l.LicenseType == LicenseType.HCO);
            if (!hasHcoObservability)
            {
                return false;
            }

            if (earlyFilters.Any(f => f.Tag == "Hiding commercial for Eval"))
            {
                _filters.RemoveLicenseFilter("Hiding commercial for Eval");
                return true;
            }

            return false;
        }

        private ILicenseDetail[] LoadAllLicenses()
        {
            // Filters are grouped by application mode, giving at most one array for Early and one
            // for Late.
            var filters = _filters.LoadAll().GroupBy(f => f.ApplicationMode).ToDictionary(g => g.Key, g => g.ToArray());

            // Every inventory license passes through GetOrcLicense first, so all later filtering
            // and bundling sees the converted details.
            var all = _licenses.GetLicenses().Select(_virtualLicenseFactory.GetOrcLicense).ToArray();
            if (filters.ContainsKey(LicenseFilterApplicationMode.Early))
            {
                // The reload is needed because the dictionary still holds the removed filter,
                // which would otherwise still be applied below.
                if (RevertHcoCommercialFilterIfEvalExpired(all, filters[LicenseFilterApplicationMode.Early]))
                {
                    filters = _filters.LoadAll().GroupBy(f => f.ApplicationMode).ToDictionary(g => g.Key, g => g.ToArray());
                }
            }
            if (filters.TryGetValue(LicenseFilterApplicationMode.Early, out ILicenseFilter[] afterVirtualFilters))
            {
                // Early filters are re-keyed by license family identity so ProceedFilters can find
                // a license's filters with one lookup.
                all = FilterLicenses(all, afterVirtualFilters.GroupBy(x => x.LicenseFamilyIdentity).ToDictionary(x => x.Key, x => x.ToArray()));
            }

            // This step runs before bundles are generated, so bundle generation receives the
            // reduced feature sets.
            all = RemoveBundleOverriddenFeaturesInNonBundleLicenses(all);

            // Licenses already filtered out produce no bundle licenses.
            var bundles = all.Where(l => !(l is FilteredLicense)).SelectMany(_virtualLicenseFactory.GetBundleLicenses).ToArray();

            if (Log.IsDebugEnabled)
            {
                var all_id = all.Select(x => x.ToIdentity()).Format(Environment.NewLine);
                Log.Debug("Loaded licenses from the store:\r\n" + (!string.IsNullOrEmpty(all_id) ? all_id : "NONE"));
                var bundles_id = bundles.Select(x => x.ToIdentity()).Format(Environment.NewLine);
                Log.Debug("Generated virtual licenses:\r\n" + (!string.IsNullOrEmpty(bundles_id) ? bundles_id : "NONE"));
            }

            var allIntermediate = all.Concat(bundles).ToArray();
            
            // Late filters apply to the generated bundle licenses as well as the base ones.
            if (filters.TryGetValue(LicenseFilterApplicationMode.Late, out ILicenseFilter[] afterBundleFilters))
            {
                allIntermediate = FilterLicenses(allIntermediate, afterBundleFilters.GroupBy(x => x.LicenseFamilyIdentity).ToDictionary(x => x.Key, x => x.ToArray()));
            }

            if (Log.IsDebugEnabled)
            {
                // Lists the licenses that WhereEffective would drop given the priority and
                // likeness comparers; this is logging only and does not change the returned array.
                var filtered_id= allIntermediate.Except(allIntermediate.WhereEffective(_licenseComparer, _likenessComparer)).Select(l => l.ToIdentity()).Format(Environment.NewLine);
                Log.Debug("Effectively filtered licenses:\r\n" + (!string.IsNullOrEmpty(filtered_id) ? filtered_id : "NONE"));
            }

            return allIntermediate;
        }

        private ILicenseDetail[] FilterLicenses(ILicenseDetail[] allLicenses, Dictionary<ILicenseFamilyIdentity, ILicenseFilter[]> licenseFilters)
        {
            // With no licenses or no filters the input array is returned unchanged.
            if (allLicenses.Any() && licenseFilters.Any())
            {
                // Checked once for the whole array: any expired Observability trial, matched here
                // by product name, switches every license to the mode that deletes the
                // Observability-mode filters.
                var autoRemovingModuleFilters = Array.Exists(allLicenses, 
                    licenseDetail => licenseDetail.ProductName == "Observability" && licenseDetail.LicenseType == LicenseType.Trial &&
                                     licenseDetail.IsExpired);
                // Order and count are kept; a matched license is replaced by a FilteredLicense
                // wrapper rather than removed.
                allLicenses = allLicenses.Select<ILicenseDetail, ILicenseDetail>(detail => ProceedFilters(detail, licenseFilters, autoRemovingModuleFilters)).ToArray();

                if (Log.IsDebugEnabled)
                {
                    var after = allLicenses.Where(l => !(l is FilteredLicense)).Select(x => x.ToIdentity()).Format(Environment.NewLine);
                     Log.Debug("Licenses after applying the filter:\r\n" + after);
                }
            }

            return allLicenses;
        }

        private ILicenseDetail[] RemoveBundleOverriddenFeaturesInNonBundleLicenses(ILicenseDetail[] baseLicenses)
        {
            //Take non epxired bundle licenses. Remove features in non bundle licenses which have overridden with bundle license features that can be installed with single key.
            var bundleLicenses = baseLicenses.Where(x => !(x is FilteredLicense) && !x.IsExpired && x.HasBundleSingleKeyInstallFeature());
            // Only override features with a value of 1 in these licenses contribute patterns.
            var featuresPatternsToRemove = bundleLicenses.SelectMany(GetFeaturesPatternToRemoveInNonBundleLicenses).ToList();

            // With no patterns the same array instance is returned.
            if (!featuresPatternsToRemove.Any())
            {
                return baseLicenses;
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug($"Bundle licenses require removal of following features patterns in Non Bundle licenses:\n\t{string.Join("\n\t", featuresPatternsToRemove)}");
            }

            var filteredLicenses = new List<ILicenseDetail>(baseLicenses.Length);
            // Licenses keep their input order; bundle and filtered licenses always pass through
            // unchanged.
            foreach (var license in baseLicenses)
            {
                //Update only non bundle licenses to remove overridden bundle features.
                if (!(license is FilteredLicense) && !license.HasBundleSingleKeyInstallFeature())
                {
                    //Filtering License Features for defined patterns.
                    var licenseFeatures = new ReadOnlyCollection<LicenseFeature>(license.Features.Where(feature => featuresPatternsToRemove.All(pattern => !IsMatchFeaturePatternToFeature(pattern, feature.Key))).ToList());

                    //License requires be updated to remove Features. Replacing original license with matching VirtualLicenseDetails.
                    if (licenseFeatures.Count != license.Features.Count)
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug($"Removing requested features in license {license.ToIdentity()}");
                        }

                        // A license loses a feature when any pattern matches its key. For example,
                        // pattern "Nodes.*" removes key "Nodes.Count" and keeps the rest of the
                        // license. A license with no matches is added as it stands.
                        var virtualLicenseDetail = new VirtualLicenseDetail(license, license.LicenseVersion, license.ProductName, licenseFeatures);
                        filteredLicenses.Add(virtualLicenseDetail);
                        continue;
                    }
                }

                filteredLicenses.Add(license);
            }

            return filteredLicenses.ToArray();
        }

        /// <summary>
        /// Matching is case-insensitive and splits only at the first '*'. A later '*' stays in the
        /// ending part as a literal character. Without '*' the whole name must equal the pattern.
        /// </summary>
        internal static bool IsMatchFeaturePatternToFeature(string featurePattern, string featureName)
        {
            const char wildcard = '*';

            var patternParts = featurePattern.Split(new[] { wildcard }, 2);

            // if pattern has no * handle it as string 
            if (patternParts.Length < 2)
            {
                return featureName.Equals(featurePattern, StringComparison.OrdinalIgnoreCase);
            }

            // leading part of pattern without ending *
            var leadingPart = patternParts.First().TrimEnd('.');
            // second part of pattern without leading *
            var endingPart = patternParts.Last().TrimStart('.');

            // Trace for "Nodes.*" against "NODES.Count": the leading part "Nodes." trims to
            // "Nodes" and the ending part is empty, so both tests pass. Because the dot is
            // trimmed, "NodesTotal" also matches, and a pattern of just "*" matches every name.
            return featureName.StartsWith(leadingPart, StringComparison.OrdinalIgnoreCase) && featureName.EndsWith(endingPart, StringComparison.OrdinalIgnoreCase);
        }

        private IEnumerable<string> GetFeaturesPatternToRemoveInNonBundleLicenses(ILicenseDetail license)
        {
            // Only override features whose value is exactly 1 count. The prefix is cut off, so the
            // key "ValteMex.Orion.OverrideFeature.Nodes.*" yields the pattern "Nodes.*".
            return license.Features.Where(x => x.Key.StartsWith("ValteMex.Orion.OverrideFeature.", StringComparison.OrdinalIgnoreCase) && x.Value == 1).Select(x => x.Key.Substring("ValteMex.Orion.OverrideFeature.".Length));
        }

        /// <summary>
        /// Internal so the pipeline can be driven with prepared collections; it makes only the
        /// version lookups against the inventory.
        /// </summary>
        internal LicenseStore Create(IReadOnlyCollection<ILicenseDetail> allLicenses, IReadOnlyCollection<OrionPool> allPools, IReadOnlyCollection<OrionServer> allServers, IReadOnlyCollection<LicenseAssignment> assignments)
        {
            var licenses = new List<License>();
            var filteredLicenses = new List<FilteredLicense>();
            foreach (var license in allLicenses)
            {
                if (license is FilteredLicense filteredLicense)
                {
                    // The wrapper is rebuilt with the product version while keeping the original
                    // FilteredBy filters.
                    filteredLicenses.Add(new FilteredLicense(license, GetProductVersion(license, _licenses), filteredLicense.FilteredBy));
                }
                else
                {
                    licenses.Add(new License(license, GetProductVersion(license, _licenses)));
                }
            }

            // removedBundleLicenses receives every license that lost out in DistinctLicenses, and
            // the store keeps them apart from the active licenses.
            licenses = DistinctLicenses(licenses, out var removedBundleLicenses);

            var licenseConsumers = allPools.Cast<ILicenseConsumer>().Concat(allServers).ToArray();
            // The joins keep only assignments whose license survived DistinctLicenses and whose
            // consumer is a loaded pool or standalone server. The rest are dropped. Results are
            // ordered by consumer, then by license priority, so each consumer's licenses are tried
            // in a fixed order.
            var assignedLicenses = assignments.Join(licenses, assignment => assignment.License, license => license, (assignment, license) => new { assignment, license })
                .Join(licenseConsumers, a => a.assignment.Consumer, consumer => consumer, (a, consumer) => new { consumer, a.license })
                .OrderBy(x => x.consumer).ThenBy(x => x.license, _licenseComparer).ToArray();

            var store = new LicenseStore(licenses, filteredLicenses, removedBundleLicenses, allPools, allServers, InternalPrincipal.System, _licenseComparer, _likenessComparer);

            foreach (var a in assignedLicenses)
            {
                // Assignments the store rejects without reassignment are skipped silently, so
                // replaying stale assignments cannot move a license.
                if (store.CanAssignTo(a.license, a.consumer, reassign: false))
                {
                    store.AssignAlsoTo(a.license, a.consumer);
                }
            }

            return store;
        }

        /// <summary>
        /// Within each product name, licenses below the highest LicenseVersion are overridden; for
        /// example, with versions 2 and 3 the version 2 licenses are moved out. Among the
        /// top-version licenses: a single one is kept. If any is PseudoCounted or
        /// CounterMovingAverage, those plus the additional poller and website licenses are kept.
        /// Otherwise a virtual trial wins, then any trial. If none of these apply, all are kept.
        /// </summary>
        private List<License> DistinctLicenses(List<License> licenses, out List<License> overriddenLicenses)
        {
            List<License> distinctLicenses = new List<License>();
            // The overridden list starts with any FilteredLicense entries so they are reported
            // with the losers rather than kept.
            overriddenLicenses = licenses.Where(l => l is FilteredLicense).ToList();

            var products = from l in licenses
                           where !(l is FilteredLicense)
                           group l by l.ProductName;

            foreach (var product in products)
            {
                var maxVersion = product.Max(l => l.LicenseVersion);
                var active = product.Where(l => l.LicenseVersion == maxVersion).ToArray();

                overriddenLicenses.AddRange(product.Where(l => l.LicenseVersion != maxVersion));

                if (active.Length == 1)
                {
                    distinctLicenses.Add(active[0]);
                    continue;
                }

                // test for multi-server poller and web console
                bool anyAdvanced = active.Any(l => (l.Detail.LicenseType == LicenseType.PseudoCounted || l.Detail.LicenseType == LicenseType.CounterMovingAverage));

                if (anyAdvanced)
                {
                    distinctLicenses.AddRange(active.Where(l => l.Detail.LicenseType == LicenseType.PseudoCounted || l.Detail.LicenseType == LicenseType.CounterMovingAverage || l.IsAdditionalPollerIncludingEval() || l.IsAdditionalWebsiteIncludingEval()));
                    // This condition is the exact negation of the keep condition above, so each
                    // top-version license lands in exactly one of the two lists.
                    overriddenLicenses.AddRange(active.Where(l =>l.Detail.LicenseType != LicenseType.PseudoCounted && l.Detail.LicenseType != LicenseType.CounterMovingAverage && !l.IsAdditionalPollerIncludingEval() && !l.IsAdditionalWebsiteIncludingEval()));
                    continue;
                }

                var virtualEval = active.FirstOrDefault(l => l.Detail.LicenseType == LicenseType.Trial && l.IsVirtualLicense());
                if (virtualEval != null)
                {
                    // Evaluation licenses about to expire are not flagged as IsExpired yet, so we distinct them as well.
                    distinctLicenses.Add(virtualEval);
                    overriddenLicenses.AddRange(active.Where(l => l != virtualEval));
                    continue;
                }

                var eval = active.FirstOrDefault(l => l.Detail.LicenseType == LicenseType.Trial);

                if (eval != null)
                {
                    // Evaluation licenses about to expire are not flagged as IsExpired yet, so we distinct them as well.
                    distinctLicenses.Add(eval);
                    overriddenLicenses.AddRange(active.Where(l => l != eval));
                    continue;
                }

                distinctLicenses.AddRange(active);
            }

            return distinctLicenses;
        }

        /// <summary>
        /// Returns the detail unchanged when its family identity has no filters or none match. In
        /// auto-remove mode, matches tagged "Switch license to Observability mode" are deleted from
        /// the repository by family identity. The license is wrapped only if other matching filters
        /// remain, so a match on only that tag leaves it unfiltered.
        /// </summary>
        private ILicenseDetail ProceedFilters(ILicenseDetail licenseDetail, IDictionary<ILicenseFamilyIdentity, ILicenseFilter[]> licenseFilters, bool autoRemovingModuleFilters)
        {
            if (licenseFilters.TryGetValue(licenseDetail.ToFamilyIdentity(), out ILicenseFilter[] filtersForLicense))
            {
                if (autoRemovingModuleFilters)
                {
                    var filtersPerTags = filtersForLicense.Where(f => f.Matches(licenseDetail))
                                                .GroupBy(f => f.Tag == "Switch license to Observability mode" ? "AutoRemove" : "Active")
                                                .ToDictionary(x => x.Key, x => x.ToArray());
                    if (filtersPerTags.Any())
                    {
                        if (filtersPerTags.ContainsKey("AutoRemove"))
                        {
                            foreach (var filter in filtersPerTags["AutoRemove"])
                            {
                                _filters.RemoveLicenseFilter(filter.LicenseFamilyIdentity);
                                if (Log.IsDebugEnabled)
                                {
                                    Log.Debug($"SwitchObservabilityMode filter {filter} for license {licenseDetail.ToIdentity()} was removed as Observability is expired");
                                }
                            }
                        }

                        if (filtersPerTags.ContainsKey("Active"))
                        {
                            if (Log.IsDebugEnabled)
                            {
                                Log.Debug($"License {licenseDetail.ToIdentity()} filtered out with filter {filtersPerTags["Active"][0]}");
                            }
                            // Only the non-auto-remove filters are recorded as the reason the
                            // license was filtered.
                            return new FilteredLicense(licenseDetail, filtersPerTags["Active"]);
                        }
                    }
                }
                else
                {
                    var matchingLicenseFilters = filtersForLicense.Where(f => f.Matches(licenseDetail)).ToArray();
                    if (matchingLicenseFilters.Any())
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug($"License {licenseDetail.ToIdentity()} filtered out with filter {matchingLicenseFilters[0]}");
                        }
                        return new FilteredLicense(licenseDetail, matchingLicenseFilters);
                    }
                 }
            }
            return licenseDetail;
        }

        private static Version GetProductVersion(ILicenseDetail license, ILicenseInventory inventory)
        {
            // A missing version record or version yields new Version(), which is 0.0, so callers
            // always get a non-null version.
            return inventory.ManageProductVersionDetails(license)?.Version ?? new Version();
        }
    }
}
