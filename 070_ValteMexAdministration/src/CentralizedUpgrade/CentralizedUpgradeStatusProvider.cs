/*
 * Builds the per-server download and install status for a centralized upgrade from the current
 * installation session. GetDownloadAndInstallStatus reads the session's servers and moves any
 * server blocked by a preflight check into the not-upgradable group, marking it Excluded. It then
 * turns each server into a response DTO. For each server, a keep-alive timeout check may run
 * first. A failed server then gets its error report parsed from stored JSON, and installation
 * progress takes precedence over download progress. Failures found here are saved through the
 * session repository, and a download-stage timeout also asks the download control service to start
 * queued servers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ValteMex.Administration.AdminService;
using ValteMex.Administration.CentralizedUpgrade.WebApi.Model;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Installer;
using ValteMex.Administration.InstallExecutor.Session;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public class CentralizedUpgradeStatusProvider : ICentralizedUpgradeStatusProvider
    {
        /// <summary>
        /// Shown in the response and stored on the server when IsFailedByKeepAliveTimeout detects a
        /// timeout.
        /// </summary>
        private const string KeepAliveTimeoutMessage = "Communication error - There was " +
                                                       "no response from installer for " +
                                                       "a longer period of time. Make sure " +
                                                       "connection to the machine is " +
                                                       "working and ValteMex " +
                                                       "Administration service is up and " +
                                                       "running.";

        private readonly ILogger logger;
        private readonly IKeepAliveTimeoutHandler keepAliveTimeoutHandler;
        private readonly IInstallationSessionRepository installationSessionRepository;
        private readonly IInstallationSessionValuesProvider installationSessionValueProvider;
        private readonly IPreflightCheckDataProvider preflightCheckDataProvider;
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper;

        /// <summary>
        /// Each dependency is checked for null before it is stored; the logger comes from calling
        /// the factory with the runtime type, so a subclass logs under its own type.
        /// </summary>
        public CentralizedUpgradeStatusProvider(
            Func<Type, ILogger> loggerFactory,
            IKeepAliveTimeoutHandler keepAliveTimeoutHandler,
            IInstallationSessionRepository installationSessionRepository,
            IInstallationSessionValuesProvider installationSessionValueProvider,
            IPreflightCheckDataProvider preflightCheckDataProvider,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper)
        {
            Require.NotNull(keepAliveTimeoutHandler, nameof(keepAliveTimeoutHandler));
            Require.NotNull(installationSessionRepository, nameof(installationSessionRepository));
            Require.NotNull(installationSessionValueProvider, nameof(installationSessionValueProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(preflightCheckDataProvider, nameof(preflightCheckDataProvider));
            Require.NotNull(swAdminInternalProxyFactoryWrapper, nameof(swAdminInternalProxyFactoryWrapper));

            this.keepAliveTimeoutHandler = keepAliveTimeoutHandler;
            this.installationSessionRepository = installationSessionRepository;
            this.installationSessionValueProvider = installationSessionValueProvider;
            this.preflightCheckDataProvider = preflightCheckDataProvider;
            this.swAdminInternalProxyFactoryWrapper = swAdminInternalProxyFactoryWrapper;
            logger = loggerFactory(GetType());
        }

        public UpdatesAvailableStatus GetUpdatesAvailableStatus()
        {
            // A null from the values provider becomes a default-constructed status, so callers
            // never receive null.
            return installationSessionValueProvider.GetUpdatesAvailableStatus() ?? new UpdatesAvailableStatus();
        }

        public DownloadAndInstallStatus GetDownloadAndInstallStatus()
        {
            var currentSession = installationSessionRepository.GetCurrent();
            // The server list is enumerated several times below: by the blocker check, Upgradable,
            // NotUpgradable and Any.
            var allServers = currentSession.OrionServers.ToArrayIfNeeded();
            // As a side effect of this status read, GetServersWithBlockers also sets each blocked
            // server's PreInstallState to Excluded.
            var serversWithBlockers = GetServersWithBlockers(allServers).ToArrayIfNeeded();
            // A blocked server is taken out of the upgradable set and added to the not-upgradable
            // set. For example, if A is upgradable but blocked, B is upgradable and C is not
            // upgradable, the result is upgradable {B} and not upgradable {C, A}. Union returns
            // distinct elements, so a server that is both not upgradable and blocked appears once.
            var upgradeableServers = allServers.Upgradable().Except(serversWithBlockers);
            var notUpgradableServers = allServers.NotUpgradable().Union(serversWithBlockers);
            // True when any main poller is updated for the session type; GetStatusesDTO uses this
            // flag to decide whether keep-alive timeouts are checked.
            var isMainPollerUpdated = allServers.Any(x => x.IsMainPoller() && x.IsServerUpdated(currentSession.Type));

            return new DownloadAndInstallStatus
                   {
                       UpgradableServers = GetStatusesDTO(upgradeableServers, isMainPollerUpdated, true).ToArrayIfNeeded(),
                       NotUpgradableServers = GetStatusesDTO(notUpgradableServers, isMainPollerUpdated, false).ToArrayIfNeeded()
                   };
        }

        /// <summary>
        /// The host name is matched exactly and case-sensitively against the current session, and
        /// only the first match is used; an unknown name is ignored without error.
        /// </summary>
        public void SetServerFailedState(string hostName, string message)
        {
            var server = installationSessionRepository.GetCurrent().OrionServers.FirstOrDefault(s => s.Name == hostName);
            if (server != null)
            {
                SetFailedStateForServer(server, message);
            }
        }

        /// <summary>
        /// The Select is deferred, so its side effects run only when the result is enumerated.
        /// These side effects are persisting a failure and starting queued downloads.
        /// </summary>
        private IEnumerable<DownloadAndInstallStatusServerResponse> GetStatusesDTO(
            IEnumerable<InstallationSessionOrionServer> servers,
            bool isMainPollerUpdated,
            bool checkForTimeout)
        {
            return servers.Select(server =>
                                  {
                                      var downloadAndInstallStatusResponse = new DownloadAndInstallStatusServerResponse(server);
                                      downloadAndInstallStatusResponse.IsMainPollerUpToDate = isMainPollerUpdated;

                                      // The timeout check runs only for a non-main-poller server,
                                      // only after the main poller is updated, and only in the
                                      // upgradable group. A download-stage timeout returns at once
                                      // with just the timeout message and skips error and progress
                                      // parsing.
                                      if (!server.IsMainPoller() && isMainPollerUpdated && checkForTimeout && IsFailedByKeepAliveTimeout(server, ref downloadAndInstallStatusResponse))
                                      {
                                          return downloadAndInstallStatusResponse;
                                      }

                                      // After an installation or configuration timeout, processing
                                      // continues here. SetErrorReport can therefore replace the
                                      // timeout message with the stored error message.
                                      if (server.StageProgress == OrionServerStageProgress.Failed)
                                      {
                                          SetErrorReport(downloadAndInstallStatusResponse);
                                      }

                                      // When Installation JSON is present, Download is never
                                      // consulted, even if that JSON fails to parse, because
                                      // CheckForInstallationStatus still returns true.
                                      if (CheckForInstallationStatus(server, ref downloadAndInstallStatusResponse))
                                      {
                                          return downloadAndInstallStatusResponse;
                                      }

                                      CheckForDownloadStatus(server, ref downloadAndInstallStatusResponse);
                                      return downloadAndInstallStatusResponse;
                                  });
        }

        /// <summary>
        /// This function checks for servers that should not be upgraded because of preflight check outcomes and marks them as not selected
        /// </summary>
        /// <param name="servers">Servers to check</param>
        private IEnumerable<InstallationSessionOrionServer> GetServersWithBlockers(IEnumerable<InstallationSessionOrionServer> servers)
        {
            // ToList makes the preflight check run once per server; the same server objects are
            // both mutated and returned. The Excluded state is set on the objects only, and
            // nothing here saves it through the repository.
            var serversWithBlockers = servers.Where(server => preflightCheckDataProvider.IsBlockedByPreflightCheck(server)).ToList();
            serversWithBlockers.ForEach(server =>
                                        {
                                            server.PreInstallState = OrionServerPreInstallState.Excluded;
                                        });
            return serversWithBlockers;
        }

        /// <summary>
        /// Fills Percent and DownloadSpeed from the server's Download JSON. Returns false only when
        /// there is no JSON. Returns true even when parsing fails: the error is logged and the DTO
        /// fields keep their previous values.
        /// </summary>
        private bool CheckForDownloadStatus(InstallationSessionOrionServer server, ref DownloadAndInstallStatusServerResponse downloadAndInstallStatusResponse)
        {
            if (string.IsNullOrWhiteSpace(server.Download))
            {
                return false;
            }

            try
            {
                var downloadStatus = JsonConvert.DeserializeObject<DownloadReport>(server.Download);
                downloadAndInstallStatusResponse.Percent = downloadStatus.Percent;
                downloadAndInstallStatusResponse.DownloadSpeed = downloadStatus.DownloadSpeed;
            }
            catch (Exception exception)
            {
                logger.Error("Error while deserializing to DownloadReport. Object: " + server.Download + ".", exception);
            }

            return true;
        }

        /// <summary>
        /// Works the same way as CheckForDownloadStatus but reads the Installation JSON. The int
        /// cast drops any fractional percent, so 42.9 becomes 42.
        /// </summary>
        private bool CheckForInstallationStatus(InstallationSessionOrionServer server, ref DownloadAndInstallStatusServerResponse downloadAndInstallStatusResponse)
        {
            if (string.IsNullOrWhiteSpace(server.Installation))
            {
                return false;
            }

            try
            {
                var installationStatus = JsonConvert.DeserializeObject<InstallationProgressEventContent>(server.Installation);
                downloadAndInstallStatusResponse.Percent = (int)installationStatus.Percent;
            }
            catch (Exception exception)
            {
                logger.Error("Error while deserializing to InstallationProgressEventContent. Object: " + server.Installation + ".", exception);
            }

            return true;
        }

        /// <summary>
        /// Returns true only for a timed-out server in the Download stage. In that case the server
        /// is marked Failed, the change is saved, and the download control service is asked to
        /// start downloads on queued servers. For Installation and Configuration, it only sets
        /// IsTimeoutReached when the stage progress is Failed or NotStarted, then returns false so
        /// the caller keeps filling the DTO.
        /// </summary>
        private bool IsFailedByKeepAliveTimeout(InstallationSessionOrionServer server, ref DownloadAndInstallStatusServerResponse downloadAndInstallStatusResponse)
        {
            if (keepAliveTimeoutHandler.CheckForTimeout(server))
            {
                downloadAndInstallStatusResponse.Message = KeepAliveTimeoutMessage;

                switch (server.Stage)
                {
                    case OrionServerStage.Download:
                        SetFailedStateForServer(server, KeepAliveTimeoutMessage);
                        logger.Debug("KeepAlive timeout reached for server " + server.Name + ". Trying to start downloading on queued servers.");
                        // The using block disposes the proxy right after its single call.
                        using (var proxy = swAdminInternalProxyFactoryWrapper.CreateDownloadControlServiceProxy())
                        {
                            proxy.StartDownloadOnQueuedServers();
                        }

                        return true;

                    case OrionServerStage.Installation:
                    case OrionServerStage.Configuration:
                        downloadAndInstallStatusResponse.IsTimeoutReached = server.StageProgress == OrionServerStageProgress.Failed || server.StageProgress == OrionServerStageProgress.NotStarted;
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Together with the failure state and message, KeepAlive is set to the current UTC time,
        /// and the change is saved through the repository.
        /// </summary>
        private void SetFailedStateForServer(InstallationSessionOrionServer server, string message)
        {
            server.StageProgress = OrionServerStageProgress.Failed;
            server.Message = message;
            server.KeepAlive = DateTime.UtcNow;
            installationSessionRepository.UpdateOrionServer(server);
        }

        /// <summary>
        /// Chooses the parser by the DTO's stage. Download reads the Download JSON; Installation
        /// and Configuration both read the Installation JSON but deserialize it to different types.
        /// Any parse exception is logged, and the default ErrorReport created at the top is kept.
        /// </summary>
        private void SetErrorReport(DownloadAndInstallStatusServerResponse downloadAndInstallStatusServerResponse)
        {
            ErrorReport errorReport = new ErrorReport();

            try
            {
                switch (downloadAndInstallStatusServerResponse.Stage)
                {
                    case OrionServerStage.Download:
                        errorReport = GetDownloadErrorReport(downloadAndInstallStatusServerResponse.Download);
                        break;
                    case OrionServerStage.Installation:
                        errorReport = GetInstallationErrorReport(downloadAndInstallStatusServerResponse.Installation);
                        break;
                    case OrionServerStage.Configuration:
                        errorReport = GetConfigurationErrorReport(downloadAndInstallStatusServerResponse.Installation);
                        break;
                    default:
                        errorReport.ErrorMessage = "Unknown error occured during Centralized Upgrade session.";
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Error getting ErrorReport for server '{downloadAndInstallStatusServerResponse.Name}' stage '{downloadAndInstallStatusServerResponse.Stage}'", ex);
            }

            // A null report or a null ErrorMessage keeps the existing Message, but Suggestion is
            // always assigned and becomes null when there is no report.
            downloadAndInstallStatusServerResponse.Message = errorReport?.ErrorMessage ?? downloadAndInstallStatusServerResponse.Message;
            downloadAndInstallStatusServerResponse.Suggestion = errorReport?.Suggestion;
        }

        /// <summary>
        /// Returns null when there is no JSON. Otherwise returns the ErrorReport nested in the
        /// deserialized progress event; malformed JSON throws out to SetErrorReport.
        /// </summary>
        private ErrorReport GetInstallationErrorReport(string errorMessage)
        {
            if (string.IsNullOrWhiteSpace(errorMessage))
                return null;

            var installationProgressEventContent = JsonConvert.DeserializeObject<InstallationProgressEventContent>(errorMessage);
            return installationProgressEventContent.ErrorReport;
        }

        /// <summary>
        /// Same pattern as GetInstallationErrorReport, applied to the DownloadReport shape.
        /// </summary>
        private ErrorReport GetDownloadErrorReport(string errorMessage)
        {
            if (string.IsNullOrWhiteSpace(errorMessage))
                return null;

            var downloadProgressEventContent = JsonConvert.DeserializeObject<DownloadReport>(errorMessage);
            return downloadProgressEventContent.ErrorReport;
        }

        /// <summary>
        /// Configuration failures are read from the Installation field as a bare ErrorReport. A
        /// message that matches IsKnownDatabaseError is replaced by the manual Configuration Wizard
        /// instruction, and that replacement sets only ErrorMessage.
        /// </summary>
        private ErrorReport GetConfigurationErrorReport(string errorMessage)
        {
            if (string.IsNullOrWhiteSpace(errorMessage))
                return null;

            var errorReport = JsonConvert.DeserializeObject<ErrorReport>(errorMessage);

            // If it's not a known db configuration error, return the original error report as is
            var isKnownDatabaseError = IsKnownDatabaseError(errorReport.ErrorMessage);
            if (!isKnownDatabaseError)
                return errorReport;

            return CreateErrorReportWithManualCWRun();
        }

        private ErrorReport CreateErrorReportWithManualCWRun()
        {
            return new ErrorReport()
                   {
                       ErrorMessage = "Automatic configuration of the Scalability Engines did not succeed and requires attention. Log on the machine and run Configuration Wizard manually to finish upgrade."
                   };
        }

        /// <summary>
        /// Both conditions must hold: the message must start with "Database configuration failed",
        /// and it must contain one of the listed fragments anywhere. For example, "Database
        /// configuration failed: Exception when configuring Log Analyzer Database." matches, while
        /// the same fragment without that prefix does not.
        /// </summary>
        private bool IsKnownDatabaseError(string originalErrorMessage)
        {
            var knownDbErrors = new[]
                                {
                                    "Failed to execute step \"Updating user account ...\"",
                                    "Exception when configuring Log Analyzer Database.",
                                    "Exception while configuring plugin Log Analyzer component Orion Database.",
                                    "Failed to configure Log Analyzer due to errors when retrieving Log Analyzer DB connection string from Orion DB."
                                };

            return originalErrorMessage.StartsWith("Database configuration failed") && knownDbErrors.Any(originalErrorMessage.Contains);
        }
    }
}
