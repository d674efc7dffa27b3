/*
 * Builds and caches a filtered view of the product catalog that is cut down by custom packages,
 * installed packages, display-version rules and offline content. GetProductCatalogModel builds the
 * view lazily inside the refresh service's lock and keeps it in a field until Reset clears it.
 * RetrieveProductCatalog drives the pipeline: it filters by branch and custom versions, reduces
 * each display version to its chosen builds unless offline content is present, rewrites
 * requirements for custom and offline packages, adds missing requirements, and finally drops
 * anything that offline content or installed packages cannot satisfy. The static helpers hold the
 * branch and offline rules, and the instance helpers use the injected stage filter and
 * requirements provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Logging;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    /// <summary>
    /// Registered with the refresh service as an IResetable, so each Reset throws away the cached
    /// catalog and the next read rebuilds it from the underlying provider.
    /// </summary>
    public class FilteredProductCatalogProvider : IFilteredProductCatalogProvider, IResetable
    {
        private readonly IProductCatalogProvider underlyingCatalogProvider;
        private readonly IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory;
        private readonly ICustomPackagesProvider customPackagesProvider;
        private readonly IRefreshService refreshService;
        private readonly IProductCatalogRequirementsInjector requirementsInjector;

        private readonly ICurrentSetupInfo currentSetupInfo;
        private readonly IProductStageFilter productStageFilter;
        private readonly IProductCatalogRequirementsFilter productCatalogRequirementsFilter;
        private readonly IRequirementsProvider requirementsProvider;
        private readonly IOfflineContentProvider offlineContentProvider;
        private readonly IServerRoleProvider serverRoleProvider;

        /// <summary>
        /// Cached result of RetrieveProductCatalog. Null means it has not been built yet or was
        /// reset.
        /// </summary>
        private ProductCatalogModel productCatalog;

        public FilteredProductCatalogProvider(IRefreshService refreshService,
            IProductCatalogProvider underlyingCatalogProvider,
            IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory,
            ICustomPackagesProvider customPackagesProvider,
            IProductCatalogRequirementsInjector requirementsInjector,
            ICurrentSetupInfo currentSetupInfo,
            IProductStageFilter productStageFilter,
            IProductCatalogRequirementsFilter productCatalogRequirementsFilter,
            IRequirementsProvider requirementsProvider,
            IOfflineContentProvider offlineContentProvider,
            IServerRoleProvider serverRoleProvider)
        {
            // Every dependency is required, and a null argument is rejected before any field is
            // assigned.
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(underlyingCatalogProvider,nameof(underlyingCatalogProvider));
            Require.NotNull(productCatalogQueryProviderFactory,nameof(productCatalogQueryProviderFactory));
            Require.NotNull(customPackagesProvider,nameof(customPackagesProvider));
            Require.NotNull(requirementsInjector, nameof(requirementsInjector));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(productStageFilter, nameof(productStageFilter));
            Require.NotNull(productCatalogRequirementsFilter, nameof(productCatalogRequirementsFilter));
            Require.NotNull(requirementsProvider, nameof(requirementsProvider));
            Require.NotNull(offlineContentProvider, nameof(offlineContentProvider));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
           
            this.refreshService = refreshService;
            this.requirementsInjector = requirementsInjector;
            this.underlyingCatalogProvider = underlyingCatalogProvider;
            this.productCatalogQueryProviderFactory = productCatalogQueryProviderFactory;
            this.customPackagesProvider = customPackagesProvider;
            this.currentSetupInfo = currentSetupInfo;
            this.productStageFilter = productStageFilter;
            this.productCatalogRequirementsFilter = productCatalogRequirementsFilter;
            this.requirementsProvider = requirementsProvider;
            this.offlineContentProvider = offlineContentProvider;
            this.serverRoleProvider = serverRoleProvider;
            // Subscription comes last, after all fields are set, so a Reset arriving through the
            // refresh service only ever sees a fully built instance.
            this.refreshService.Subscribe(this);
        }

        /// <summary>
        /// The refresh type is ignored: every kind of refresh discards the whole cached catalog.
        /// </summary>
        public void Reset(RefreshType type)
        {
            this.productCatalog = null;
        }           

        public ProductCatalogModel GetProductCatalogModel()
        {
            // The null check and the build both run inside the LockRefresh scope, which the using
            // block releases even if the build throws. In that case the field stays null, and the
            // next call tries again.
            using (this.refreshService.LockRefresh())
            {
                if (this.productCatalog == null)
                {
                    this.productCatalog = this.RetrieveProductCatalog();
                }
                return this.productCatalog;
            }
        }

        /// <summary>
        /// Not cached; this asks the underlying provider each time, under the same refresh lock.
        /// </summary>
        public int GetVersion()
        {
            using (this.refreshService.LockRefresh())
            {
                return this.underlyingCatalogProvider.GetVersion();
            }
        }

        private ProductCatalogModel RetrieveProductCatalog()
        {
            var productCatalog = underlyingCatalogProvider.GetProductCatalogModel();
            // The packages are enumerated many times below (requirement skipping, offline lookups,
            // filtering), so they are taken once as an array.
            var underlyingCatalogPackages = productCatalog.Catalog.ToArrayIfNeeded();

            // Applied to the unfiltered catalog packages before any lookup or filtering uses them.
            productCatalogRequirementsFilter.SkipRequirements(underlyingCatalogPackages);

            var customProducts = this.customPackagesProvider.Products;
            var customComponents = this.customPackagesProvider.Components;
            // Custom products and components are treated as one set when checking custom versions
            // by Id.
            var customPackages = customProducts.Union(customComponents);

            var packagesForOffline = this.GetPackagesForOffline();

            // Maps each offline reference to its matching catalog package. The entry is null where
            // the catalog has no match, and later uses filter those nulls out.
            var offlineProducts = packagesForOffline.Select(x =>
                            underlyingCatalogPackages.FirstOrDefault(y => y.IsEqual(x)))
                                .ToArrayIfNeeded();

            // Keyed by Id ignoring case, so one custom entry caps every catalog package with that
            // Id. If two custom packages share an Id, ToDictionary throws.
            var customPackagesPerId = customPackages.ToDictionary(x => x.Id, StringComparer.InvariantCultureIgnoreCase);

            // Installed packages with their expanded requirements. Several steps below rely on
            // these to keep what is already installed available.
            var installedPackages = this.GetAllInstalledPackagesWithRequirements();

            // Materialized because FilterWithCustomPackages is a lazy iterator and the result is
            // read several times below.
            var full = GetFilteredCatalog(underlyingCatalogPackages, customPackagesPerId, installedPackages).ToArray();

            // When any offline reference is present, display-version pruning is skipped and every
            // branch-filtered package is kept, deduplicated by ProductModelEqualityComparer.
            var packagesPerDisplayVersion = offlineProducts.Any()
                ? full.ToHashSet(reference => reference, ProductModelEqualityComparer.Instance)
                : FilterByDisplayVersion(full, customPackagesPerId, installedPackages);

            if (customPackagesPerId.Any() || offlineProducts.Any())
            {
                // The query provider handed to the injector only sees filtered packages that are
                // not installed.
                var packagesForInjection = GetPackagesForInjection(full, installedPackages);
                var injector = productCatalogQueryProviderFactory.Create(packagesForInjection);
                // Products and bundles are grouped with custom products, and components and addons
                // with custom components. Unmatched (null) offline entries are excluded.
                var products = customProducts.Union(
                    offlineProducts.Where(x => x != null && (x.IsProduct() || x.IsBundle()))).ToArrayIfNeeded();
                var components = customComponents.Union(
                    offlineProducts.Where(x => x != null && (x.IsComponent() || x.Type == PackageType.Addon))).ToArrayIfNeeded();

                requirementsInjector.ReplaceRequirements(injector, products);
                requirementsInjector.ReplaceRequirements(injector, components);
            }

            // Runs after requirement replacement and before offline filtering, so added
            // requirements are also checked against offline content.
            AddMissingRequirements(packagesPerDisplayVersion);

            var filteredWithOfflineContent = FilterWithOfflineContent(packagesPerDisplayVersion, packagesForOffline, installedPackages);
            // Returns a new model carrying the original Version and GlobalDateTime, with nulls
            // removed from the package list. The underlying model is not changed.
            return CopyWithPackages(productCatalog, filteredWithOfflineContent.WhereNotNull().ToArray());
        }

        private HashSet<PackageReference> GetPackagesForOffline()
        {
            var packagesForOffline = new HashSet<PackageReference>();

            // A scalability engine never uses offline content. The empty set then turns off
            // offline filtering and leaves display-version pruning in place.
            if (!this.serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                packagesForOffline = offlineContentProvider.GetContent();
            }

            return packagesForOffline;
        }

        private ProductCatalogModel CopyWithPackages(ProductCatalogModel originalCatalog, IEnumerable<ProductModel> packages)
        {
            return new ProductCatalogModel
            {
                Version = originalCatalog.Version,
                GlobalDateTime = originalCatalog.GlobalDateTime,
                Catalog = packages
            };
        }

        /// <summary>
        /// Groups packages by Id and then by DisplayVersion, and picks what to keep from each
        /// group, newest version first. Installed packages seed the result, so they always survive
        /// regardless of stage or version.
        /// </summary>
        private HashSet<ProductModel> FilterByDisplayVersion(IEnumerable<ProductModel> packages, IDictionary<string, ProductModel> customPackages, IEnumerable<ProductModel> installedPackages)
        {
            var packagesPerDisplayVersion = new HashSet<ProductModel>(installedPackages, ProductModelEqualityComparer.Instance);

            foreach (var packagesByName in packages.GroupBy(x => x.Id))
            {
                var customPackage = GetCustomPackageWithId(packagesByName.Key, customPackages);
                foreach (var packagesByVersion in packagesByName.GroupBy(x => x.DisplayVersion))
                {
                    var orderedByVersion = packagesByVersion.OrderByDescending(x => x.Version).ToList();
                    // Because the list is ordered newest first, this is the highest-version RTM
                    // build in the group.
                    var rtmBuild = FindFirstRtmBuild(orderedByVersion);
                    if (rtmBuild != null)
                    {
                        FindRtmBuildPackages(orderedByVersion, rtmBuild, customPackage, packagesByVersion.Key, packagesPerDisplayVersion);
                        continue;
                    }

                    // With no RTM build, only the newest package whose stage the stage filter
                    // allows is kept. Nothing is kept if no stage is allowed.
                    AddFirstAllowedPackage(orderedByVersion, packagesPerDisplayVersion);
                }
            }

            return packagesPerDisplayVersion;
        }

        /// <summary>
        /// Chooses between the RTM build with its newer hotfixes and a custom package. For example,
        /// with an RTM 1.1, hotfixes 1.2 and 1.3, and no custom package for that display version,
        /// the result is RTM 1.1 plus hotfixes 1.3 and 1.2. The stage filter is not consulted on
        /// this path.
        /// </summary>
        private void FindRtmBuildPackages(List<ProductModel> orderedByVersion, ProductModel rtmBuild, ProductModel customPackage, string displayVersion,
                                          HashSet<ProductModel> packagesPerDisplayVersion)
        {
            var hotfixesWithHigherVersion = this.FindHotfixesWithHigherVersionThan(orderedByVersion, rtmBuild.Version);
            if (IsPackageWithDisplayVersion(customPackage, displayVersion))
            {
                // The hotfixes are ordered newest first. If the newest one is the custom package
                // (compared with ==), the usual RTM-plus-hotfixes set is kept.
                if (hotfixesWithHigherVersion.FirstOrDefault() == customPackage)
                {
                    packagesPerDisplayVersion.Add(rtmBuild);
                    packagesPerDisplayVersion.UnionWith(hotfixesWithHigherVersion);
                    return;
                }

                // Otherwise the custom package replaces the RTM build and all hotfixes for this
                // display version.
                packagesPerDisplayVersion.Add(customPackage);
                return;
            }

            packagesPerDisplayVersion.Add(rtmBuild);
            packagesPerDisplayVersion.UnionWith(hotfixesWithHigherVersion);
        }

        /// <summary>
        /// A null package never matches, so an Id without a custom package takes the default RTM
        /// path.
        /// </summary>
        private static bool IsPackageWithDisplayVersion(ProductModel package, string displayVersion)
        {
            return package != null && package.DisplayVersion == displayVersion;
        }

        private ProductModel FindFirstRtmBuild(IEnumerable<ProductModel> packages)
        {
            return packages.FirstOrDefault(p => p.Stage == ProductStage.Rtm);
        }

        /// <summary>
        /// Only hotfixes strictly newer than the given version count. Other stages, and hotfixes at
        /// or below the RTM version, are ignored.
        /// </summary>
        private ProductModel[] FindHotfixesWithHigherVersionThan(IEnumerable<ProductModel> packages, Version version)
        {
            return packages.Where(p => p.IsHotfix() && p.Version > version).ToArray();
        }

        /// <summary>
        /// Returns null when no custom package has this Id.
        /// </summary>
        private static ProductModel GetCustomPackageWithId(string id, IDictionary<string, ProductModel> customPackages)
        {
            customPackages.TryGetValue(id, out var customPackage);
            return customPackage;
        }

        private void AddFirstAllowedPackage(IEnumerable<ProductModel> source, ISet<ProductModel> destination)
        {
            var firstAllowed = source.FirstOrDefault(x => this.productStageFilter.Allow(x.Stage));
            if (firstAllowed != null)
            {
                destination.Add(firstAllowed);
            }
        }

        private void AddMissingRequirements(ISet<ProductModel> allowedPerDisplayVersion)
        {
            // Materialized with ToList first, so the set is not modified while the provider's
            // query may still be reading it.
            var productsWithRequirements =
                this.requirementsProvider.GetAllRequirementsWithAllFeatures(allowedPerDisplayVersion).ToList();
            foreach (var requirement in productsWithRequirements)
            {
                allowedPerDisplayVersion.Add(requirement);
            }
        }

        /// <summary>
        /// With no custom packages, only default-branch packages and installed packages (matched by
        /// ProductModelEqualityComparer) pass.
        /// </summary>
        private static IEnumerable<ProductModel> GetFilteredCatalog(ProductModel[] fullCatalog, IDictionary<string, ProductModel> customPackages, IReadOnlyCollection<ProductModel> installedPackages)
        {
            if (customPackages.Any())
            {
                return FilterWithCustomPackages(fullCatalog, customPackages, installedPackages);
            }

            var installed = new HashSet<ProductModel>(installedPackages, ProductModelEqualityComparer.Instance);
            return fullCatalog.Where(p => p.IsDefaultBranch || installed.Contains(p));
        }

        /// <summary>
        /// Two passes. The first collects the references of non-default-branch packages allowed by
        /// a custom entry, plus their transitive requirements, and then adds installed packages.
        /// The second yields default-branch packages not newer than the custom version for their
        /// Id, and non-default packages only when they were allowed. For example, with custom X at
        /// 2.0 on a branch, default X 1.5 and branch X 2.0 pass, while branch X 2.1 is dropped.
        /// </summary>
        private static IEnumerable<ProductModel> FilterWithCustomPackages(IEnumerable<ProductModel> fullCatalog, IDictionary<string, ProductModel> customPackages, IEnumerable<ProductModel> installedPackages)
        {
            // Holds references, not models, compared with PackageReferenceComparer.
            var allowedFromNonDefaultBranch = new HashSet<PackageReference>(new PackageReferenceComparer());

            foreach (var package in fullCatalog)
            {
                AllowCustomPackage(package, allowedFromNonDefaultBranch, customPackages, fullCatalog);
            }

            allowedFromNonDefaultBranch.UnionWith(installedPackages.Select(p => p.ToPackageReference()));

            foreach (var package in fullCatalog)
            {
                if (package.IsDefaultBranch)
                {
                    // A default-branch package with no custom entry always passes. With a custom
                    // entry it passes only at or below the custom version.
                    if (!customPackages.TryGetValue(package.Id, out var customVersion) || package.Version <= customVersion.Version)
                    {
                        yield return package;
                    }
                }
                else if (allowedFromNonDefaultBranch.Contains(package.ToPackageReference()))
                {
                    yield return package;
                }
            }
        }

        /// <summary>
        /// Filters only when offline content exists. A package is kept when its own reference, and
        /// every one of its requirements and features, is either offline or installed.
        /// </summary>
        private static IEnumerable<ProductModel> FilterWithOfflineContent(IEnumerable<ProductModel> fullCatalog, HashSet<PackageReference> offlineContent, IReadOnlyCollection<ProductModel> installedPackages)
        {
            var availablePackages = GetAvailablePackages(offlineContent, installedPackages);

            if (offlineContent.Any())
            {
                return fullCatalog.Where(package => PackInstalledOrInOffline(package, availablePackages) && PackRequirementsAreInstalledOrInOffline(package, availablePackages));
            }

            return fullCatalog;
        }

        /// <summary>
        /// Installed packages are counted as available next to offline content, so installed
        /// requirements never block a package.
        /// </summary>
        private static HashSet<PackageReference> GetAvailablePackages(HashSet<PackageReference> offlineContent, IReadOnlyCollection<ProductModel> installedPackages)
        {
            return new HashSet<PackageReference>(offlineContent.Union(installedPackages.Select(x => x.ToPackageReference()))
                , PackageReferenceComparer.Instance);
        }

        private static bool PackInstalledOrInOffline(ProductModel packageToCheck, HashSet<PackageReference> offline)
        {
            return offline.Contains(packageToCheck.ToPackageReference());
        }

        private static bool PackRequirementsAreInstalledOrInOffline(ProductModel packageToCheck, HashSet<PackageReference> availablePackages)
        {
            return packageToCheck.GetRequirementsAndFeatures().All(availablePackages.Contains);
        }

        /// <summary>
        /// Walks requirements depth first. Default-branch requirements are skipped because the
        /// second pass admits them anyway. Requirements that are already allowed are skipped, which
        /// stops cycles and repeated work. Requirements newer than the custom version for their Id
        /// are skipped, and so are their own requirements.
        /// </summary>
        private static void AllowRequirement(ProductModel requirement, HashSet<PackageReference> allowedFromNonDefaultBranch,
            IDictionary<string, ProductModel> customPackages, IEnumerable<ProductModel> fullCatalog)
        {
            if (requirement.IsDefaultBranch)
            {
                return;
            }

            var reference = requirement.ToPackageReference();
            if (allowedFromNonDefaultBranch.Contains(reference))
            {
                return;
            }

            if (customPackages.TryGetValue(requirement.Id, out var customVersion) && requirement.Version > customVersion.Version)
            {
                return;
            }

            // The reference is added before recursing, so a cycle back to this requirement stops
            // at the Contains check.
            allowedFromNonDefaultBranch.Add(reference);
            AllowRequirements(requirement.GetRequirementsAndFeatures(), allowedFromNonDefaultBranch, customPackages, fullCatalog);
        }

        /// <summary>
        /// Starts a walk only for a non-default-branch package whose Id has a custom entry that is
        /// itself off the default branch, with the package at or below that custom version.
        /// </summary>
        private static void AllowCustomPackage(ProductModel package, HashSet<PackageReference> allowedFromNonDefaultBranch,
            IDictionary<string, ProductModel> customPackages, IEnumerable<ProductModel> fullCatalog)
        {
            if (package.IsDefaultBranch)
            {
                return;
            }

            if (!customPackages.TryGetValue(package.Id, out var customVersion) || customVersion.IsDefaultBranch || package.Version > customVersion.Version)
            {
                return;
            }

            // Add returns false for a reference that is already allowed, so its requirements are
            // not walked twice.
            if (allowedFromNonDefaultBranch.Add(package.ToPackageReference()))
            {
                AllowRequirements(package.GetRequirementsAndFeatures(), allowedFromNonDefaultBranch, customPackages, fullCatalog);
            }
        }

        private static void AllowRequirements(IEnumerable<PackageReference> requirements, HashSet<PackageReference> allowedFromNonDefaultBranch,
            IDictionary<string, ProductModel> customPackages, IEnumerable<ProductModel> fullCatalog)
        {
            foreach (var requirement in requirements)
            {
                // Each requirement reference is resolved to its package in the full catalog before
                // the branch and custom-version checks.
                AllowRequirement(fullCatalog.First(requirement), allowedFromNonDefaultBranch, customPackages, fullCatalog);
            }
        }

        private IReadOnlyCollection<ProductModel> GetPackagesForInjection(IEnumerable<ProductModel> filteredPackages,
            IEnumerable<ProductModel> installedPackages)
        {
            // Except removes installed packages by ProductModelEqualityComparer and also drops
            // duplicates among the filtered packages.
            var except = filteredPackages.Except(installedPackages, new ProductModelEqualityComparer()).ToList();
            return except;
        }

        private IReadOnlyCollection<ProductModel> GetAllInstalledPackagesWithRequirements()
        {            
            // Installed components and products are each expanded through
            // GetAllRequirementsWithAllFeatures, and duplicates across them are removed with
            // ProductModelEqualityComparer.
            var installedPackages = currentSetupInfo.Components.Union(currentSetupInfo.Products).SelectMany(requirementsProvider.GetAllRequirementsWithAllFeatures)
                                                    .Distinct(new ProductModelEqualityComparer()).ToList();

            return installedPackages;
        }
    }
}
