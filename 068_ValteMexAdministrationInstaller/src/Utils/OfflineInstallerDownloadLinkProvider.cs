/*
 * Maps product ids to offline installer download links kept in a fixed dictionary. When no id
 * matches, both methods fall back to the entry under defaultLink. GetLinkForPreflightCheck first
 * tries the first requested id. It then tries the first chain item that is a bundle or carries one
 * of two listed ids, and then the first product in the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.Installer.Utils
{
    public class OfflineInstallerDownloadLinkProvider : IOfflineInstallerDownloadLinkProvider
    {
        /// <summary>
        /// This must remain a key of ProductLinks; otherwise every fallback throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly string defaultLink = "NPM";

        /// <summary>
        /// Uses the default case-sensitive comparer, so lookups match only the exact upper-case ids
        /// listed.
        /// </summary>
        private static readonly Dictionary<string, string> ProductLinks = new Dictionary<string, string>
        {
            { "IPAM", "https://downloads.vendor.example/OfflineInstallers/RTM/IPAM/Orion-IPAM-4.7-OfflineInstaller.exe" },
            { "NCM", "https://downloads.vendor.example/OfflineInstallers/RTM/NCM/Orion-NCM-7.8-OfflineInstaller.exe" },
            { "NPM", "https://downloads.vendor.example/OfflineInstallers/RTM/NPM/Orion-NPM-12.3-OfflineInstaller.exe" },
            { "NTA", "https://downloads.vendor.example/OfflineInstallers/RTM/NTA/Orion-NTA-4.4-OfflineInstaller.exe" },
            { "SAM", "https://downloads.vendor.example/OfflineInstallers/RTM/SAM/Orion-SAM-6.7-OfflineInstaller.exe" },
            { "SCM", "https://downloads.vendor.example/OfflineInstallers/RTM/SCM/Orion-SCM-1.0-OfflineInstaller.exe" },
            { "SRM", "https://downloads.vendor.example/OfflineInstallers/RTM/SRM/Orion-SRM-6.7-OfflineInstaller.exe" },
            { "UDT", "https://downloads.vendor.example/OfflineInstallers/RTM/UDT/Orion-UDT-3.3.1-OfflineInstaller.exe" },
            { "VMAN", "https://downloads.vendor.example/OfflineInstallers/RTM/VMAN/Orion-VMAN-8.3-OfflineInstaller.exe" },
            { "VNQM", "https://downloads.vendor.example/OfflineInstallers/RTM/VNQM/Orion-VNQM-4.5-OfflineInstaller.exe" },
            { "WPM", "https://downloads.vendor.example/OfflineInstallers/RTM/WPM/Orion-WPM-2.2.2-OfflineInstaller.exe" },
            { "NAM", "https://downloads.vendor.example/OfflineInstallers/RTM/NAM/Orion-NAM-Eval-OfflineInstaller.exe" },
            { "ORIONLOGMANAGER", "https://downloads.vendor.example/OfflineInstallers/RTM/OrionLogManager/Orion-OrionLogManager-1.1-OfflineInstaller.exe" },
            { "EOC", "https://downloads.vendor.example/OfflineInstallers/RTM/EOC/Orion-EOC-2.1-OfflineInstaller.exe" },
            { "TOOLSETWEB", "https://downloads.vendor.example/OfflineInstallers/RTM/ToolsetWeb/Orion-ToolsetWeb-11.0.6-OfflineInstaller.exe" },
            { "DPAINTEGRATIONMODULE", "https://downloads.vendor.example/OfflineInstallers/RTM/DPAIntegrationModule/Orion-DPAIntegrationModule-11.1-OfflineInstaller.exe" }
        };

        public string GetLink(string productId)
        {
            // The null test is needed because Dictionary.ContainsKey throws ArgumentNullException
            // on a null key.
            if(productId != null && ProductLinks.ContainsKey(productId))
            {
                return ProductLinks[productId];
            }

            return ProductLinks[defaultLink];
        }

        public string GetLinkForPreflightCheck(string[] requestedProductIds, InstallChainModel chain)
        {
            // Only the first requested id is tried; any later ids are ignored.
            if (requestedProductIds.Length > 0 && ProductLinks.ContainsKey(requestedProductIds[0]))
            {
                return ProductLinks[requestedProductIds[0]];
            }

            // These two ids count alongside bundles in the first pass, so a chain such as
            // [product, ORIONLOGMANAGER] picks ORIONLOGMANAGER over the earlier product.
            var bundleInChain = chain.InstallChain.FirstOrDefault(item =>
                item.Type.IsBundle() || item.ProductId == "ORIONLOGMANAGER" || item.ProductId == "DPAINTEGRATIONMODULE");

            // The plain-product search runs only when the first pass finds nothing.
            if (bundleInChain == null)
                bundleInChain = chain.InstallChain.FirstOrDefault(item => item.Type.IsProduct());

            // If the chosen item's id has no entry, the default link is returned without trying
            // later chain items.
            if (bundleInChain != null && ProductLinks.ContainsKey(bundleInChain.ProductId))
            {
                return ProductLinks[bundleInChain.ProductId];
            }

            return ProductLinks[defaultLink];
        }
    }
}
