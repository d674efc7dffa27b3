/*
 * Picks the ActiveDiagnostics installer file to use and returns its location. On a scalability
 * engine the file is fetched from the main poller through the collector, and no other source is
 * tried. Otherwise the installers-cache file is looked up first. Unless a dev flag skips it, an
 * update chain then tries the product catalog, the install chain and the embedded copy in turn,
 * each given the cache file's version, and the first success wins. If the chain yields nothing,
 * the cache file is used when it was found; otherwise an exception is thrown.
 */
using System;
using ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public class ActiveDiagnosticsDownloader : IActiveDiagnosticsDownloader
    {
        private readonly IInstallersCacheActiveDiagnosticsFileProvider installersCacheActiveDiagnosticsFileProvider;
        private readonly InstallChainActiveDiagnosticsFileProvider installChainActiveDiagnosticsFileProvider;
        private readonly ProductCatalogActiveDiagnosticsFileProvider productCatalogActiveDiagnosticsFileProvider;
        private readonly EmbeddedActiveDiagnosticsFileProvider embeddedActiveDiagnosticsFileProvider;
        private readonly IActiveDiagnosticsFileCollector activeDiagnosticsFileCollector;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IOptions options;
        private readonly ILogger logger;

        /// <summary>
        /// Every dependency is checked for null here, so a missing one fails at construction rather
        /// than partway through Download. The logger is created for the runtime type.
        /// </summary>
        public ActiveDiagnosticsDownloader(IInstallersCacheActiveDiagnosticsFileProvider installersCacheActiveDiagnosticsFileProvider,
            InstallChainActiveDiagnosticsFileProvider installChainActiveDiagnosticsFileProvider,
            ProductCatalogActiveDiagnosticsFileProvider productCatalogActiveDiagnosticsFileProvider,
            EmbeddedActiveDiagnosticsFileProvider embeddedActiveDiagnosticsFileProvider,
            IActiveDiagnosticsFileCollector activeDiagnosticsFileCollector,
            IServerRoleProvider serverRoleProvider,
            IOptions options,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installersCacheActiveDiagnosticsFileProvider, nameof(installersCacheActiveDiagnosticsFileProvider));
            Require.NotNull(installChainActiveDiagnosticsFileProvider, nameof(installChainActiveDiagnosticsFileProvider));
            Require.NotNull(productCatalogActiveDiagnosticsFileProvider, nameof(productCatalogActiveDiagnosticsFileProvider));
            Require.NotNull(embeddedActiveDiagnosticsFileProvider, nameof(embeddedActiveDiagnosticsFileProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(activeDiagnosticsFileCollector, nameof(activeDiagnosticsFileCollector));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(options, nameof(options));
            this.installersCacheActiveDiagnosticsFileProvider = installersCacheActiveDiagnosticsFileProvider;
            this.installChainActiveDiagnosticsFileProvider = installChainActiveDiagnosticsFileProvider;
            this.productCatalogActiveDiagnosticsFileProvider = productCatalogActiveDiagnosticsFileProvider;
            this.embeddedActiveDiagnosticsFileProvider = embeddedActiveDiagnosticsFileProvider;
            this.activeDiagnosticsFileCollector = activeDiagnosticsFileCollector;
            this.serverRoleProvider = serverRoleProvider;
            this.options = options;
            logger = loggerFactory(GetType());
        }

        public Uri Download(InstallChainModel installChainModel)
        {
            // This role takes its file only from the main poller. Any exception from the collector
            // reaches the caller unchanged.
            if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                return activeDiagnosticsFileCollector.SaveActiveDiagnosticsMsi();
            }

            // The cache is queried even when an update will succeed, because its FileVersion is
            // the baseline passed to every update source. A result that did not succeed carries a
            // null FileVersion, since only CreateSucceded sets it, and that null is what the
            // providers then receive.
            var installerCacheResult = installersCacheActiveDiagnosticsFileProvider.GetFile();
            if (!options.DevFlags.HasFlag(DevFlags.SkipActiveDiagnosticsUpdate))
            {
                var updatedFilePath = UpdateActiveDiagnostics(installChainModel, installerCacheResult.FileVersion);
                // Null means all three update sources failed, so control falls through to the
                // cache result below.
                if (updatedFilePath != null)
                {
                    return updatedFilePath;
                }
            }
            else
            {
                logger.Info("Autoupdate of ActiveDiagnostics skipped because of dev flag option.");
            }
            // Only Succeded counts here. An OldVersion or Failed cache result ends in the
            // exception.
            if (installerCacheResult.Status == ActiveDiagnosticsGetFileStatus.Succeded)
            {
                var path = installerCacheResult.FilePath;
                logger.Info("Using ActiveDiagnostics file from installers cache: " + path.LocalPath);
                return path;
            }
            throw new ActiveDiagnosticsFileNotAcquiredException("Cannot get ActiveDiagnostics file from any source");
        }

        /// <summary>
        /// Tries the sources in a fixed order and returns the first successful path, or null when
        /// none succeeds. For example, if the catalog fails and the install chain succeeds, the
        /// embedded provider is never called. A source that reports OldVersion is treated like a
        /// failure and the next one is tried.
        /// </summary>
        private Uri UpdateActiveDiagnostics(InstallChainModel installChainModel, Version versionFromInstallerCache)
        {
            var productCatalogResult = productCatalogActiveDiagnosticsFileProvider.GetFile(versionFromInstallerCache);

            if (productCatalogResult.Status == ActiveDiagnosticsGetFileStatus.Succeded)
            {
                logger.Info($"ActiveDiagnostics downloaded from ProductCatalog to path {productCatalogResult.FilePath}");
                return productCatalogResult.FilePath;
            }

            logger.Warn("Download of latest ActiveDiagnostics from Product Catalog failed. Falling back to install chain");
            var installChainResult = installChainActiveDiagnosticsFileProvider.GetFile(versionFromInstallerCache, installChainModel);

            if (installChainResult.Status == ActiveDiagnosticsGetFileStatus.Succeded)
            {
                logger.Info("ActiveDiagnostics downloaded from install chain to path " + installChainResult.FilePath.LocalPath);
                return installChainResult.FilePath;
            }

            logger.Warn("Download of ActiveDiagnostics failed. Falling back on embedded (local) ActiveDiagnostics");
            // The embedded copy is the last update source. A failure here is not logged, and the
            // caller then falls back to the cache result or throws.
            var embeddedResult = embeddedActiveDiagnosticsFileProvider.GetFile(versionFromInstallerCache);

            if (embeddedResult.Status == ActiveDiagnosticsGetFileStatus.Succeded)
            {
                return embeddedResult.FilePath;
            }

            return null;
        }
    }
}
