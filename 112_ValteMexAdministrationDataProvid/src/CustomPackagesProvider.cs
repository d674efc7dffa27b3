/*
 * Builds the lists of custom products and components to install by matching each requested version
 * range against the product catalog, and caches them until the next refresh. The private Packages
 * property builds the cache under the refresh service's lock, and Reset, reached through the
 * subscription made in the constructor, drops it. For each range, the highest fitting catalog
 * version is chosen, checked for automatic-update support and against installed versions, and a
 * bundle's requirements are added with it. Any failed check surfaces as a typed exception, so no
 * partial list is cached.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders.Exceptions;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
	public class CustomPackagesProvider : ICustomPackagesProvider, IResetable
	{
		private readonly IRefreshService refreshService;
		private readonly IProductCatalogProvider catalogProvider;
		private readonly ICurrentSetupInfo currentSetupInfo;
		private readonly ICustomPackagesVersionsProvider customPackagesVersionsProvider;
		private readonly IServerRoleProvider serverRoleProvider;
		private readonly IProductModelProvider productModelProvider;

		/// <summary>
		/// Null until first read and after each Reset. It holds both lists, so they are always
		/// rebuilt together.
		/// </summary>
		private CustomPackages packages;

		public CustomPackagesProvider(
			IRefreshService refreshService,
			IProductCatalogProvider catalogProvider,
			ICurrentSetupInfo currentSetupInfo,
			ICustomPackagesVersionsProvider customPackagesVersionsProvider,
			IServerRoleProvider serverRoleProvider,
			IProductModelProvider productModelProvider)
		{
			Require.NotNull(refreshService, nameof(refreshService));
			Require.NotNull(catalogProvider, nameof(catalogProvider));
			Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
			Require.NotNull(customPackagesVersionsProvider, nameof(customPackagesVersionsProvider));
			Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
			Require.NotNull(productModelProvider, nameof(productModelProvider));

			this.refreshService = refreshService;
			this.catalogProvider = catalogProvider;
			this.currentSetupInfo = currentSetupInfo;
			this.customPackagesVersionsProvider = customPackagesVersionsProvider;
			this.serverRoleProvider = serverRoleProvider;
			this.productModelProvider = productModelProvider;

			refreshService.Subscribe(this);
		}

		public IReadOnlyList<ProductModel> Products => Packages.Products;

		public IReadOnlyList<ProductModel> Components => Packages.Components;

		public void Reset(RefreshType type)
		{
			packages = null;
		}

		private CustomPackages Packages
		{
			get
			{
				// The cache check, the build and the assignment all run inside the lock returned
				// by LockRefresh, which the using block releases.
				using (this.refreshService.LockRefresh())
				{
					return this.packages
						?? (this.packages = GetCustomPackages(
							this.catalogProvider,
							this.currentSetupInfo,
							this.customPackagesVersionsProvider,
							this.serverRoleProvider,
							this.productModelProvider));
				}
			}
		}

		private static CustomPackages GetCustomPackages(
			IProductCatalogProvider catalogProvider,
			ICurrentSetupInfo currentSetupInfo,
			ICustomPackagesVersionsProvider customPackagesVersionsProvider,
			IServerRoleProvider serverRoleProvider,
			IProductModelProvider productModelProvider)
		{
			// The catalog is read once and shared by the product pass and the component pass.
			IReadOnlyCollection<ProductModel> catalogProductCatalogsEntries =
				catalogProvider.GetProductCatalogModel().Catalog.AsReadOnlyIfNeeded();

			ServerRole role = serverRoleProvider.InstallationRole;

			// Products keep only the highest version per Id. For example, A 1.0 added as a bundle
			// requirement and A 2.0 picked directly leave only A 2.0, and models tied at the
			// maximum all stay.
			var products = GetCustomPackages(
				catalogProductCatalogsEntries,
				currentSetupInfo,
				customPackagesVersionsProvider.ProductVersionRanges,
				role,
				productModelProvider,
				serverRoleProvider)
				.Distinct()
				.GroupBy(x => x.Id)
				.SelectMany(x => x.Where(y => y.Version == x.Max(c => c.Version)))
				.ToList();

			// Components are not reduced by version, so one Id can appear at more than one
			// version.
			var components = GetCustomPackages(
				catalogProductCatalogsEntries,
				currentSetupInfo,
				customPackagesVersionsProvider.ComponentVersionRanges,
				role,
				productModelProvider,
				serverRoleProvider)
				.ToList();

			return new CustomPackages(products, components);
		}

		/// <summary>
		/// Collects into a HashSet, so a model reached both directly and as a bundle requirement is
		/// kept once under ProductModel's equality.
		/// </summary>
		private static IEnumerable<ProductModel> GetCustomPackages(
			IEnumerable<ProductModel> elements,
			ICurrentSetupInfo currentSetupInfo,
			IEnumerable<PackageVersionRange> packageVersionRanges,
			ServerRole serverRole,
			IProductModelProvider productModelProvider,
			IServerRoleProvider serverRoleProvider)
		{
			var result = new HashSet<ProductModel>();

			// The descending order makes FirstOrDefault return the highest catalog version that
			// satisfies a range. The query is not materialized, so it is re-sorted for each range.
			var customPackages = elements.OrderByDescending(x => x.Version);
			foreach (PackageVersionRange packageVersionRange in packageVersionRanges)
			{
				ProductModel productModel = customPackages.FirstOrDefault(p => IsAllowedCustomPackage(p, packageVersionRange));

				if (productModel == null)
				{
					// A range with no match aborts the whole build. The assignment in Packages
					// never completes, so the cache stays null and the next read retries.
					throw new PackageNotFoundException(
						$"Specified custom product/component [{packageVersionRange.Id}] was not found in Product Catalog.");
				}

				// The checks run in order: unsupported, then already installed, then bundle
				// requirements. The first check that fails decides which exception is thrown.
				ThrowUnsupportedIfNeeded(serverRole, productModel);
				ThrowAlreadyInstalledIfNeeded(currentSetupInfo, productModel);
				
				AddBundleRequirements(
					currentSetupInfo,
					serverRole,
					productModelProvider,
					serverRoleProvider,
					productModel,
					result);

				result.Add(productModel);
			}

			return result.ToList();
		}

		private static void AddBundleRequirements(
			ICurrentSetupInfo currentSetupInfo,
			ServerRole serverRole,
			IProductModelProvider productModelProvider,
			IServerRoleProvider serverRoleProvider,
			ProductModel productModel,
			HashSet<ProductModel> result)
		{
			// Requirements are expanded only for bundles and only when the installation role is
			// not a scalability engine. This test reads the provider's role, not the serverRole
			// parameter.
			if (productModel.Type.IsBundle() && !serverRoleProvider.InstallationRole.IsScalabilityEngine)
			{
				IEnumerable<ProductModel> requirements = productModel.Requirements.Select(productModelProvider.GetProductModel);
				var lowerVersionsProductIds = new List<string>();
				foreach (ProductModel bundleRequirement in requirements)
				{
					ThrowUnsupportedIfNeeded(serverRole, bundleRequirement);

					// Every requirement is checked before throwing, so the exception lists all
					// downgraded requirement Ids, deduplicated, not only the first.
					if (IsLowerVersionThanInstalled(bundleRequirement, currentSetupInfo))
					{
						lowerVersionsProductIds.Add(bundleRequirement.Id);
					}
					
					result.Add(bundleRequirement);
				}
				
				if (lowerVersionsProductIds.Any())
				{
					throw new PackageFromBundleAlreadyInstalledInNewerVersionException(
						productModel,
						lowerVersionsProductIds.Distinct());
				}
			}
		}

		private static void ThrowAlreadyInstalledIfNeeded(ICurrentSetupInfo currentSetupInfo, ProductModel productModel)
		{
			// A package older than its installed copy is rejected unless it is one of the two
			// named packages allowed to go lower.
			if (IsLowerVersionThanInstalled(productModel, currentSetupInfo)
				&& !IsAllowedPackedWithLowerVersion(productModel))
			{
				throw new CustomPackageAlreadyInstalledException(productModel.Id, productModel.Version);
			}
		}
		
		private static bool IsAllowedPackedWithLowerVersion(ProductModel package)
		{
			return package.IsEqual("ActiveDiagnostics") || package.IsEqual("SYSLOGTRAPSLEGACY");
		}
		
		private static void ThrowUnsupportedIfNeeded(ServerRole serverRole, ProductModel bundleRequirement)
		{
			// Scalability engines skip this check, so they accept packages without automatic
			// update.
			if (!bundleRequirement.IsAutomaticUpdateAvailable && !serverRole.IsScalabilityEngine)
			{
				throw new UnsupportedCustomPackageException(bundleRequirement.Id, bundleRequirement.Version);
			}
		}

		private static bool IsLowerVersionThanInstalled(ProductModel package, ICurrentSetupInfo currentSetupInfo)
		{
			// Component and opkg types are compared with installed components, and all others with
			// installed products. For example, installed 2.1 with requested 2.0 counts as lower,
			// while an equal version or no installed copy does not.
			IReadOnlyCollection<ProductModel> installedPackages =
				package.Type.IsComponentOrOpkg() ? currentSetupInfo.Components : currentSetupInfo.Products;
			ProductModel installedPackage = installedPackages.FirstOrDefault(package.Id);

			return installedPackage != null && package.Version < installedPackage.Version;
		}

		private static bool IsAllowedCustomPackage(ProductModel package, PackageVersionRange packageVersionRange)
		{
			return IsPackageInVersionRange(package, packageVersionRange)
				&& IsExcplicitVersionOrDefaultBranch(package, packageVersionRange);
		}

		private static bool IsPackageInVersionRange(ProductModel package, PackageVersionRange packageVersionRange)
		{
			return package.IsEqual(packageVersionRange.Id)
				&& package.InVersionCloseRange(packageVersionRange.MinVersion, packageVersionRange.MaxVersion);
		}

		private static bool IsExcplicitVersionOrDefaultBranch(ProductModel package, PackageVersionRange packageVersionRange)
		{
			// A package off the default branch is accepted only when the range pins one exact
			// version (MinVersion equals MaxVersion), as the ranges built from main-server
			// packages do.
			return package.IsDefaultBranch || packageVersionRange.MinVersion == packageVersionRange.MaxVersion;
		}

		private class CustomPackages
		{
			public CustomPackages(
				IReadOnlyList<ProductModel> products,
				IReadOnlyList<ProductModel> components)
			{
				this.Products = products;
				this.Components = components;
			}

			public IReadOnlyList<ProductModel> Products { get; }

			public IReadOnlyList<ProductModel> Components { get; }
		}
	}
}
