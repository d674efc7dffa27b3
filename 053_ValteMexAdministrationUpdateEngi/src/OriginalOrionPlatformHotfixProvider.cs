/*
 * Caches, for every product in a catalog, the highest-version Orion platform it depends on, keyed
 * by product id joined with version, and later answers which platform the selected products
 * originally required. CacheOriginalVersionsOfOrionPlatformForProducts has to run first: until
 * then the mapping is empty and GetOriginalOrionPlatformFromSelectedProducts returns null.
 * GetOrionPlatform walks requirements recursively through the catalog query provider, and both
 * lookups keep the highest version among their matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdateEngine
{
    public class OriginalOrionPlatformHotfixProvider : IOriginalOrionPlatformHotfixProvider
    {
        private Dictionary<string, ProductModel> orionPlatformMapping = new Dictionary<string, ProductModel>();
        private ProductCatalogQueryProvider modelProvider = new ProductCatalogQueryProvider(Enumerable.Empty<ProductModel>().AsReadOnly());

        public ProductModel GetOriginalOrionPlatformFromSelectedProducts(IReadOnlyCollection<SelectedProduct> selectedProducts)
        {
            return selectedProducts
                .Select(product =>
                {
                    // Selected products that were never cached, or were cached with no platform,
                    // both yield null and are dropped by the filter below.
                    if (orionPlatformMapping.TryGetValue(CreateKey(product), out var result))
                        return result;

                    return null;
                })
                .Where(platform => platform != null)
                .OrderByDescending(platform => platform.Version)
                .FirstOrDefault();
        }

        public void CacheOriginalVersionsOfOrionPlatformForProducts(ProductCatalogModel productCatalog)
        {
            // The query provider is replaced before the mapping is built because GetOrionPlatform
            // resolves requirements through it via GetModel.
            modelProvider = new ProductCatalogQueryProvider(productCatalog.Catalog.AsReadOnly());
            // ToDictionary throws if two catalog entries share the same id and version; values may
            // be null for products with no platform dependency.
            orionPlatformMapping = productCatalog.Catalog.ToDictionary(CreateKey, GetOrionPlatform);
        }

        private ProductModel GetOrionPlatform(ProductModel model)
        {
            // Recursion ends at a platform product itself, and a product without requirements
            // yields null.
            if (model.IsOrionPlatform())
                return model;
            if (model.Requirements.IsNullOrEmpty())
                return null;

            return model
                .Requirements
                .Select(requirement =>
                {
                    // GetModel may return null for a requirement not in the catalog; such
                    // requirements are skipped.
                    ProductModel required = GetModel(requirement);
                    ProductModel result = required == null ? null : GetOrionPlatform(required);

                    return result;
                })
                .Where(result => result != null)
                .OrderByDescending(result => result.Version)
                .FirstOrDefault();
        }
        
        private ProductModel GetModel(PackageReference reference)
        {
            return modelProvider.Find(reference);
        }

        private string CreateKey(SelectedProduct model)
        {
            return CreateKey(model.ProductId, model.Version);
        }

        private string CreateKey(ProductModel model)
        {
            return CreateKey(model.Id, model.Version);
        }

        private string CreateKey(string id, Version version)
        {
            // The key is plain concatenation of id and the version's string form, so id ABC at
            // version 1.2 gives ABC1.2.
            return id + version;
        }

    }
}
