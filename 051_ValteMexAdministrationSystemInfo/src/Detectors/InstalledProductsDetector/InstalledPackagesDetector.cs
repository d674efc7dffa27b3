/*
 * Builds the list of installed packages in three steps. It reads installed product models from the
 * modules cache and swaps each one for its newest installed hotfix model, if one is in the
 * catalog. It then asks every custom detector for virtual products derived from that list, and
 * merges the two lists. DetectInstalledPackages keeps one entry per product id, the one with the
 * highest version. DetectAllInstalledPackages keeps base products and their hotfixes side by side.
 * The private Log helpers sort a module missing from the catalog into an error or a warning, based
 * on the catalog entry's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
	public class InstalledPackagesDetector : IInstalledPackagesDetector
	{
		private readonly IInstalledModulesCache installedModulesCache;
		private readonly IInstalledPatchesDetector installedPatchesDetector;
		private readonly ILogger log;
		private readonly IProductCatalogProvider productCatalogProvider;
		private readonly IInstalledProductCustomDetector[] installedProductCustomDetectors;

		/// <summary>
		/// Every collaborator except the logger factory goes through Require.NotNull, and the
		/// logger is created for the runtime type of this instance.
		/// </summary>
		public InstalledPackagesDetector(IInstalledModulesCache installedModulesCache, IProductCatalogProvider productCatalogProvider, IInstalledPatchesDetector installedPatchesDetector, IInstalledProductCustomDetector[] installedProductCustomDetectors, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(installedModulesCache, "installedModulesCache");
			Require.NotNull(productCatalogProvider, "productCatalogProvider");
			Require.NotNull(installedPatchesDetector, "installedPatchesDetector");
			Require.NotNull(installedProductCustomDetectors, "installedProductCustomDetectors");
			this.installedModulesCache = installedModulesCache;
			this.productCatalogProvider = productCatalogProvider;
			this.installedPatchesDetector = installedPatchesDetector;
			this.installedProductCustomDetectors = installedProductCustomDetectors;
			log = loggerFactory.Invoke(GetType());
		}

		public IReadOnlyList<ProductModel> DetectInstalledPackages(IProductModelSelector productModelSelector)
		{
			IEnumerable<ProductModel> installedProductModels = GetInstalledProductModels(productModelSelector);
			// The ?? keeps the base model when IncludeInstalledHotfixes returns null, because no
			// installed patch resolves to a catalog model. ToArray fixes the list so that the
			// custom detectors and the merge see the same models.
			ProductModel[] detectedValidModules = installedProductModels.Select(m => IncludeInstalledHotfixes(m, productModelSelector, installedPatchesDetector) ?? m).ToArray();
			List<ProductModel> installedVirtualProducts = installedProductCustomDetectors.SelectMany(x => x.GetCustomProducts(detectedValidModules)).ToList();
			log.Info("Installed virtual packages: " + installedVirtualProducts.ToIdVersionString());
			// Virtual products are merged with the detected modules by id, so a virtual product
			// with a higher version replaces a detected module that has the same id.
			return MergeDetectedModulesAndVirtualProducts(detectedValidModules, installedVirtualProducts).ToList()
				.AsReadOnly();
		}

		public IReadOnlyList<ProductModel> DetectAllInstalledPackages(IProductModelSelector productModelSelector)
		{
			List<ProductModel> detectedProducts = GetInstalledProductModels(productModelSelector).ToList();
			// Only products that have a resolvable hotfix contribute here, because null results
			// are filtered out, so this sequence holds hotfix models only.
			IEnumerable<ProductModel> detectedHotfixes = detectedProducts.Select(m => IncludeInstalledHotfixes(m, productModelSelector, installedPatchesDetector)).Where(hf => hf != null);
			// Union drops duplicates under ProductModel's own equality, so each base product stays
			// and its hotfix model is added after it rather than replacing it.
			List<ProductModel> detectedProductsWithHfs = detectedProducts.Union(detectedHotfixes).ToList();
			List<ProductModel> installedVirtualProducts =
				installedProductCustomDetectors.SelectMany(x => x.GetCustomProducts(detectedProductsWithHfs)).ToList();
			log.Info("Installed virtual packages: " + installedVirtualProducts.ToIdVersionString());
			return detectedProductsWithHfs.Union(installedVirtualProducts).ToList().AsReadOnly();
		}

		private static IEnumerable<ProductModel> MergeDetectedModulesAndVirtualProducts(ProductModel[] detectedValidModules, IEnumerable<ProductModel> installedVirtualProducts)
		{
			// Ids are grouped case-insensitively, so "NPM" 2023.1 and "npm" 2023.2 form one group,
			// and MaxBy keeps the 2023.2 entry.
			IEnumerable<IGrouping<string, ProductModel>> products = detectedValidModules.Concat(installedVirtualProducts).GroupBy(x => x.Id, StringComparer.InvariantCultureIgnoreCase);
			return products.Select(grouping => grouping.MaxBy(x => x.Version));
		}

		private void LogUnknownModule(IProductModelSelector productModelSelector, OrionModule module, List<OrionModule> invalidModules)
		{
			// Takes the lowest-version catalog entry that matches the module name, so the product
			// type can be read even though the module's own version is not in the catalog.
			ProductModel productOnlyById = productCatalogProvider.GetProductCatalogModel().Catalog.Where(i => i.IsEqual(module.ModuleName)).OrderBy(element => element.Version).FirstOrDefault();
			if (productOnlyById != null)
			{
				// Products that are not components or opkgs are added to the caller's invalid list
				// and logged as errors, while components and opkgs only produce a warning.
				if (!productOnlyById.Type.IsComponentOrOpkg())
				{
					LogProductDetectedWithoutVersion(invalidModules, module, productOnlyById);
				}
				else
				{
					LogComponentDetectedWithoutVersion(productModelSelector, module, productOnlyById);
				}
			}
			else
			{
				log.Warn("Module " + module.ModuleName + " is unknown. Installation will progress.");
			}
		}

		private void LogProductDetectedWithoutVersion(List<OrionModule> invalidModules, OrionModule module, ProductModel productOnlyById)
		{
			// The module is added to the list the caller owns, and the caller sees it after this
			// returns.
			invalidModules.Add(module);
			log.Error($"Module {module.ModuleName} of type {productOnlyById.Type} was not found in product catalog. Installation is stopped.");
		}

		private void LogComponentDetectedWithoutVersion(IProductModelSelector productModelSelector, OrionModule module, ProductModel productOnlyById)
		{
			// The lookup version keeps only major and minor, so a module at 2023.4.1234 is looked
			// up as 2023.4, after EnsureTrailingZeros has been applied.
			Version moduleCatalogVersion = new Version(module.Version.Major, module.Version.Minor).EnsureTrailingZeros();
			// Version.Build is -1 when no build part was given. The && stops the catalog lookup
			// when the build is not positive, and the plain not-found warning is logged instead.
			if (module.Version.Build > 0 && productModelSelector.GetProductModel(module.ModuleName, moduleCatalogVersion) != null)
			{
				log.Warn($"Module {module.ModuleName} {module.Version} of type {productOnlyById.Type} was found in catalog with version {moduleCatalogVersion}. Installation will progress.");
			}
			else
			{
				log.Warn($"Module {module.ModuleName} of type {productOnlyById.Type} was not found in product catalog. Installation will progress.");
			}
		}

		private static ProductModel IncludeInstalledHotfixes(ProductModel input, IProductModelSelector productModelSelector, IInstalledPatchesDetector patchesDetector)
		{
			// A null input gives a null result, which both callers treat as "no hotfix".
			if (input == null)
			{
				return null;
			}
			// Each patch code is parsed with new Guid, which throws on a malformed string. Codes
			// that map to no catalog model are dropped, and the model with the highest version is
			// returned, or null if none remains.
			return patchesDetector.GetInstalledPatches(input.ProductCode).Where(patch => patch != null).Select(patch => productModelSelector.GetProductModel(new Guid(patch.PatchCode))).Where(hotFix => hotFix != null).OrderByDescending(hotFix => hotFix.Version)
				.FirstOrDefault();
		}

		private IEnumerable<ProductModel> GetInstalledProductModels(IProductModelSelector productModelSelector)
		{
			return installedModulesCache.GetInstalledModules();
		}
	}
}
