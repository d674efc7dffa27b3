/*
 * Expands products into all their transitive requirements. Each PackageReference is resolved
 * through a catalog query provider that is built lazily from the whole product catalog and reset
 * through the refresh service. A selector decides which references are followed: plain
 * requirements, requirements plus chosen feature packages, or requirements plus every feature.
 * Single-product calls return a list that starts with the product itself, then appends each
 * product's resolved requirements as a group before recursing into each one. No visited set is
 * kept, so a requirement reached by two paths appears twice. The multi-product overloads collapse
 * such repeats with a HashSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.DataProviders
{
    public class RequirementsProvider : IRequirementsProvider
    {
        private readonly ResetableLazy<IProductCatalogQueryProvider> catalogQueryProvider;

        public RequirementsProvider(IRefreshService refreshService, IProductCatalogProvider productCatalogProvider, IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory)
        {
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(productCatalogQueryProviderFactory, nameof(productCatalogQueryProviderFactory));

            // The catalog is copied into an array once per lazy evaluation, and the factory builds
            // the query provider over that snapshot.
            this.catalogQueryProvider = new ResetableLazy<IProductCatalogQueryProvider>(
                refreshService, () => productCatalogQueryProviderFactory.Create(productCatalogProvider.GetProductCatalogModel().Catalog.ToArray()));
        }

        public IEnumerable<ProductModel> GetAllRequirements(ProductModel productModel)
        {
            return GetAllRequirementsBySelector(productModel, product => product.Requirements);
        }

        public IEnumerable<ProductModel> GetAllRequirements(IEnumerable<ProductModel> packages)
        {
            // The HashSet uses ProductModelEqualityComparer to merge duplicates within one
            // product's expansion and across products. Its enumeration order is not the order of
            // discovery.
            return new HashSet<ProductModel>(packages.SelectMany(GetAllRequirements), ProductModelEqualityComparer.Instance);
        }

        public IEnumerable<ProductModel> GetAllRequirementsWithSelectedFeatures(ProductModel productModel, IEnumerable<string> selectedFeatures)
        {
            return GetAllRequirementsBySelector(productModel, product => SelectRequirementsAndSelectedFeatures(product, selectedFeatures));
        }

        public IEnumerable<ProductModel> GetAllRequirementsWithAllFeatures(ProductModel productModel)
        {
            return GetAllRequirementsBySelector(productModel, ProductModelExtensions.GetRequirementsAndFeatures);
        }

        public IEnumerable<ProductModel> GetAllRequirementsWithAllFeatures(IEnumerable<ProductModel> packages)
        {
            return new HashSet<ProductModel>(packages.SelectMany(GetAllRequirementsWithAllFeatures), ProductModelEqualityComparer.Instance);
        }

        private IEnumerable<ProductModel> GetAllRequirementsBySelector(ProductModel productModel, Func<ProductModel, IEnumerable<PackageReference>> selectRequirements)
        {
            // The starting product always heads the result, even when it has no requirements.
            var productList = new List<ProductModel>{productModel};
            UnwrapRequirements(productModel, productList, selectRequirements);
            return productList;
        }

        private static IEnumerable<PackageReference> SelectRequirementsAndSelectedFeatures(ProductModel product, IEnumerable<string> selectedFeatures)
        {
            // Features are matched by package name without regard to case. For example, a selected
            // "Reporting" matches a feature whose package is named "reporting".
            var packages = product.Features
                .Where(feature => selectedFeatures.Contains(feature.Package.Name, StringComparer.InvariantCultureIgnoreCase))
                .Select(feature => feature.Package);
            return product.Requirements.Concat(packages);
        }

        private void UnwrapRequirements(ProductModel productModel, List<ProductModel> requirements, Func<ProductModel, IEnumerable<PackageReference>> selectRequirements)
        {
            // Recursive calls receive only resolved requirements, so this guard matters for a null
            // top-level product. That call returns a one-element list holding null.
            if (productModel == null)
                return;

            foreach (var req in GetRequirements(productModel, selectRequirements, requirements))
            {
                UnwrapRequirements(req, requirements, selectRequirements);
            }
        }

        private ProductModel[] GetRequirements(ProductModel productModel, Func<ProductModel, IEnumerable<PackageReference>> selectRequirements, List<ProductModel> requirements)
        {
            // ToArray resolves each reference once, so the same objects are appended to the shared
            // list and recursed into. Unresolved references are dropped by WhereNotNull.
            var resultRequirements = selectRequirements(productModel).Select(GetProductVersion).WhereNotNull().ToArray();

            requirements.AddRange(resultRequirements);
            return resultRequirements;
        }

        private ProductModel GetProductVersion(PackageReference packageReference)
        {
            // The first call builds the query provider from the catalog, and later calls reuse it
            // until a reset.
            return catalogQueryProvider.Value.Find(packageReference);
        }
    }
}
