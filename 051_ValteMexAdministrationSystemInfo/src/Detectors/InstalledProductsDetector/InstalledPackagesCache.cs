/*
 * Holds the installed-package list behind a ResetableLazy. The constructor only builds a factory
 * lambda that calls the detector with the given product selector, and hands it to the lazy
 * together with the refresh service. GetInstalledPackages returns the lazy's Value.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class InstalledPackagesCache : IInstalledPackagesCache
    {
        private readonly ResetableLazy<IReadOnlyList<ProductModel>> installedPackagesLazy;


        
        public InstalledPackagesCache(IRefreshService refreshService, IInstalledPackagesDetector installedPackagesDetector, IProductModelSelector productSelector)
        {
            installedPackagesLazy = new ResetableLazy<IReadOnlyList<ProductModel>>(refreshService, () => installedPackagesDetector.DetectInstalledPackages(productSelector));
        }

        
        public IReadOnlyList<ProductModel> GetInstalledPackages()
        {
            return installedPackagesLazy.Value;
        }
    }
}
