/*
 * Runs one product catalog check. It compares the local catalog version with the remote version
 * data and runs the pre-staged files check when pre-staging is active and the remote version is
 * newer. It then records the check time and reloads the catalog when allowed. Reloading is skipped
 * on scalability engine servers and while the session forbids catalog reloading. Every step runs
 * inside TryLoadNewCatalog's catch, so failures are logged and never reach the caller.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.DataProviders.Session;
using ValteMex.Administration.DataProviders.SqlClient;
using ValteMex.Administration.DataProviders.VersionData;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.Update;
using ValteMex.Administration.Utils;
using System;
using System.Globalization;
using Version = System.Version;

namespace ValteMex.Administration.ProductCatalog
{
    public class ProductCatalogChecker : IProductCatalogChecker
    {
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IProductCatalogProvider currentProductCatalogProvider;
        private readonly ISqlDatabase sqlDatabase;
        private readonly ICatalogCacheInvalidator catalogCacheInvalidator;
        private readonly IProductCatalogFileWatcher catalogFileWatcher;
        private readonly ISwaUpdateChecker swaUpdateChecker;
        private readonly IVersionDataProvider versionDataProvider;
        private readonly IPreStagedFilesUpdatesChecker preStagedFilesUpdatesChecker;
        private readonly ILogger log;

        /// <summary>
        /// The current installation session is read through a ResetableLazy built from the refresh
        /// service, with the repository's GetCurrent as the loader, rather than by calling the
        /// repository directly.
        /// </summary>
        private readonly ResetableLazy<InstallationSession> installationSession;

        public ProductCatalogChecker(IServerRoleProvider serverRoleProvider, IProductCatalogProvider currentProductCatalogProvider,
            ISqlDatabase sqlDatabase, ICatalogCacheInvalidator catalogCacheInvalidator, IProductCatalogFileWatcher catalogFileWatcher, ISwaUpdateChecker swaUpdateChecker,
            IVersionDataProvider versionDataProvider, IRefreshService refreshService, IInstallationSessionRepository installationSessionRepository, ILoggerFactory loggerFactory,
            IPreStagedFilesUpdatesChecker preStagedFilesUpdatesChecker)
        {
            Require.NotNull(serverRoleProvider, "serverRoleProvider");
            Require.NotNull(currentProductCatalogProvider, "currentProductCatalogProvider");
            Require.NotNull(sqlDatabase, "sqlDatabase");
            Require.NotNull(catalogCacheInvalidator, "catalogCacheInvalidator");
            Require.NotNull(catalogFileWatcher, "catalogFileWatcher");
            Require.NotNull(swaUpdateChecker, "swaUpdateChecker");
            Require.NotNull(versionDataProvider, "versionDataProvider");
            Require.NotNull(refreshService, "refreshService");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(installationSessionRepository, "installationSessionRepository");
            Require.NotNull(preStagedFilesUpdatesChecker, "preStagedFilesUpdatesChecker");

            this.serverRoleProvider = serverRoleProvider;
            this.currentProductCatalogProvider = currentProductCatalogProvider;
            this.sqlDatabase = sqlDatabase;
            this.catalogCacheInvalidator = catalogCacheInvalidator;
            this.catalogFileWatcher = catalogFileWatcher;
            this.swaUpdateChecker = swaUpdateChecker;
            this.versionDataProvider = versionDataProvider;
            this.preStagedFilesUpdatesChecker = preStagedFilesUpdatesChecker;
            log = loggerFactory.Create(this);

            installationSession = new ResetableLazy<InstallationSession>(refreshService, installationSessionRepository.GetCurrent);
        }

        public void TryLoadNewCatalog()
        {
            log.Debug("Product catalog check triggered");

            try
            {
                bool newVersionAvailable = IsNewVersionAvailable();

                if (newVersionAvailable)
                {
                    log.Debug("Found new version of product catalog");
                }
                else
                {
                    log.Debug("Cached catalog is up to date");
                }

                // The pre-staged check runs before the role and session gate, so it also runs on
                // servers where the reload itself is skipped.
                if (installationSession.Value.IsPreStagingActive() && newVersionAvailable)
                {
                    preStagedFilesUpdatesChecker.Check(installationSession.Value);
                }

                if (ShouldSkipUpdateCheck())
                {
                    return;
                }

                // The check time is written only on servers that passed the gate, and it is
                // written whether or not a newer catalog exists.
                UpdateLastCatalogCheckTime();

                if (!newVersionAvailable)
                {
                    return;
                }

                if (installationSession.Value.CatalogReloadingForbidden())
                {
                    log.Info("Skip catalog refresh because cu session is active");

                    return;
                }

                // File watcher events are switched off around the cache invalidation and model
                // reload, and switched back on once both finish.
                catalogFileWatcher.DisableRaisingEvents();

                DownloadProductCatalog();

                // The return value is discarded; the call is made for its effect on the provider
                // after the cache was invalidated.
                currentProductCatalogProvider.GetProductCatalogModel();

                catalogFileWatcher.EnableRaisingEvents();
            }
            catch (Exception e)
            {
                // Any exception is logged with its full text and swallowed, including a version
                // parse failure from the pre-staged check.
                log.Error(string.Format("Error while trying to check for new product catalog. Exception: {0}", e));
            }
        }

        /// <summary>
        /// Returns true on scalability engine servers or while the session forbids catalog
        /// reloading. In both cases the run ends before the check time is recorded.
        /// </summary>
        private bool ShouldSkipUpdateCheck()
        {
            if (serverRoleProvider.InstallationRole.IsScalabilityEngine || installationSession.Value.CatalogReloadingForbidden())
            {
                log.Debug("Skipping checking for new version of product catalog because current server is not an active main poller or CU session is active");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Both versions are converted with ToVersion before comparing, so an equal or lower remote
        /// version gives false. A null result from the version data provider throws at the log call
        /// and ends in the caller's catch.
        /// </summary>
        private bool IsNewVersionAvailable()
        {
            int localCatalogVersion = currentProductCatalogProvider.GetVersion();

            ProductCatalogVersion remoteCatalogVersion = versionDataProvider.GetVersionData();

            log.Debug(string.Format("Checking if new product catalog is available. Local version = {0}. Remote version = {1}", localCatalogVersion, remoteCatalogVersion.DataVersion));

            return localCatalogVersion.ToVersion() < remoteCatalogVersion.DataVersion.ToVersion();
        }

        private void UpdateLastCatalogCheckTime()
        {
            try
            {
                // The time is formatted in UTC with the invariant culture, so the stored text does
                // not depend on the server's regional settings.
                string checkTime = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
                var command = new UpsertInstallationSessionValueCommand("LastCatalogVersionCheck", checkTime);
                sqlDatabase.Execute(command);
            }
            catch (Exception e)
            {
                // A failed write is logged and swallowed, so the catalog reload still goes ahead.
                log.Error("Cannot update last catalog check time", e);
            }
        }

        /// <summary>
        /// This only invalidates the catalog cache. TryLoadNewCatalog asks the provider for the
        /// model again straight after.
        /// </summary>
        private void DownloadProductCatalog()
        {
            catalogCacheInvalidator.InvalidateCache();
        }
    }
}
