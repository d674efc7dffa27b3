/*
 * Decides whether an update path must also raise installed modules to fixed baseline versions, and
 * if so lists them. Each calculated reference is resolved in order to a product model, and two
 * checks run on that list. If either check holds, each installed product and component found in
 * DesiredManualVersions is returned at the higher of its installed and desired version; otherwise
 * the result is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver
{
	public class ManualStepBaseLineProvider : IManualStepBaseLineProvider
	{
		private readonly ICurrentSetupInfo currentSetupInfo;
		private readonly IProductModelProvider productModelProvider;

		public ManualStepBaseLineProvider(ICurrentSetupInfo currentSetupInfo, IProductModelProvider productModelProvider)
		{
			Require.NotNull(currentSetupInfo, "currentSetupInfo");
			Require.NotNull(productModelProvider, "productModelProvider");

			this.currentSetupInfo = currentSetupInfo;
			this.productModelProvider = productModelProvider;
		}

		public IReadOnlyCollection<PackageReference> GetLatestManualProductsToInstall(IEnumerable<PackageReference> calculatedProductsToUpdate)
		{
			var calculatedPackages = calculatedProductsToUpdate.Select(x => this.productModelProvider.GetProductModel(x)).ToList();
			if (IsManualAfterAutomatic(calculatedPackages) || this.HasAutomaticMultiStep(calculatedPackages))
			{
				return this.GetPackagesMissingForLatestManualSetup().ToList();
			}

			return new PackageReference[0];
		}

		private IEnumerable<PackageReference> GetPackagesMissingForLatestManualSetup()
		{
			foreach (var product in this.currentSetupInfo.Products.Union(this.currentSetupInfo.Components))
			{
				System.Version desiredVersion;
				if (DesiredManualVersions.TryGetValue(product.Id, out desiredVersion))
				{
					var version = product.Version < desiredVersion ? desiredVersion : product.Version;
					yield return new PackageReference(product.Id, version);
				}
			}
		}

		private bool HasAutomaticMultiStep(List<ProductModel> packages)
		{
			// Repeated models are dropped first, so this holds only when two or more distinct
			// automatic models that are not hotfix-only share an Id, such as two automatic steps
			// of one product.
			return packages.Where(product => product.Stage != ProductStage.VersionOrHotfixReleaseOnly && product.IsAutomaticUpdateAvailable)
				.Distinct()
				.GroupBy(product => product.Id)
				.Any(group => group.Count() > 1);
		}

		private static bool IsManualAfterAutomatic(List<ProductModel> packages)
		{
			var automaticProductIndex = FindAutomaticProductIndex(packages);
			// Packages before the first automatic product do not count: [manual, automatic
			// product, manual] gives indexes 1 and 2 and so true, while [manual, automatic
			// product] gives -1 from the second search.
			return automaticProductIndex >= 0 && FindManualProductIndexAfterAutomatic(packages, automaticProductIndex) > 0;
		}

		private static int FindAutomaticProductIndex(List<ProductModel> packages)
		{
			return packages.FindIndex(x => x.IsAutomaticUpdateAvailable && x.Type.IsProduct());
		}

		private static int FindManualProductIndexAfterAutomatic(List<ProductModel> chain, int automaticProductIndex)
		{
			// The search starts after the automatic product, so a hit is at least 1 and a miss is
			// -1; starting at Count, when the automatic product is last, is allowed and returns
			// -1.
			return chain.FindIndex(automaticProductIndex + 1, x => !x.IsAutomaticUpdateAvailable);
		}

		/// <summary>
		/// Keys compare without regard to case, so product IDs in any casing still match.
		/// </summary>
		public static Dictionary<string, System.Version> DesiredManualVersions { get; } = new Dictionary<string, System.Version>(StringComparer.InvariantCultureIgnoreCase)
		{
			{ "SAM", System.Version.Parse("6.2.4.0")},
			{ "IPAM", System.Version.Parse("4.3.2.0")},
			{ "NCM", System.Version.Parse("7.5.0.0")},
			{ "NPM", System.Version.Parse("12.0.0.0")},
			{ "NTA", System.Version.Parse("4.2.0.0")},
			{ "WPM", System.Version.Parse("2.2.0.0")},
			{ "SRM", System.Version.Parse("6.3.0.0") },
			{ "TOOLSETWEB", System.Version.Parse("11.0.3.0")},
			{ "UDT", System.Version.Parse("3.2.3.0")},
			{ "VMAN", System.Version.Parse("6.3.2.0")},
			{ "VIM", System.Version.Parse("2.1.2.0")},
			{ "VNQM", System.Version.Parse("4.2.4.0")},
			{ "CORE", System.Version.Parse("2016.1.0.0")}
		};
	}
}
