/*
 * Gets installed products from the MSI-based detector, logs them at debug level as name:version
 * pairs, and returns that same list unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class InstalledModulesDetector : IInstalledModulesDetector
    {
        private readonly IInstalledModulesMsiDetector msiDetector;
        private readonly ILogger log;

        public InstalledModulesDetector(IInstalledModulesMsiDetector msiDetector, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(msiDetector, nameof(msiDetector));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.msiDetector = msiDetector;
            // The logger is created for the runtime type, so a subclass would log under its own
            // type name.
            this.log = loggerFactory(GetType());
        }

        public IReadOnlyList<ProductModel> DetectInstalledModules()
        {
            var products = this.msiDetector.DetectInstalledProducts();
            // Logging happens before returning, so every detection call writes one debug line,
            // even when no products were found.
            this.LogDetectedProducts(products, "msi library");
            
            return products;
        }

        private void LogDetectedProducts(IEnumerable<ProductModel> modules, string source)
        {
            // With no products, the text after the colon is empty, because string.Join of nothing
            // yields an empty string.
            this.log.Debug($"Products detected in {source}: {string.Join(", ", modules.Select(x => $"{x.Name}:{x.Version}"))}");
        }
    }
}
