/*
 * Decides whether two catalog products can be installed together and picks the best matching
 * versions from the product catalog. AreProductsCompatible builds an order-independent key for the
 * pair, returns a cached answer if there is one, and otherwise swaps hotfixes for their base
 * products. It then consults each product's own Compatibilities list and, failing that, the
 * highest platform version each one requires. The catalog query provider is built on first use
 * from a list copy of the filtered catalog and is held in a ResetableLazy that is given the
 * refresh service. Results are stored per pair in a plain dictionary owned by the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
	public class ProductsCompatibilityChecker : IProductsCompatibilityChecker
	{
		private readonly IRequirementsProvider requirementsProvider;
		/// <summary>
		/// Not created in the constructor; the factory runs on the first access to Value, over the
		/// catalog as it is at that moment.
		/// </summary>
		private readonly ResetableLazy<IProductCatalogQueryProvider> productCatalogQueryProvider;
		/// <summary>
		/// The key holds id and version of both products in the order CreateKey picks, so (A, B)
		/// and (B, A) share one entry.
		/// </summary>
		private readonly Dictionary<Tuple<string, Version, string, Version>, bool> cachedResults = new Dictionary<Tuple<string, Version, string, Version>, bool>();

		public ProductsCompatibilityChecker(IRefreshService refreshService, IRequirementsProvider requirementsProvider, IFilteredProductCatalogProvider productCatalogProvider, IProductCatalogQueryProviderFactory catalogQueryProviderFactory)
		{
			Require.NotNull(refreshService, nameof(refreshService));
			Require.NotNull(requirementsProvider, nameof(requirementsProvider));
			Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
			Require.NotNull(catalogQueryProviderFactory, nameof(catalogQueryProviderFactory));

			this.requirementsProvider = requirementsProvider;
			this.productCatalogQueryProvider =
				new ResetableLazy<IProductCatalogQueryProvider>(
					refreshService,
					() => catalogQueryProviderFactory.Create(productCatalogProvider.GetProductCatalogModel().Catalog.ToList()));
		}
		
		public bool AreProductsCompatible(ProductModel package1, ProductModel package2)
		{
			Require.NotNull(package1, nameof(package1));
			Require.NotNull(package2, nameof(package2));

			var key = CreateKey(package1, package2);
			if (cachedResults.TryGetValue(key, out var result))
			{
				return result;
			}

			// The computed answer is stored before it is returned, so a later call for the same
			// pair in either order skips the whole check.
			return SetCachedValue(key, AreCompatibleDirectlyOrThroughPlatform(package1, package2));
		}

		/// <summary>
		/// Only the product's own version is tested against the range; nothing else about the
		/// product is consulted.
		/// </summary>
		public bool IsProductCompatibleWithAnyVersion(ProductModel product, VersionRange compatibleVersions)
		{
			return IsVersionWithinRange(product.Version, compatibleVersions);
		}

		private bool IsVersionWithinRange(Version version, VersionRange compatibleVersions)
		{
			return compatibleVersions.IsInRange(version);
		}

		/// <summary>
		/// Returns the highest catalog version of packageId from Item1 up to Item2 that is
		/// compatible with compatibleToPackage and can upgrade from Item1, or null if none
		/// qualifies. For versions 5, 4, 3, 2 and bounds (3, 4): SkipWhile drops 5, TakeWhile
		/// yields 4 and 3 and stops at 2, so 4 is returned if it passes, else 3. TakeWhile gives a
		/// closed window only because the sequence is sorted descending first.
		/// </summary>
		public ProductModel GetMaxCompatibleAndUpgradablePackage(ProductModel compatibleToPackage, string packageId, Tuple<Version, Version> packageVersionsBounds)
		{
			Require.NotNull(compatibleToPackage, nameof(compatibleToPackage));
			Require.NotNull(packageId, nameof(packageId));
			Require.NotNull(packageVersionsBounds, nameof(packageVersionsBounds));

			return productCatalogQueryProvider.Value
				.Find(packageId)
				.OrderByDescending(p => p.Version)
				.SkipWhile(x => x.Version > packageVersionsBounds.Item2)
				.TakeWhile(x => x.Version >= packageVersionsBounds.Item1)
				.FirstOrDefault(x => AreProductsCompatible(compatibleToPackage, x) && x.CanUpgradeFrom(packageVersionsBounds.Item1));
		}

		/// <summary>
		/// First throws InvalidOperationException when no catalog version of range.Name falls
		/// inside range.Versions.
		/// </summary>
		public ProductModel MaxVersionInRange(PackageReferenceRange range)
		{
			return productCatalogQueryProvider.Value.Find(range.Name)
				.Where(p => range.Versions.IsInRange(p.Version))
				.OrderByDescending(p => p.Version)
				.First();
		}

		/// <summary>
		/// First uses what selectedUpdate declares about productToFind's id. If it declares
		/// nothing, the reverse declaration decides, and the result is null when neither side
		/// declares anything.
		/// </summary>
		public PackageReferenceRange GetProductsCompatibilitiesWith(ProductModel selectedUpdate, ProductModel productToFind)
		{
			if (selectedUpdate == null)
				return null;

			PackageReferenceRange compatibilityRange = GetDirectCompatibilities(selectedUpdate, productToFind.Id);
			if (compatibilityRange == null)
			{
				compatibilityRange = GetProductToFindCompatibilityRangeFromProductToFindToSelectedUpdate(selectedUpdate, productToFind);
			}

			return compatibilityRange;
		}

		/// <summary>
		/// Names match ignoring case, and only the first matching entry is used.
		/// </summary>
		private PackageReferenceRange GetDirectCompatibilities(ProductModel fromPackage, string toPackageId)
		{
			return 
				fromPackage.Compatibilities
					.FirstOrDefault(x => 
						string.Equals(x.Name, toPackageId, 
						StringComparison.InvariantCultureIgnoreCase));
		}

		private PackageReferenceRange GetProductToFindCompatibilityRangeFromProductToFindToSelectedUpdate(ProductModel selectedUpdate, ProductModel productToFind)
		{
			var compatibilityRange = productToFind.Compatibilities.FirstOrDefault(x => selectedUpdate.IsEqual(x.Name));
			if (compatibilityRange != null)
			{
				// selectedUpdate's version is outside what productToFind accepts, so a range with
				// no versions at all is returned.
				if (!compatibilityRange.Versions.IsInRange(selectedUpdate.Version))
				{
					return CreateEmptyPackageReferenceRange(productToFind.Id);
				}
				// selectedUpdate is accepted, so the range is narrowed to the version of
				// productToFind that was passed in.
				return CreatePackageReferenceRange(productToFind);
			}
			else
			{
				return null;
			}
		}

		private static PackageReferenceRange CreatePackageReferenceRange(ProductModel productToFind)
		{
			var range = CreateEmptyPackageReferenceRange(productToFind.Id);
			// Lower and upper bound are both productToFind.Version, so the range names that single
			// version.
			range.Versions.Ranges.Add(new Tuple<Version, Version>(productToFind.Version, productToFind.Version));
			return range;
		}

		private static PackageReferenceRange CreateEmptyPackageReferenceRange(string id)
		{
			return new PackageReferenceRange
			{
				Name = id,
				Versions = new VersionRange
				{
					Ranges = new List<Tuple<Version, Version>>()
				}
			};
		}
		
		private bool IsAutomaticAndManualPackage(ProductModel automaticPackage, ProductModel manualPackage)
		{
			// True only when the first package offers automatic update and the second does not;
			// the check is one-directional.
			return automaticPackage.IsAutomaticUpdateAvailable && manualPackage.IsAutomaticUpdateAvailable == false;
		}

		/// <summary>
		/// One-sided check: only the automatic package's Compatibilities list is read. An explicit
		/// match wins, an explicit mismatch loses, and otherwise its ORIONPLATFORM requirement
		/// decides.
		/// </summary>
		private bool IsCompatibleDirectlyOrThroughOrionPlatform(ProductModel package1, ProductModel package2)
		{
			if (IsDirectlyCompatible(package1, package2))
			{
				return true;
			}

			if (IsDirectlyIncompatible(package1, package2))
			{
				return false;
			}

			return IsCompatibleThroughOrionPlatform(package1, package2);
		}

		private bool AreCompatibleDirectlyOrThroughPlatform(ProductModel package1, ProductModel package2)
		{
			// Same product id short-circuits before any version logic, so two versions of one
			// product count as compatible.
			if (package1.IsEqual(package2.Id))
			{
				return true;
			}

			// A hotfix is judged by the catalog product its self requirement points to, so its
			// base version's declarations apply.
			package1 = GetBaseVersionIfHotfixOrSelf(package1);
			package2 = GetBaseVersionIfHotfixOrSelf(package2);

			if (IsAutomaticAndManualPackage(package1, package2))
			{
				return IsCompatibleDirectlyOrThroughOrionPlatform(package1, package2);
			}

			if (IsAutomaticAndManualPackage(package2, package1))
			{
				return IsCompatibleDirectlyOrThroughOrionPlatform(package2, package1);
			}

			// Both directions are tested for compatibility before either for incompatibility. A
			// match declared on one side therefore outweighs a mismatch declared on the other.
			if (AreDirectlyCompatible(package1, package2))
			{
				return true;
			}

			if (AreDirectlyIncompatible(package1, package2))
			{
				return false;
			}

			// The mixed automatic/manual cases have already returned. Reaching here means both
			// packages or neither offer automatic update, so ORIONPLATFORM applies when both do
			// and CORE when neither does.
			if (package1.IsAutomaticUpdateAvailable || package2.IsAutomaticUpdateAvailable)
			{
				return AreCompatibleThroughPlatform(package1, package2, "ORIONPLATFORM");
			}

			return AreCompatibleThroughPlatform(package1, package2, "CORE");
		}

		private ProductModel GetBaseVersionIfHotfixOrSelf(ProductModel package)
		{
			if (package.IsHotfix())
			{
				var requirement = package.GetSelfRequirement();
				return productCatalogQueryProvider.Value.Find(requirement);
			}

			return package;
		}

		private bool IsCompatibleThroughOrionPlatform(ProductModel automaticPackage, ProductModel manualPackage)
		{
			var orionPlatform = GetMaxPlatformFromRequirements(automaticPackage, "ORIONPLATFORM");

			// An automatic package that requires no ORIONPLATFORM counts as compatible.
			return orionPlatform == null ||
				IsCompatibleThroughPlatform(orionPlatform, manualPackage);
		}

		/// <summary>
		/// Takes the highest version of platformId each package requires. When both have one, the
		/// higher platform is checked against the package that required the lower one. For example,
		/// if package1 needs platform 3.0 and package2 needs 2.0, platform 3.0 is checked against
		/// package2. On equal versions platform2 is checked against package1. If only one package
		/// has a platform, that platform is checked against the other package, and if neither has
		/// one the result is true.
		/// </summary>
		private bool AreCompatibleThroughPlatform(ProductModel package1, ProductModel package2, string platformId)
		{
			var platform1 = GetMaxPlatformFromRequirements(package1, platformId);
			var platform2 = GetMaxPlatformFromRequirements(package2, platformId);

			if (platform1 != null && platform2 != null)
			{
				var higherVersionPlatform = platform1.Version > platform2.Version ? platform1 : platform2;
				var lowerVersionPackage = platform1.Version > platform2.Version ? package2 : package1;
				return IsCompatibleThroughPlatform(higherVersionPlatform, lowerVersionPackage);
			}

			if (platform1 != null)
			{
				return IsCompatibleThroughPlatform(platform1, package2);
			}

			return platform2 == null || IsCompatibleThroughPlatform(platform2, package1);
		}

		/// <summary>
		/// Permissive: the package passes unless the platform's own list explicitly rules out its
		/// version. A missing entry counts as compatible.
		/// </summary>
		private bool IsCompatibleThroughPlatform(ProductModel platform, ProductModel package)
		{
			if (IsDirectlyCompatible(platform, package))
			{
				return true;
			}

			return !IsDirectlyIncompatible(platform, package);
		}

		/// <summary>
		/// Hotfix platform requirements are ignored. Null comes back when the package requires no
		/// version of platformId.
		/// </summary>
		private ProductModel GetMaxPlatformFromRequirements(ProductModel package, string platformId)
		{
			return requirementsProvider.GetAllRequirements(package)
				.Where(x => x.IsEqual(platformId) && x.IsHotfix() == false)
				.OrderByDescending(x => x.Version)
				.FirstOrDefault();
		}

		private bool AreDirectlyCompatible(ProductModel product1, ProductModel product2)
		{
			return IsDirectlyCompatible(product1, product2) || IsDirectlyCompatible(product2, product1);
		}

		private bool IsDirectlyCompatible(ProductModel sourceOfCompatibilities, ProductModel productToCheck)
		{
			// Null products or an empty list yield false, so missing information never counts as a
			// declared match.
			if (sourceOfCompatibilities == null || productToCheck == null)
			{
				return false;
			}

			if (sourceOfCompatibilities.Compatibilities.IsNullOrEmpty())
			{
				return false;
			}

			var productCompatibilities = GetDirectCompatibilities(sourceOfCompatibilities, productToCheck.Id);

			return productCompatibilities != null && IsProductCompatibleWithAnyVersion(productToCheck, productCompatibilities.Versions);
		}

		private bool AreDirectlyIncompatible(ProductModel product1, ProductModel product2)
		{
			return IsDirectlyIncompatible(product1, product2) || IsDirectlyIncompatible(product2, product1);
		}

		private bool IsDirectlyIncompatible(ProductModel sourceOfCompatibilities, ProductModel productToCheck)
		{
			// The same missing-information cases yield false here, so they never count as a
			// declared mismatch either.
			if (sourceOfCompatibilities == null || productToCheck == null)
			{
				return false;
			}

			if (sourceOfCompatibilities.Compatibilities.IsNullOrEmpty())
			{
				return false;
			}

			var productCompatibilities = GetDirectCompatibilities(sourceOfCompatibilities, productToCheck.Id);
			// A bundle with no entry of its own in the source's list is judged through the
			// products it requires.
			if (productCompatibilities == null && productToCheck.Type.IsBundle())
			{
				return IsBundleDirectlyIncompatible(sourceOfCompatibilities, productToCheck);
			}

			return productCompatibilities != null && !IsProductCompatibleWithAnyVersion(productToCheck, productCompatibilities.Versions);
		}

		/// <summary>
		/// Each bundle requirement is looked up by name in the source's list. A single requirement
		/// whose version falls outside its declared range makes the bundle incompatible.
		/// Requirements the source does not list are ignored.
		/// </summary>
		private bool IsBundleDirectlyIncompatible(ProductModel sourceOfCompatibilities, ProductModel bundleToCheck)
		{
			foreach (var requirement in bundleToCheck.Requirements)
			{
				var requirementCompatibilities = GetDirectCompatibilities(sourceOfCompatibilities, requirement.Name);
				if (requirementCompatibilities != null && !IsVersionWithinRange(requirement.Version, requirementCompatibilities.Versions))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Puts the lower version first and, on equal versions, the id that sorts first ignoring
		/// case. For example, (B 2.0, A 1.0) and (A 1.0, B 2.0) both give (A, 1.0, B, 2.0).
		/// </summary>
		private Tuple<string, Version, string, Version> CreateKey(ProductModel first, ProductModel second)
		{
			if (first.Version < second.Version)
			{
				return CreateKeyTuple(first, second);
			}

			if (first.Version > second.Version)
			{
				return CreateKeyTuple(second, first);
			}

			if (string.Compare(first.Id, second.Id, StringComparison.InvariantCultureIgnoreCase) <= 0)
			{
				return CreateKeyTuple(first, second);
			}

			return CreateKeyTuple(second, first);
		}

		private Tuple<string, Version, string, Version> CreateKeyTuple(ProductModel package1, ProductModel package2)
		{
			return Tuple.Create(package1.Id, package1.Version, package2.Id, package2.Version);
		}

		private bool SetCachedValue(Tuple<string, Version, string, Version> key, bool value)
		{
			// Indexer assignment overwrites any existing entry instead of throwing on a duplicate
			// key.
			cachedResults[key] = value;
			return value;
		}
	}
}
