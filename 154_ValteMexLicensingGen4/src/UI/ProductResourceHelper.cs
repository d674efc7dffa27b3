using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using ValteMex.Licensing.Gen4.Utils;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.UI
{
    /// <summary>
    /// Resources (sidebar, banner) of an installed product, read from the assembly that the product
    /// registers as its activation asset.
    /// </summary>
    internal static class ProductResourceHelper
    {
        private static readonly Log _log = new Log();

        public static ResourceManager GetProductResourceManager(string productName, int licenseVersion)
        {
            try
            {
                var path = ProductMetaDataHelper.GetProductBinaryAsset(productName, licenseVersion);
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                    return null;
                var assembly = Assembly.LoadFrom(path);
                var name = assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(".Resources.resources", StringComparison.OrdinalIgnoreCase));
                return name == null ? null : new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly);
            }
            catch (Exception ex)
            {
                _log.Debug($"No product resources for {productName} {licenseVersion}.", ex);
                return null;
            }
        }
    }

    internal static class LicGenVersion
    {
        /// <summary>
        /// License version 0 names no product generation.
        /// </summary>
        public const int UNSUPPORTED = 0;
    }
}
