/*
 * Loads per-product version configuration from embedded JSON and finds the entry for a given
 * version. Load throws when the resource is missing, while TryToLoad reports that through its
 * return value. Both hand the reading to a configuration loader, and NPM is a lazily loaded shared
 * instance.
 */
using System;
using System.Linq;
using System.Web.Script.Serialization;
using ValteMex.Compatibility.Framework.Interfaces;

namespace ValteMex.Compatibility.Framework.Configuration
{
    public class ProductConfiguration
    {
        /// <summary>
        /// The NPM configuration is read on first access to Value; a missing resource surfaces
        /// there as InvalidOperationException.
        /// </summary>
        public static Lazy<ProductConfiguration> NPM = new Lazy<ProductConfiguration>(() => ProductConfiguration.Load("NPM"));

        public ProductVersionConfiguration[] ProductsVersions { get; set; }

        public static ProductConfiguration Load(string productId)
        {
            ProductConfiguration config;
            if (!TryToLoad(productId, out config))
                throw new InvalidOperationException(string.Format("Product configuration for {0} was not found.", productId));

            return config;
        }

        public static bool TryToLoad(string productId, out ProductConfiguration productConfiguration)
        {
            return TryToLoad(new ConfigurationLoader(), productId, out productConfiguration);
        }

        public static bool TryToLoad(IConfigurationLoader configLoader, string productId, out ProductConfiguration productConfiguration)
        {
            productConfiguration = null;
            var configContent = configLoader.GetContent(productId);
            // A null result (missing resource) and empty text both count as not found, and the out
            // value stays null.
            if (string.IsNullOrEmpty(configContent))
                return false;
            var serializer = new JavaScriptSerializer();
            productConfiguration = serializer.Deserialize<ProductConfiguration>(configContent);
            return true;
        }

        public ProductVersionConfiguration GetSpecifiedProductVersion(ProductVersion version)
        {
            // Parses each entry's Version string and compares it using ProductVersion equality,
            // returning the first match or null.
            return ProductsVersions.FirstOrDefault(p => new ProductVersion(p.Version).Equals(version));
        }
    }
}
