/*
 * Supplies the product and component version ranges that the custom-package build reads, and
 * caches them until the refresh service calls Reset. On a scalability engine, the ranges come from
 * the packages reported by the main poller detector. Each package is looked up in the unfiltered
 * catalog to decide whether it is a product or bundle versus a component, and is pinned to its
 * exact version. On any other server, both lists are empty. The cache is filled lazily under the
 * refresh lock, and a reference missing from the catalog aborts the build with
 * PackageNotFoundException.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders.Exceptions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
	public class CustomPackagesVersionsProvider : ICustomPackagesVersionsProvider, IResetable
	{
		private readonly IRefreshService refreshService;
		private readonly IOptions options;
		private readonly IPackageVersionParser packageVersionParser;
		private readonly IMainPollerPackagesDetector mainPollerPackagesDetector;
		private readonly IUnfilteredCatalogPackagesProvider productCatalogQueryProvider;

		private CustomPackagesVersions customPackages;

		public IEnumerable<PackageVersionRange> ProductVersionRanges => this.CustomPackages.ProductsVersions;

		public IEnumerable<PackageVersionRange> ComponentVersionRanges => this.CustomPackages.ComponentsVersions;

		public CustomPackagesVersionsProvider(
			IRefreshService refreshService,
			IOptions options,
			IPackageVersionParser packageVersionParser,
			IMainPollerPackagesDetector mainPollerPackagesDetector,
			IProductCatalogProvider catalogProvider,
			IUnfilteredCatalogPackagesProvider productCatalogQueryProvider)
		{
			Require.NotNull(refreshService, nameof(refreshService));
			Require.NotNull(options, nameof(options));
			Require.NotNull(packageVersionParser, nameof(packageVersionParser));
			Require.NotNull(mainPollerPackagesDetector, nameof(mainPollerPackagesDetector));
			Require.NotNull(catalogProvider, nameof(catalogProvider));
			Require.NotNull(productCatalogQueryProvider, nameof(productCatalogQueryProvider));

			this.refreshService = refreshService;
			this.options = options;
			this.packageVersionParser = packageVersionParser;
			this.mainPollerPackagesDetector = mainPollerPackagesDetector;
			this.productCatalogQueryProvider = productCatalogQueryProvider;

			this.refreshService.Subscribe(this);
		}

		public void Reset(RefreshType type)
		{
			customPackages = null;
		}

		private CustomPackagesVersions CustomPackages
		{
			get
			{
				using (this.refreshService.LockRefresh())
				{
					// A failed build leaves the field null, so the next read tries again.
					return this.customPackages ?? (this.customPackages = InitializeCustomPackagesVersions());
				}
			}
		}

		private CustomPackagesVersions InitializeCustomPackagesVersions()
		{
			// Elsewhere both lists are empty, so the downstream range loops select no custom
			// packages.
			if (this.mainPollerPackagesDetector.IsScalabilityEngine)
			{
				return GetPackagesFromMainServer();
			}

			return new CustomPackagesVersions();
		}

		private CustomPackagesVersions GetPackagesFromMainServer()
		{
			IReadOnlyList<PackageReference> packages = this.mainPollerPackagesDetector.Packages;

			var products = new List<PackageVersionRange>();
			var components = new List<PackageVersionRange>();
			foreach (PackageReference package in packages)
			{
				ProductModel productModel = this.FindModel(package);
				PackageVersionRange packageVersionRange = ToPackageVersionRange(package);
				// Anything that is not a product or bundle, a component for example, goes into the
				// components list.
				if (productModel.Type.IsProductOrBundle())
				{
					products.Add(packageVersionRange);
				}
				else
				{
					components.Add(packageVersionRange);
				}
			}

			return new CustomPackagesVersions(products, components);
		}

		private static PackageVersionRange ToPackageVersionRange(PackageReference packageReference)
		{
			// Min and Max are both the reported version, so 2.3.1 becomes the range 2.3.1..2.3.1.
			// This exact pin lets non-default-branch catalog entries match downstream.
			return new PackageVersionRange(packageReference.Name, packageReference.Version, packageReference.Version);
		}

		private ProductModel FindModel(PackageReference packageReference)
		{
			ProductModel productModel = this.productCatalogQueryProvider.Find(packageReference);
			if (productModel == null)
			{
				throw new PackageNotFoundException($"Package [{packageReference.Name}:{packageReference.Version}] from main server was not found in Product Catalog.");
			}

			return productModel;
		}

		private class CustomPackagesVersions
		{
			/// <summary>
			/// Empty lists rather than null, so consumers can enumerate them without checks.
			/// </summary>
			public CustomPackagesVersions()
			{
				ProductsVersions = new List<PackageVersionRange>();
				ComponentsVersions = new List<PackageVersionRange>();
			}

			public CustomPackagesVersions(
				IEnumerable<PackageVersionRange> productsVersions,
				IEnumerable<PackageVersionRange> componentsVersions)
			{
				ProductsVersions = productsVersions;
				ComponentsVersions = componentsVersions;
			}

			public IEnumerable<PackageVersionRange> ProductsVersions { get; }

			public IEnumerable<PackageVersionRange> ComponentsVersions { get; }
		}
	}
}
