using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Compatibility.Framework.Interfaces;

namespace ValteMex.Compatibility.Framework.Configuration
{
    /// <summary>
    /// Looks up a product version's entry in the product's JSON configuration.
    /// </summary>
    internal class ProductDescriptionHelper
    {
        private readonly IConfigurationLoader configLoader;

        public ProductDescriptionHelper(IConfigurationLoader configLoader)
        {
            this.configLoader = configLoader;
        }

        /// <summary>
        /// Null when the product has no configuration or none for its version.
        /// </summary>
        public ProductVersionConfiguration GetVersionConfigFor(ProductDescription product)
        {
            ProductConfiguration config;
            if (!ProductConfiguration.TryToLoad(configLoader, product.Id, out config) || config.ProductsVersions == null)
                return null;
            return config.GetSpecifiedProductVersion(product.Version);
        }

        public IEnumerable<CompatibleProductConfiguration> GetCompatibleProductRulesFor(ProductDescription product)
        {
            ProductVersionConfiguration versionConfig = GetVersionConfigFor(product);
            return versionConfig == null ? null : versionConfig.CompatibleProducts;
        }

        public CompatibleProductConfiguration GetCompatibleProductRuleFor(ProductDescription product, string productId)
        {
            IEnumerable<CompatibleProductConfiguration> rules = GetCompatibleProductRulesFor(product);
            return rules == null ? null : rules.FirstOrDefault(p => string.Equals(p.Id, productId, StringComparison.OrdinalIgnoreCase));
        }
    }
}
