using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.InstallExecutor.Executors.Uninstall;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;

namespace ValteMex.Administration.InstallExecutor.Extensions
{
    public static class UninstallChainProviderExtensions
    {
        /// <summary>
        /// Checks if legacy packages are detected. And if this is the case, logs detected packages (if uninstall chain is not empty).
        /// </summary>
        /// <param name="uninstallChainProvider"></param>
        /// <param name="legacyModulesDetector"></param>
        /// <param name="logger"></param>
        public static void LogLegacyPackagesIfExist(this IUninstallChainItemsProvider uninstallChainProvider, ILegacyModulesDetector legacyModulesDetector, ILogger logger)
        {
            // Without a legacy platform the uninstall chain is never requested.
            if(!legacyModulesDetector.IsLegacyOrionPlatformInstalled(out _))
            {
                return; // we don't need to do anything
            }

            // The true argument is passed as given; a null chain is treated like an empty one.
            var uninstallChainItems = uninstallChainProvider.GetUninstallChainItems(true)?.ToList();
            if(uninstallChainItems.IsNullOrEmpty())
            {
                logger.Debug("Legacy packages were not found");
                return;
            }

            logger.Debug("Detected legacy packages to uninstall:");
            // One debug line per item, written as product id and version.
            uninstallChainItems.ForEach(i => logger.Debug($"{i.ProductId} : {i.ProductVersion}"));
        }
    }
}
