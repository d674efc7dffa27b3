/*
 * Maps an upgrade code to the product codes of installed MSI products. It uses the Windows
 * Installer related-products query and keeps only products that the validator accepts for that
 * upgrade code and product name. When the query throws inside the try block, the result is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Deployment.WindowsInstaller;

using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class MsiPropertyExtractor : IMsiPropertyExtractor
    {
        private readonly ILogger log;
        private readonly IRelatedProductsValidator relatedProductsValidator;

        public MsiPropertyExtractor(
            ILoggerFactory loggerFactory,
            IRelatedProductsValidator relatedProductsValidator)
        {
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(relatedProductsValidator, "relatedProductsValidator");

            this.relatedProductsValidator = relatedProductsValidator;
            this.log = loggerFactory.Create(this);
        }

        public IEnumerable<Guid> GetProductCodes(Guid upgradeCode)
        {
            ProductInstallation[] products = this.GetRelatedProducts(upgradeCode).ToArrayIfNeeded();

            // Null, returned when the installer query threw, and an empty set both lead to the
            // empty result.
            if (products != null && products.Any())
            {
                this.log.Info(string.Format("ProductCode found for product based on the upgrade code {0}", upgradeCode));

                // Guid.Parse runs lazily as the caller enumerates, so a malformed ProductCode
                // raises FormatException at that point.
                return products.Select(p => Guid.Parse(p.ProductCode));
            }

            return Enumerable.Empty<Guid>();
        }

        private IEnumerable<ProductInstallation> GetRelatedProducts(Guid upgradeCodeGuid)
        {
            // The upgrade code is given to Windows Installer as an upper-case GUID wrapped in
            // braces.
            string upgradeCodeString = string.Format("{{{0}}}", upgradeCodeGuid.ToString().ToUpperInvariant());

            try
            {
                IEnumerable<ProductInstallation> installedRelatedProducts = ProductInstallation.GetRelatedProducts(upgradeCodeString);

                // Related products whose name the validator rejects for this upgrade code are
                // dropped.
                return installedRelatedProducts.Where(p => this.relatedProductsValidator.IsValid(upgradeCodeGuid, p.ProductName));
            }
            catch
            {
                return null;
            }
        }
    }
}
