/*
 * Decides when the SWA service updates itself and reports update progress. TryUpdate first checks
 * the server role, a settings flag and whether a centralized upgrade session is active. It then
 * follows the same StartUpdate path that ForceUpdate takes directly: skip if a main update is
 * marked as running within its timeout, skip if the latest published version is not greater than
 * the running one, otherwise call the update executor and record the start. The running flag and
 * start time are static, so every instance in the process shares them. Both entry points catch and
 * log every exception.
 */
using System;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.VersionData;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.Utils.System;

namespace ValteMex.Administration.Update
{
    public interface ISwaUpdateChecker
    {
        void TryUpdate();
        void ForceUpdate();
        bool IsUpdateRunning();
        string GetSwaUpdateStatus();
        bool IsNewVersionAvailable();
    }

    public class SwaUpdateChecker : ISwaUpdateChecker
    {
        /// <summary>
        /// Static so that every instance sees the same in-progress mark; only SetUpdateRunning
        /// writes it, and nothing in this class sets it back to false, so IsMainSwaUpdateRunning
        /// relies on the timeout instead.
        /// </summary>
        private static bool swaMainUpdateRunning = false;
        /// <summary>
        /// UTC time of the last successful executor call; MinValue until the first update starts.
        /// </summary>
        private static DateTime lastSwaUpdateStartedDateTime = DateTime.MinValue;
        /// <summary>
        /// Window, in minutes after this process started, during which servers not yet updated
        /// count as an update in progress.
        /// </summary>
        private const int swaSeUpdateDefaultTimeoutMinutes = 2;

        private readonly IVersionDataProvider versionDataProvider;
        private readonly ISwaUpdateExecutor swaUpdateExecutor;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly ISwaVersionProvider swaVersionProvider;
        private readonly IOrionSettingsProvider orionSettingsProvider;
        private readonly IOptions options;
        private readonly IProcessStatics processStatics;
        private readonly IOrionDbDataProvider orionDbDataProvider;
        private readonly ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider;
        private readonly ILogger logger;
        
        public SwaUpdateChecker(
            IVersionDataProvider versionDataProvider,
            ISwaUpdateExecutor swaUpdateExecutor,
            IServerRoleProvider serverRoleProvider,
            ISwaVersionProvider swaVersionProvider,
            IOrionSettingsProvider orionSettingsProvider,
            IOptions options,
            IProcessStatics processStatics,
            IOrionDbDataProvider orionDbDataProvider,
            ICentralizedUpgradeInfoProvider centralizedUpgradeInfoProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(versionDataProvider, nameof(versionDataProvider));
            Require.NotNull(swaUpdateExecutor, nameof(swaUpdateExecutor));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(swaVersionProvider, nameof(swaVersionProvider));
            Require.NotNull(orionSettingsProvider, nameof(orionSettingsProvider));
            Require.NotNull(options, nameof(options));
            Require.NotNull(processStatics, nameof(processStatics));
            Require.NotNull(orionDbDataProvider, nameof(orionDbDataProvider));
            Require.NotNull(centralizedUpgradeInfoProvider, nameof(centralizedUpgradeInfoProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.versionDataProvider = versionDataProvider;
            this.swaUpdateExecutor = swaUpdateExecutor;
            this.serverRoleProvider = serverRoleProvider;
            this.swaVersionProvider = swaVersionProvider;
            this.orionSettingsProvider = orionSettingsProvider;
            this.options = options;
            this.processStatics = processStatics;
            this.orionDbDataProvider = orionDbDataProvider;
            this.centralizedUpgradeInfoProvider = centralizedUpgradeInfoProvider;
            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Scheduled entry point; exceptions from the checks or from the update are logged at error
        /// level and never reach the caller.
        /// </summary>
        public void TryUpdate()
        {
            try
            {
                if (ShouldUpdateSwa())
                {
                    StartUpdate();
                }
            }
            catch (Exception ex)
            {
                logger.Error("Error while trying to update SWA service.", ex);
            }
        }

        /// <summary>
        /// Skips the role, setting and session checks of ShouldUpdateSwa, but StartUpdate still
        /// refuses to run while a main update is in progress or when no newer version exists.
        /// </summary>
        public void ForceUpdate()
        {
            try
            {
                StartUpdate();
            }
            catch (Exception ex)
            {
                logger.Error("Error while trying to force update SWA service.", ex);
            }
        }

        /// <summary>
        /// True if this process started a main update within its timeout, or if the database
        /// reports servers not yet updated shortly after process start.
        /// </summary>
        public bool IsUpdateRunning()
        {
            var result = IsMainSwaUpdateRunning()
                         || IsSeSwaUpdateRunning();

            logger.Debug($"IsSwaUpdateRunning called, result is {result}. MainUpdateRunning = {swaMainUpdateRunning};");

            return result;
        }

        public string GetSwaUpdateStatus()
        { 
            int serversCount = orionDbDataProvider.GetServersCount();
            int notUpdatedServersCount = orionDbDataProvider.GetNotUpdatedServersCount();

            // Reports updated over total, e.g. 5 servers with 2 not updated gives 3/5; the two
            // counts come from separate calls, so they may reflect different moments.
            return $"{serversCount - notUpdatedServersCount}/{serversCount}";
        }

        public bool IsNewVersionAvailable()
        {
            // The dev flag short-circuits before any version lookup, so StartUpdate then treats
            // the update as not required.
            if (options.DevFlags.HasFlag(DevFlags.BlockSwaAutoUpdate))
            {
                logger.Info("Skipping check of new version of SWA - DevFlag flag BlockSwaAutoUpdate is set.");
                return false;
            }

            var isNewVersionAvailable = false;

            try
            {
                var serverConfig = versionDataProvider.GetLatestSwa();
                Version swaVersion = swaVersionProvider.Version;

                logger.Info($"Current SWA version: {swaVersion}. New version: {serverConfig.Version}");

                // Strict greater-than on System.Version, e.g. a published 2.1.1 against a running
                // 2.1.0 is true, and an equal version is false.
                isNewVersionAvailable = serverConfig.Version > swaVersion;
            }
            catch (Exception ex)
            {
                // Any lookup or comparison failure is logged as a warning and reported as no new
                // version, which StartUpdate treats as nothing to do.
                logger.Warn("Error while trying to get newest PC and compare versions.", ex);
            }

            return isNewVersionAvailable;
        }

        private bool IsSeSwaUpdateRunning()
        {
            var isUpdated = orionDbDataProvider.IsSwaUpdatedOnServers();
            // Measured from this process's start time, not from any update start: with the 2
            // minute limit, a process started 90 seconds ago gives true and one started 3 minutes
            // ago gives false.
            bool inTimeout = (DateTime.UtcNow - processStatics.GetCurrentProcessStartTimeUtc()).TotalMinutes < swaSeUpdateDefaultTimeoutMinutes;
            // Once the database reports the servers updated, this is false regardless of the
            // timeout window.
            return isUpdated ? false : inTimeout;
        }

        private bool IsMainSwaUpdateRunning()
        {
            if (swaMainUpdateRunning)
            {
                var now = DateTime.UtcNow;
                // The bound is inclusive: with a timeout of 30, a start exactly 30 minutes ago
                // still counts as running and 31 minutes ago does not, even though the flag stays
                // true.
                return (now - lastSwaUpdateStartedDateTime).TotalMinutes <= options.SwaAutoUpdateTimeoutMinutes;
            }

            return false;
        }

        /// <summary>
        /// Only the main-update check is used here; the SE check that IsUpdateRunning also uses
        /// does not block a start.
        /// </summary>
        private void StartUpdate()
        {
            logger.Info("Checking if update is not running.");

            if (IsMainSwaUpdateRunning())
            {
                logger.Info($"SWA service update is in progress.");
                return;
            }

            logger.Info($"Checking for new version of SWA service");

            if (!IsNewVersionAvailable())
            {
                logger.Info($"SWA service update is not required");
                return;
            }

            // If the executor throws, for example DownloadFailedException from the download,
            // SetUpdateRunning is not reached, so no in-progress mark is left and the next check
            // may try again.
            swaUpdateExecutor.Update();

            // The start time is recorded after the executor returns, and IsMainSwaUpdateRunning
            // measures its timeout from this point.
            SetUpdateRunning();
        }

        private static void SetUpdateRunning()
        {
            swaMainUpdateRunning = true;
            lastSwaUpdateStartedDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Each failed check logs its reason and returns false, and all three must pass for
        /// TryUpdate to proceed.
        /// </summary>
        private bool ShouldUpdateSwa()
        {
            if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
            {
                logger.Info("Skipping check for new version of SWA service on scalability engine.");
                return false;
            }

            if (!orionSettingsProvider.GetAllowSwaAutoUpdate())
            {
                logger.Info("Skipping check for new version of SWA service - Orion setting 'AllowSwaAutoUpdate' is false.");
                return false;
            }

            if (centralizedUpgradeInfoProvider.IsSessionActive)
            {
                logger.Info("Skipping check for new version of SWA service because Centralized Upgrade Session is active.");
                return false;
            }

            return true;
        }
    }
}
