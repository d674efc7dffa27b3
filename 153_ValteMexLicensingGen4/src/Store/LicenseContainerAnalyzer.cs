/*
 * Produces a LicenseDetail for a container. It first walks every entry under every typed bucket
 * and returns the first one whose validated data is usable. When no entry qualifies, it builds a
 * placeholder by looking up the container's name and version hashes in reverse maps. These maps
 * cover known product names and versions 0 to 99, and each is built lazily, once per analyzer
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Store
{
    class LicenseContainerAnalyzer
    {
        public LicenseDetail Describe(LicenseContainer container)
        {
            foreach (var entry in container.Children.SelectMany(x => x.Children))
            {
                // Passing true pins the fetched data on the entry, so later calls reuse it instead
                // of fetching again.
                var details = entry.Details(true);
                if (details != null && details.IsValid && details.Details != null)
                {
                    return new LicenseDetail(details.Details);
                }
            }

            return ManufactureDetail(container);
        }

        private readonly Lazy<Dictionary<int, int>> _licenseHashToValue = new Lazy<Dictionary<int, int>>(LicenseVersionHashToLicenseVersionMap);
        private readonly Lazy<Dictionary<int, string>> _productHashToValue = new Lazy<Dictionary<int, string>>(ProductNameHashToValueMap);

        private LicenseDetail ManufactureDetail(LicenseContainer container)
        {
            // A container whose node name lacked a parsable hash cannot be mapped back, so no
            // detail is produced.
            if (container.NameHash == null || container.LicenseVersionHash == null)
            {
                return null;
            }

            string product;
            if (!_productHashToValue.Value.TryGetValue(container.NameHash.Value, out product))
            {
                return null;
            }

            int licenseVersion;
            if (!_licenseHashToValue.Value.TryGetValue(container.LicenseVersionHash.Value, out licenseVersion))
            {
                return null;
            }

            // The placeholder is an evaluation license with explicit expiration, and every date is
            // set to DateTime.MinValue.
            return new LicenseDetail(new DeserializedLicense
            {
                ProductName = product,
                LicenseVersion = licenseVersion,
                LicenseType = LicenseType.Evaluation,
                ExpirationDate = ExpirationDateType.Explicit,
                AbsoluteExpirationDate = DateTime.MinValue,
                OriginalAbsoluteExpirationDate = DateTime.MinValue,
                MaintenanceExpiration = DateTime.MinValue
            });
        }

        private static Dictionary<int, int> LicenseVersionHashToLicenseVersionMap()
        {
            var result = new Dictionary<int, int>();
            // "10.0" is added because LicenseContainer hashes that text for one app at version 10.
            // The loop below also maps the hash of "10" to 10.
            var h = Utility.GetHashCode("10.0");
            result[h] = 10;
            // Covers versions 0 to 99. A version hash outside this set makes ManufactureDetail
            // return null.
            for (var i = 0; i < 100; i++)
            {
                h = Utility.GetHashCode(i.ToString(CultureInfo.InvariantCulture));
                result[h] = i;
            }

            return result;
        }

        private static Dictionary<int, string> ProductNameHashToValueMap()
        {
            var result = new Dictionary<int, string>();
            foreach (var key in KnownTemplateDetails.ProductNameToProductDisplayName.Keys)
            {
                // Maps each product key's hash back to the key. A later key whose hash equals an
                // earlier one overwrites that entry.
                result[Utility.GetHashCode(key)] = key;
            }

            return result;
        }
    }
}
