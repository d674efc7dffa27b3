/*
 * Contract for picking the bundle products that fit a given read-only collection of installed
 * package models.
 */
using System.Collections.Generic;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public interface IOldBundlesDetector
    {
        IEnumerable<ProductModel> GetInstalledBundles(IReadOnlyCollection<ProductModel> packages);
    }
}
