/*
 * Resolves a license name for a catalog product, an installed product or an install chain item.
 * Each overload rejects a null argument, then passes that object's identifier and license name to
 * one shared rule.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public class LicenseNameProvider : ILicenseNameProvider
    {
        public string GetLicenseName(ProductModel model)
        {
            Require.NotNull(model, "model");
            return GetLicenseName(model.Id, model.LicenseName);
        }

        public string GetLicenseName(InstalledProduct item)
        {
            Require.NotNull(item, "item");
            return GetLicenseName(item.Id, item.LicenseName);
        }

        public string GetLicenseName(InstallChainItem item)
        {
            Require.NotNull(item, "item");
            return GetLicenseName(item.ProductId, item.LicenseName);
        }

        private string GetLicenseName(string productId, string licenseName)
        {
            // A license name that is null, empty or whitespace falls back to the product
            // identifier, so "  " with id "X" yields "X". A non-blank name is returned untrimmed.
            if (!string.IsNullOrWhiteSpace(licenseName))
            {
                return licenseName;
            }
            return productId;
        }
    }
}
