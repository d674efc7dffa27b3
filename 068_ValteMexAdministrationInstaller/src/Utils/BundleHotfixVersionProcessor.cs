/*
 * Rewrites display versions inside an InstallAndUpdateState for items whose filtered catalog entry
 * is a bundle. It then turns a forced update into no upgrade when that update would show the same
 * text as the installed product. Three passes share one generic helper: available products and
 * applicable updates get latest-hotfix text, and installed products get installed-hotfix text. The
 * same state object is changed in place and returned.
 */
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Installer.Utils
{
    public class BundleHotfixVersionProcessor : IBundleHotfixVersionProcessor
    {
        private readonly IBundleDisplayVersionFormatter bundleDisplayVersionFormatter;
        private readonly IFilteredCatalogPackagesProvider packagesProvider;

        public BundleHotfixVersionProcessor(
            IBundleDisplayVersionFormatter bundleDisplayVersionFormatter,
            IFilteredCatalogPackagesProvider packagesProvider)
        {
            Require.NotNull(bundleDisplayVersionFormatter, nameof(bundleDisplayVersionFormatter));
            Require.NotNull(packagesProvider, nameof(packagesProvider));

            this.bundleDisplayVersionFormatter = bundleDisplayVersionFormatter;
            this.packagesProvider = packagesProvider;
        }

        public InstallAndUpdateState AddBundleHotfixDisplayVersion(InstallAndUpdateState installAndUpdateState)
        {
            UpdateBundleDisplayVersionWithHotfixes(
                installAndUpdateState.ProductsAvailableToInstall,
                item => item.Id,
                item => System.Version.Parse(item.Version),
                (item, bundle) => item.DisplayVersion = bundleDisplayVersionFormatter.GetLatestDisplayVersion(bundle));

            UpdateBundleDisplayVersionWithHotfixes(
                installAndUpdateState.InstalledProducts,
                product => product.Id,
                product => System.Version.Parse(product.Version),
                (item, bundle) => item.DisplayVersion = bundleDisplayVersionFormatter.GetCurrentDisplayVersion(bundle));

            // Null ApplicableUpdate entries are dropped by WhereNotNull before any lookup.
            UpdateBundleDisplayVersionWithHotfixes(
                installAndUpdateState.InstalledProducts.Select(x => x.ApplicableUpdate).WhereNotNull(),
                update => update.Id,
                update => System.Version.Parse(update.Version),
                (item, bundle) => item.DisplayVersion = bundleDisplayVersionFormatter.GetLatestDisplayVersion(bundle));

            // This loop must follow all three passes, because it compares the display strings they
            // just set.
            foreach (var package in installAndUpdateState.InstalledProducts)
            {
                CheckNoUpgrade(package);
            }

            return installAndUpdateState;
        }

        /// <summary>
        /// If the installed product and its update end up with equal text (for example both "5.0 HF
        /// 3") and the update is ForcedNewest, the update becomes NoUpgrade. An empty or null
        /// installed display version skips the check.
        /// </summary>
        private static void CheckNoUpgrade (InstalledProduct package)
        {
            if (!string.IsNullOrEmpty(package.DisplayVersion))
            {
                //if GetVersionNumber returns equal version but the specified maintenance version exceedes, this indicates, that there is no need to update
                if (package.DisplayVersion == package.ApplicableUpdate?.DisplayVersion
                    && package.ApplicableUpdate?.MaintenanceVersionModification == MaintenanceVersionModification.ForcedNewest)
                {
                    package.ApplicableUpdate.MaintenanceVersionModification = MaintenanceVersionModification.NoUpgrade;
                }
            }
        }

        /// <summary>
        /// The delegates let one loop serve three item types: one reads the id, one parses the
        /// version and one writes the display version.
        /// </summary>
        private void UpdateBundleDisplayVersionWithHotfixes<T>(
            IEnumerable<T> products,
            System.Func<T, string> getId,
            System.Func<T, System.Version> getVersion,
            System.Action<T, ProductModel> setDisplayVersion)
        {
            foreach (var product in products)
            {
                // The catalog entry is found by id and parsed version. Entries that are not
                // bundles leave the item's display version unchanged.
                ProductModel packageFromCatalog = packagesProvider.Find(getId(product), getVersion(product));

                if (packageFromCatalog.Type.IsBundle())
                {
                    setDisplayVersion(product, packageFromCatalog);
                }
            }
        }
    }
}
