/*
 * Wraps installed-module detection in a ResetableLazy built with the refresh service.
 * GetInstalledModules returns that lazy's Value instead of calling the detector directly.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class InstalledModulesCache : IInstalledModulesCache
    {
        private readonly ResetableLazy<IReadOnlyList<ProductModel>> installedModulesLazy;

        public InstalledModulesCache(IRefreshService refreshService, IInstalledModulesDetector installedModulesDetector)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(installedModulesDetector, nameof(installedModulesDetector));

            // The detector's method is passed as a delegate, not invoked, so constructing the
            // cache does not run detection.
            this.installedModulesLazy =
                new ResetableLazy<IReadOnlyList<ProductModel>>(refreshService, installedModulesDetector.DetectInstalledModules);
        }

        public IReadOnlyList<ProductModel> GetInstalledModules()
        {
            // Whatever list the lazy currently holds is returned as is; this method adds no copy.
            return installedModulesLazy.Value;
        }
    }
}
