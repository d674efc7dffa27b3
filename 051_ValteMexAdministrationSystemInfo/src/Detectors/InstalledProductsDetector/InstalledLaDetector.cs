/*
 * Delegates to the shared installed-product detector with one fixed catalog product id and one
 * fixed requirement module id. The expired-LA detector serves as the final filter, so only
 * licensed, non-expired, newest-version entries of that product are returned.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class InstalledLaDetector : IInstalledProductCustomDetector
    {
        private readonly IExpiredLaDetector expiredLaDetector;
        private readonly ICommonInstalledProductDetector commonInstalledProductDetector;

        public InstalledLaDetector(IExpiredLaDetector expiredLaDetector, ICommonInstalledProductDetector commonInstalledProductDetector)
        {
            Require.NotNull(expiredLaDetector, nameof(expiredLaDetector));
            Require.NotNull(commonInstalledProductDetector, nameof(commonInstalledProductDetector));

            this.expiredLaDetector = expiredLaDetector;
            this.commonInstalledProductDetector = commonInstalledProductDetector;
        }

        public IEnumerable<ProductModel> GetCustomProducts(IEnumerable<ProductModel> detectedValidModules)
        {
            // The detected modules are passed through unchanged, and ToList returns a new list
            // built from the common detector's result.
            return this.commonInstalledProductDetector
                .GetCustomProducts(detectedValidModules, "OrionLogManager", "OLM", this.expiredLaDetector).ToList();
        }
    }
}
