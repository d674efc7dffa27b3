/*
 * Decides, for each install chain item flagged for automatic update, where its installer will come
 * from, and logs the outcome at debug level. Items of resource type XpDowngradeReason and virtual
 * items get no installer. Other items are checked first against a configured sub-installers path,
 * then against the local installers directory, both by checksum, and otherwise fall back to an
 * internet download. Results are written back onto the items themselves rather than returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Utils.Extensions;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.Downloader
{
    public class InstallerAvailabilityChecker : IInstallerAvailabilityChecker
    {
        private readonly IChecksumVerifier checksumVerifier;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IOptions options;
        private readonly ILogger logger;

        public InstallerAvailabilityChecker(IChecksumVerifier checksumVerifier, IInstallerPathsProvider installerPathsProvider, IOptions options,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(checksumVerifier, nameof(checksumVerifier));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(options, nameof(options));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installerPathsProvider = installerPathsProvider;
            this.options = options;
            this.checksumVerifier = checksumVerifier;
            logger = loggerFactory(GetType());
        }

        public void SetInstallerSources(IEnumerable<InstallChainItem> items)
        {
            Require.NotNull(items, nameof(items));
            // Items not flagged for automatic update are left untouched, including any
            // InstallerSource they already carry.
            foreach (var i in items.Where(x => x.IsAutomaticUpdateAvailable))
            {
                Require.NotEmpty(i.InstallerName, "installer in Product Catalog is missing");

                if (i.ResourceType == ReleaseManagement.Model.ResourceType.XpDowngradeReason || i.IsVirtual)
                {
                    i.InstallerSource = InstallerSource.NoInstaller;
                }
                else
                {
                    FindNotLocalInstallerSource(i);
                }

                LogInstallChainItemAvailability(i);
            }
        }

        /// <summary>
        /// A bundled copy wins only when a sub-installers path is configured and the file at the
        /// transformed path matches the expected checksum. In that case the repository URI is never
        /// rewritten.
        /// </summary>
        private void FindNotLocalInstallerSource(InstallChainItem installChainItem)
        {
            var customInstallerPath = !string.IsNullOrEmpty(options.SubInstallersPath)
                ? installerPathsProvider.TransformToCustomInstallersPath(installChainItem.ToDownloadResource(), options.SubInstallersPath)
                : null;

            if (customInstallerPath != null && checksumVerifier.IsChecksumCorrect(customInstallerPath, installChainItem.InstallerChecksum))
            {
                installChainItem.InstallerSource = InstallerSource.Bundled;
                return;
            }

            // When TryFormatUri succeeds the repository is replaced with the URI built from the
            // configured BITS address. On failure the existing repository stays. The rewrite
            // happens whether the installer then turns out to be cached or not.
            if (installChainItem.InstallerRepository.TryFormatUri(options.BitsURI, out var updatedUrl))
            {
                installChainItem.InstallerRepository = updatedUrl;
            }

            installChainItem.InstallerSource = FileWithChecksumAlreadyExistsInInstallersDirectory(installChainItem)
                ? InstallerSource.Cached
                : InstallerSource.Internet;
        }

        /// <summary>
        /// Presence alone is not enough: a file at the local installers path whose checksum differs
        /// from the expected one counts as not cached, so the item is downloaded from the internet.
        /// </summary>
        private bool FileWithChecksumAlreadyExistsInInstallersDirectory(InstallChainItem installItem)
        {
            var expectedChecksum = installItem.InstallerChecksum;
            var localInstallerPath = installerPathsProvider.TransformToLocalInstallersPath(installItem.ToDownloadResource());

            return checksumVerifier.IsChecksumCorrect(localInstallerPath, expectedChecksum);
        }

        private void LogInstallChainItemAvailability(InstallChainItem installChainItem)
        {
            var message = $"Required installer for {installChainItem.InstallerName} is ";

            // NoInstaller has no case, so such items log only the opening fragment of the message.
            switch (installChainItem.InstallerSource)
            {
                case InstallerSource.Cached:
                    message += "cached. It will be used during installation.";
                    break;
                case InstallerSource.Internet:
                    message += "not downloaded. During installation step we will download it.";
                    break;
                case InstallerSource.Bundled:
                    message += "bundled. It will be copied from bundle and used during installation.";
                    break;
            }

            logger.Debug(message);
        }
    }
}
