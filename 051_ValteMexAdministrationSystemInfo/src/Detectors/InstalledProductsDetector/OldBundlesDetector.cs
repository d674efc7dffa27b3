/*
 * Works out which old-style bundles are installed. For each license flagged as an old bundle, it
 * checks the catalog products found by that license's product name against the installed packages.
 * A bundle qualifies only if at least one of its requirements, or a hotfix of one, is installed.
 * Among several candidates, the one with the most matching requirements wins.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class OldBundlesDetector : IOldBundlesDetector
    {
        private readonly ILicensesByServerRoleProvider licensesProvider;
        private readonly IUnfilteredCatalogPackagesProvider packagesProvider;

        public OldBundlesDetector(ILicensesByServerRoleProvider licensesProvider, IUnfilteredCatalogPackagesProvider packagesProvider)
        {
            Require.NotNull(licensesProvider, nameof(licensesProvider));
            Require.NotNull(packagesProvider, nameof(packagesProvider));

            this.licensesProvider = licensesProvider;
            this.packagesProvider = packagesProvider;
        }

        /// <summary>
        /// Iterator: licenses and catalog are queried only when the result is enumerated, and again
        /// on every enumeration; each old-bundle license yields at most one bundle.
        /// </summary>
        public IEnumerable<ProductModel> GetInstalledBundles(IReadOnlyCollection<ProductModel> installedPackages)
        {
            var bundleLicenses = licensesProvider.GetAllLicenses().Where(x => x.IsOldBundle);

            foreach (LicenseDetailModel bl in bundleLicenses)
            {
                var bundles = packagesProvider.Find(bl.ProductName);
                var bundle = GetBundleMatchingToInstalledPackages(installedPackages, bundles);

                if (bundle != null)
                {
                    yield return bundle;
                }
            }

        }

        private ProductModel GetBundleMatchingToInstalledPackages(
            IReadOnlyCollection<ProductModel> installedPackages,
            IEnumerable<ProductModel> bundles)
        {
            // Example: bundle A with 3 of 5 requirements installed and bundle B with 1 give A. A
            // bundle with no matches is never returned, and on a tie the stable OrderByDescending
            // keeps the bundle that Find listed first.
            return bundles
                .Select(bundle => new
                {
                    bundle,
                    count = bundle.Requirements.Count(r => IsRequirementOrHotfixInstalled(r, installedPackages))
                })
                .Where(x => x.count > 0)
                .OrderByDescending(x => x.count)
                .FirstOrDefault()?.bundle;
        }

        private bool IsRequirementOrHotfixInstalled(PackageReference package, IReadOnlyCollection<ProductModel> installedPackages)
        {
            // A requirement counts once even if several of its hotfixes are installed, and the
            // hotfix lookup runs only when the requirement itself is not installed.
            return installedPackages.Any(x => x.IsEqual(package))
                || packagesProvider.FindHotfixes(package).Any(h => installedPackages.Any(x => x.IsEqual(h)));
        }
    }
}
