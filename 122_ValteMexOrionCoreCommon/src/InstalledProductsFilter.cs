/*
 * Narrows a set of product licenses to those that match an installed module by name and version,
 * with case-insensitive comparisons. The constructor only builds a deferred LINQ query. The match
 * and its debug log therefore run again each time Licenses is enumerated, against the installed
 * modules captured at construction.
 */
using ValteMex.Licensing.Framework;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common
{
    [Obsolete("Deprecated per Gen-3 Licensing, use LicensedProductSource")]
    public class InstalledProductsFilter
    {
        static readonly Log _log = new Log();
        private readonly IQueryable<IProductLicense> _licenseFilter;

        public InstalledProductsFilter(IEnumerable<IProductLicense> allLicenses, IEnumerable<ModuleInfo> installedModules)
        {
            _licenseFilter = GetLicenses(allLicenses, installedModules);
        }

        private static IQueryable<IProductLicense> GetLicenses(IEnumerable<IProductLicense> allLicenses, IEnumerable<ModuleInfo> installedModules)
        {
            var installed = installedModules.AsQueryable();
            // AsQueryable over in-memory sequences runs as LINQ to Objects, and the Where lambda
            // is evaluated lazily for each license on each enumeration.
            return allLicenses.AsQueryable().Where(x => IsInstalled(x, installed));
        }

        private static bool IsInstalled(IProductLicense productLicense, IEnumerable<ModuleInfo> installedModules)
        {
            _log.DebugFormat("Checking if {0} v{1} is installed.", productLicense.DisplayName, productLicense.ProductVersion);

            foreach (var x in installedModules)
            {
                // The first test matches the module's own license name and version.
                if (x.LicenseName.Equals(productLicense.ProductName, StringComparison.OrdinalIgnoreCase) &&
                    productLicense.ProductVersion.Equals(x.LicenseVersion, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                // A match on an additional license name is still compared against the module's
                // LicenseVersion, because no version is read from the additional license.
                foreach (var y in x.AdditionalLicenses.Select(lic => lic.Name))
                {
                    if (y.Equals(productLicense.ProductName, StringComparison.OrdinalIgnoreCase) &&
                        productLicense.ProductVersion.Equals(x.LicenseVersion, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the deferred query rather than a materialized list.
        /// </summary>
        public IEnumerable<IProductLicense> Licenses { get { return _licenseFilter; } }
    }
}
