/*
 * Adapts an IProductCatalogProvider to the JSON-access interface. Version, model and loaded-state
 * calls pass straight through. It adds two derived views: the model serialized to a JSON string,
 * and the version wrapped in a ProductCatalogVersion.
 */
using Newtonsoft.Json;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogProviderWithJsonAccessWrapper : IProductCatalogProviderWithJsonAccess
    {
        private readonly IProductCatalogProvider productCatalogProvider;

        public ProductCatalogProviderWithJsonAccessWrapper(IProductCatalogProvider productCatalogProvider)
        {
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            this.productCatalogProvider = productCatalogProvider;
        }
        public int GetVersion()
        {
            return productCatalogProvider.GetVersion();
        }

        public ProductCatalogModel GetProductCatalogModel()
        {
            return productCatalogProvider.GetProductCatalogModel();
        }

        public bool IsLoaded => productCatalogProvider.IsLoaded;

        public string GetProductCatalogJson()
        {
            // Serializes with Json.NET's default settings and fetches the model again on each
            // call; a null model becomes the text "null".
            return JsonConvert.SerializeObject(productCatalogProvider.GetProductCatalogModel());
        }

        public ProductCatalogVersion GetProductCatalogVersion()
        {
            // Only DataVersion is set, from the same GetVersion call exposed above.
            return new ProductCatalogVersion()
            {
                DataVersion = productCatalogProvider.GetVersion()
            };
        }
    }
}
