/*
 * Collects installer repository addresses for selected products. Each selected product is looked
 * up in the product catalog by ID and version, and the repository of its first installer is taken.
 * The catalog is fetched once per call and turned into an array, which every lookup then scans.
 * Products missing from the catalog add nothing, while a matched product without a repository adds
 * a null entry and logs a warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Logging;

namespace ValteMex.Administration.UpdatePathResolver
{
	internal class InstallerRepositoriesProvider : IInstallerRepositoriesProvider
	{
		private readonly IProductCatalogProvider productCatalogProvider;
		private readonly Log logger = new Log();

		public InstallerRepositoriesProvider(IProductCatalogProvider productCatalogProvider)
		{
			Require.NotNull(productCatalogProvider, "productCatalogProvider");

			this.productCatalogProvider = productCatalogProvider;
		}

		public Uri[] GetRepositoryLinks(IReadOnlyCollection<SelectedProduct> selectedProducts)
		{
			// An empty selection returns at once without loading the catalog.
			if (!selectedProducts.Any())
			{
				return Enumerable.Empty<Uri>().ToArray();
			}

			var productCatalog = this.productCatalogProvider.GetProductCatalogModel().Catalog.ToArrayIfNeeded();
			return selectedProducts
				.SelectMany(selectedProduct => this.ExtractLinksForProduct(selectedProduct, productCatalog))
				.ToArray();
		}

		private IEnumerable<Uri> ExtractLinksForProduct(SelectedProduct selectedProduct, ProductModel[] products)
		{
			var matchingProduct = products.FirstOrDefault(productModel => IsProductMatching(selectedProduct, productModel));
			if (matchingProduct == null)
			{
				yield break;
			}
			
			Uri repositoryLink = null;
			// Only the first installer is consulted; a product with no installers is handled like
			// one without a repository.
			var productModelInstaller = matchingProduct.Installers.FirstOrDefault();
			if (productModelInstaller != null)
			{
				repositoryLink = productModelInstaller.Repository;
			}

			if (repositoryLink == null)
			{
				this.logger.WarnFormat("Cannot find repository for product with ID {0}, version {1}", selectedProduct.ProductId, selectedProduct.Version);
			}

			yield return repositoryLink;
		}

		private static bool IsProductMatching(SelectedProduct selectedProduct, ProductModel productModel)
		{
			// IDs match regardless of case; versions match only when CompareTo reports equality.
			return StringComparer.InvariantCultureIgnoreCase.Equals(selectedProduct.ProductId, productModel.Id)
				&& productModel.Version.CompareTo(selectedProduct.Version) == 0;
		}
	}
}
