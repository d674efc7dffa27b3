/*
 * Picks the product catalog entry for an MSI product code. It keeps entries with that code whose
 * type is a product, bundle or component and that are not hotfixes, then returns the one with the
 * highest Version, or null when none match.
 */
using System;
using System.Linq;

using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class MsiModuleProductModelSelector : IMsiModuleProductModelSelector
    {
        private readonly IProductCatalogProvider productCatalogProvider;

        public MsiModuleProductModelSelector(IProductCatalogProvider productCatalogProvider)
        {
            Require.NotNull(productCatalogProvider, "productCatalogProvider");
            this.productCatalogProvider = productCatalogProvider;
        }

        /// <summary>
        /// The catalog is fetched on every call. For example, if versions 2.0 and 2.1 share the
        /// product code, the 2.1 entry is returned.
        /// </summary>
        public ProductModel SelectProductModel(Guid productCode)
        {
            return productCatalogProvider.GetProductCatalogModel().Catalog
                .Where(item => item.ProductCode == productCode)
                .Where(item => item.Type.IsProductOrBundleOrComponent() && !item.IsHotfix())
                .OrderByDescending(model => model.Version)
                .FirstOrDefault();
        }
    }
}
