/*
 * Decides whether the installation counts as beta. It first checks the release stage of the
 * product model for each selected product, and only if none is beta does it ask the system info
 * collector whether a beta is already installed.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.ReleaseManagement.Model;
using System.Linq;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class BetaInstallerDetector : IBetaInstallerDetector
    {
        private readonly IProductModelProvider productModelProvider;
        private readonly IInstallationConfigurator installationConfigurator;
        private readonly ISystemInfoCollector systemInfoCollector;

        public BetaInstallerDetector(IProductModelProvider productModelProvider, IInstallationConfigurator installationConfigurator,
            ISystemInfoCollector systemInfoCollector)
        {
            Require.NotNull(productModelProvider, "productModelProvider");
            Require.NotNull(installationConfigurator, "installationConfigurator");
            Require.NotNull(systemInfoCollector, "systemInfoCollector");

            this.productModelProvider = productModelProvider;
            this.installationConfigurator = installationConfigurator;
            this.systemInfoCollector = systemInfoCollector;
        }

        /// <summary>
        /// Any stops at the first beta product, so the collector is queried only when no selected
        /// product is beta. With no selected products, the result rests on the collector alone.
        /// </summary>
        public bool IsBetaInstaller()
        {
            return installationConfigurator.SelectedProducts.Any(p => productModelProvider.GetProductModel(p.ProductId, p.Version).Stage == ProductStage.Beta)
                   || systemInfoCollector.IsBetaInstalled();
        }
    }
}
