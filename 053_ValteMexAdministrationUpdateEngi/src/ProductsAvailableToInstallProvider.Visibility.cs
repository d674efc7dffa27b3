using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.UpdateEngine
{
    public partial class ProductsAvailableToInstallProvider
    {
        /// <summary>
        /// A product is shown when it was asked for, or when it is suggested for the installed
        /// products.
        /// </summary>
        private bool GetAllowedEvaluationAndRecommendedProducts(ProductModel product, string[] productToInstallIds)
        {
            var installedProductsIds = currentSetupInfo.Products.Select(x => x.Id.ToUpper()).ToArray();
            return productToInstallIds.Any(id => id.EqualsIgnoreCase(product.Id))
                || suggestedProductsProvider.GetSuggestedProducts(installedProductsIds).Contains(product.Id);
        }

        private static bool IsRequiredByVisibleProduct(ProductModel product, IReadOnlyCollection<string> visibleProductsRequirementsIds)
        {
            return visibleProductsRequirementsIds.Any(id => id.EqualsIgnoreCase(product.Id));
        }
    }
}
