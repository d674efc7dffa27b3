/*
 * Trims the products offered for fresh install so that each one is compatible with the set of
 * products the machine will have after the selected updates, and returns them together with the
 * matching selections. That target set is the installed products with each updated one swapped for
 * its update package, plus the newest hotfix of every requirement of an updated bundle. A fresh
 * product that fails the compatibility checker against the target set is replaced by the newest
 * lower catalog version that passes, and the matching selection is re-versioned to it. Decisions
 * are collected in the logBuffer field, which is cleared at the start of each GetCompatible call
 * and written as one log message at its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver;
using Version = System.Version;

namespace ValteMex.Administration.UpdateEngine
{
	public class ProductsToInstallCompatibilityProvider : IProductsToInstallCompatibilityProvider
	{
		private readonly IFilteredCatalogPackagesProvider packagesProvider;
		private readonly IProductsCompatibilityChecker compatibilityChecker;
		private readonly ICurrentSetupInfo setupInfo;
		private readonly ILogger logger;
		/// <summary>
		/// Instance state shared by GetCompatible and the logging overload of IsCompatibleWith.
		/// </summary>
		private readonly StringBuilder logBuffer = new StringBuilder();

		public ProductsToInstallCompatibilityProvider(
			IFilteredCatalogPackagesProvider packagesProvider,
			IProductsCompatibilityChecker compatibilityChecker,
			ICurrentSetupInfo setupInfo,
			Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(packagesProvider, nameof(packagesProvider));
			Require.NotNull(compatibilityChecker, nameof(compatibilityChecker));
			Require.NotNull(setupInfo, nameof(setupInfo));

			this.packagesProvider = packagesProvider;
			this.compatibilityChecker = compatibilityChecker;
			this.setupInfo = setupInfo;

			logger = loggerFactory(GetType());
		}

		public (IReadOnlyCollection<SelectedProduct> installsAndUpdates, IReadOnlyCollection<ProductListItem> productsAvailableToInstall)
			GetCompatible(IList<SelectedProduct> installsAndUpdates, IEnumerable<ProductListItem> productsAvailableToInstall)
		{
			// The updates, including added hotfixes, seed compatibleList, so the result keeps
			// every update. Non-update selections survive only when their product id also appears
			// in productsAvailableToInstall and a compatible version is found.
			var updates = GetUpdates(installsAndUpdates).ToArrayIfNeeded();
			var targetUpdates = GetTargetUpdates(updates);
			var compatibleList = new List<SelectedProduct>(updates);
			var productsToInstall = new List<ProductListItem>();

			logBuffer.Clear();
			logBuffer.AppendLine("Compatibility check for products available to install.");
			foreach (var freshProduct in productsAvailableToInstall)
			{
				if (IsCompatibleWith(freshProduct, targetUpdates))
				{
					productsToInstall.Add(freshProduct);
					var productToInstall = FindProduct(freshProduct.Id, installsAndUpdates);
					if (productToInstall != null)
					{
						// Versions are compared as strings. For example, a selection at 2.0 with
						// "2.1" offered becomes a new selection at 2.1 with the offered display
						// version.
						if (productToInstall.Version.ToString() != freshProduct.Version)
						{
							var newSelectedProduct = CloneWithNewVersion(productToInstall, new Version(freshProduct.Version), freshProduct.DisplayVersion);
							compatibleList.Add(newSelectedProduct);
						}
						else
						{
							compatibleList.Add(productToInstall);
						}
					}
				}
				else
				{
					// The failing line written by IsCompatibleWith has no line break, so the text
					// appended below finishes that same log line.
					var compatible = GetCompatibleFreshProduct(freshProduct, targetUpdates);
					if (compatible != null)
					{
						logBuffer.AppendLine($" Found compatible version: {compatible.Version}");
						// The offered list item and the matching selection are both rewritten to
						// the older compatible version.
						productsToInstall.Add(CloneWithNewVersion(freshProduct, compatible));
						var productToInstall = FindProduct(freshProduct.Id, installsAndUpdates);
						if (productToInstall != null)
						{
							compatibleList.Add(CloneWithNewVersion(productToInstall, compatible.Version, compatible.DisplayVersion));
						}
					}
					else
					{
						logBuffer.AppendLine($" Compatible version not found.");
					}
				}
			}
			logger.Info(logBuffer.ToString());
			return (compatibleList, productsToInstall);
		}

		private static SelectedProduct CloneWithNewVersion(SelectedProduct selectedForInstall, Version version, string displayVersion)
		{
			return new SelectedProduct
			{
				ProductId = selectedForInstall.ProductId,
				Version = version,
				DisplayVersion = displayVersion,
				Name = selectedForInstall.Name,
				IsMandatory = selectedForInstall.IsMandatory,
				HasBeenSelectedBySystem = selectedForInstall.HasBeenSelectedBySystem,
				ProductToUpdate = selectedForInstall.ProductToUpdate
			};
		}

		private static ProductListItem CloneWithNewVersion(ProductListItem productToInstall, ProductModel compatible)
		{
			return new ProductListItem
			{
				Id = productToInstall.Id,
				Name = productToInstall.Name,
				Version = compatible.Version.ToString(),
				DisplayVersion = compatible.DisplayVersion,
				IsSelected = productToInstall.IsSelected,
				IsRequired = productToInstall.IsRequired,
				ReleaseNotes = productToInstall.ReleaseNotes,
				ProductInfo = productToInstall.ProductInfo,
				MinimalRequirements = productToInstall.MinimalRequirements,
				Stage = productToInstall.Stage,
				IsHidden = productToInstall.IsHidden,
				IsDisabled = productToInstall.IsDisabled
			};
		}

		private IReadOnlyCollection<ProductModel> GetTargetUpdates(IEnumerable<SelectedProduct> updates)
		{
			// Each update's package is looked up by id and version in the filtered catalog.
			var updatedPackages = updates.Select(x => packagesProvider.Find(x.ProductId, x.Version)).ToList();
			// Installed products not matched by IsEqual against any updated package are kept, and
			// the updated packages are added. For example, with installed A 1.0 and B 1.0 and an
			// update of A to 2.0, the target set is B 1.0 and A 2.0.
			return setupInfo.Products
				.Where(x => updatedPackages.Any(u => u.IsEqual(x.Id)) == false)
				.ToList()
				.Union(updatedPackages)
				.ToList();
		}

		private ProductModel GetProductModel(SelectedProduct selectedProduct)
		{
			return packagesProvider.Find(selectedProduct.ProductId, selectedProduct.Version);
		}

		private ICollection<SelectedProduct> GetUpdates(IEnumerable<SelectedProduct> installsAndUpdates)
		{
			// Only selections flagged ProductToUpdate count as updates.
			var updates = installsAndUpdates.Where(x => x.ProductToUpdate).ToList();
			// For every bundle among the updates, each of its requirements is expanded to its
			// newest hotfix.
			foreach (var package in updates
				.Select(GetProductModel).ToArrayIfNeeded().Where(m => m.IsBundle()).ToArrayIfNeeded()
				.Select(b => b.Requirements).ToArrayIfNeeded())
			{
				foreach (var hotfix in package)
				{
					// The requirement itself is appended to its hotfixes, so First always has an
					// element. For example, C 1.0 with hotfixes 1.0.1 and 1.0.2 yields 1.0.2.
					var newestHotfix = packagesProvider.FindHotfixes(hotfix).Select(model => model.ToPackageReference()).Append(hotfix)
						.OrderByDescending(hf => hf.Version).First();
					// The added selection carries only the name and version, with the remaining
					// arguments null or false.
					updates.Add(new SelectedProduct(newestHotfix.Name, newestHotfix.Version, null, false, false, false, null));
				}
			}

			return updates;
		}

		private static SelectedProduct FindProduct(string id, IEnumerable<SelectedProduct> allProducts)
		{
			// Ids match case-insensitively under the invariant culture, and the first match wins.
			return allProducts.FirstOrDefault(x => string.Equals(x.ProductId, id, System.StringComparison.InvariantCultureIgnoreCase));
		}

		private ProductModel GetCompatibleFreshProduct(ProductListItem freshProduct, IEnumerable<ProductModel> updates)
		{
			return GetOrderedVersions(freshProduct.Id, new Version(freshProduct.Version))
				.FirstOrDefault(x => IsCompatibleWith(x, updates));
		}

		private IEnumerable<ProductModel> GetOrderedVersions(string id, Version version)
		{
			// Only strictly lower versions are returned, newest first, so the offered version is
			// never re-checked and a higher version is never picked.
			return packagesProvider.Find(id).Where(x => x.Version < version).OrderByDescending(p => p.Version);
		}

		/// <summary>
		/// Unlike the ProductModel overload, this overload logs which target products fail the
		/// check.
		/// </summary>
		private bool IsCompatibleWith(ProductListItem freshProduct, IEnumerable<ProductModel> updates)
		{
			var package = packagesProvider.Find(freshProduct.Id, new Version(freshProduct.Version));

			var incompatibleWith = GetIncompatibleUpdates(package, updates).ToList();
			if (incompatibleWith.Any())
			{
				logBuffer.Append(freshProduct.Id + ":" + freshProduct.Version + $" is not compatible with {incompatibleWith.ToIdVersionString()}.");
				return false;
			}

			return true;
		}

		private IEnumerable<ProductModel> GetIncompatibleUpdates(ProductModel package, IEnumerable<ProductModel> updates)
		{
			return updates.Where(p => compatibilityChecker.AreProductsCompatible(package, p) == false);
		}

		private bool IsCompatibleWith(ProductModel package, IEnumerable<ProductModel> packages)
		{
			// Returns true for an empty target set.
			return packages.All(p => compatibilityChecker.AreProductsCompatible(package, p));
		}
	}
}
