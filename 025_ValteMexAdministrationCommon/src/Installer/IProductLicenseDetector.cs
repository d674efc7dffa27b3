/*
 * Maps product ids to their latest licensed version and lists the ids of free products. It also
 * gives latest licensed versions for legacy products, looked up from a supplied list of installed
 * products.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    /// <summary>
    /// Detects licensed products
    /// </summary>
    public interface IProductLicenseDetector
    {
        IDictionary<string, System.Version> GetLatestLicensedVersionByProductId();

        string[] GetFreeProductIds();

        IDictionary<string, System.Version> GetLatestLicensedVersionForLegacyProducts(IEnumerable<ProductModel> installedProducts);
    }
}
