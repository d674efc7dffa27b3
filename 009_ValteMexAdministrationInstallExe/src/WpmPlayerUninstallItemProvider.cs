/*
 * Finds every installed Windows Installer product that shares a fixed upgrade code and turns each
 * one into an install chain item describing its uninstallation. Related products are listed
 * through the Windows Installer deployment library and mapped one by one. Entries that are null or
 * lack a product code, product ID or version are dropped, so an empty list means nothing usable
 * was found. Each item that is kept is logged at debug level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Extensions;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor
{
    public class WpmPlayerUninstallItemProvider : IWpmPlayerUninstallItemProvider
    {
        /// <summary>
        /// The installer file name and the upgrade code are constants, so every item gets the same
        /// values for them.
        /// </summary>
        private const string WpmPlayerMsiFileName = "PlaybackPlayer.msi";
        private const string WpmPlayerInstallerUpgradeCode = "{433020A2-871F-412E-B495-B688B39A3837}";

        private readonly ILogger _log;

        public WpmPlayerUninstallItemProvider(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            _log = loggerFactory(GetType());
        }

        public IList<InstallChainItem> GetWpmPlayerUninstallItem()
        {
            // GetRelatedProducts enumerates the installed products registered under the given
            // upgrade code.
            var products = ProductInstallation.GetRelatedProducts(WpmPlayerInstallerUpgradeCode)
                .Select(InitializeUninstallChainItem)
                .Where(product => product != null).ToList();

            products.ForEach(product => _log.DebugFormat("WPM Player to uninstall {0}", product));
            return products;
        }

        private InstallChainItem InitializeUninstallChainItem(ProductInstallation product)
        {
            if (product == null)
            {
                return null;
            }

            // A product missing any one of these three values is logged and skipped rather than
            // added as a partial item.
            if (string.IsNullOrEmpty(product.ProductCode) || string.IsNullOrEmpty(product.ProductId) || product.ProductVersion == null)
            {
                _log.DebugFormat("invalid wpm item in uninstallChain {0}", product);
                return null;
            }

            var item = new InstallChainItem();
            // Trim removes braces only at the start and end, so "{X}" becomes "X". The upgrade
            // code set below keeps its braces.
            item.InstallerProductCode = product.ProductCode.Trim('{', '}');
            item.InstallerUpgradeCode = WpmPlayerInstallerUpgradeCode;
            item.ProductId = product.ProductId;
            item.InstallerName = WpmPlayerMsiFileName;
            // The repository is a fixed local URI that does not depend on the product found.
            item.InstallerRepository = new Uri("http://localhost//PlaybackPlayer.msi");
            item.ProductVersion = product.ProductVersion;
            item.ResourceType = ResourceType.Source;

            return item;
        }
    }
}
