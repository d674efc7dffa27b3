/*
 * Exposes a WCF operation that starts centralized upgrade pre-staging on a background task. The
 * caller gets a fault when an installation session already exists. Otherwise the work runs under a
 * static lock: it loads the main install and update state, creates an upgrade session and checks
 * every server for updates in parallel, dropping servers whose check fails. If no updatable server
 * remains, the session is cancelled; otherwise pre-staging and the download on the main poller are
 * started, and any exception cancels the session.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true,
        AutomaticSessionShutdown = true,
        UseSynchronizationContext = false,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class CentralizedUpgradeManagerService : ICentralizedUpgradeManagerService
    {
        private readonly IInstallationSessionService installationSessionService;
        private readonly IUpdateStateService updateStateService;
        private readonly IDownloadControlService downloadControlService;
        private readonly IFilteredCatalogPackagesProvider packagesProvider;
        private readonly ILogger logger;
        /// <summary>
        /// Static, so it serializes pre-staging across all instances of this class.
        /// </summary>
        private static readonly object syncLock = new object();

        public CentralizedUpgradeManagerService(
            IInstallationSessionService installationSessionService,
            IUpdateStateService updateStateService,
            IDownloadControlService downloadControlService,
            IFilteredCatalogPackagesProvider packagesProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installationSessionService, nameof(installationSessionService));
            Require.NotNull(updateStateService, nameof(updateStateService));
            Require.NotNull(downloadControlService, nameof(downloadControlService));
            Require.NotNull(packagesProvider, nameof(packagesProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installationSessionService = installationSessionService;
            this.updateStateService = updateStateService;
            this.downloadControlService = downloadControlService;
            this.packagesProvider = packagesProvider;
            this.logger = loggerFactory(GetType());
        }

        public void StartPreStaging()
        {
            this.logger.Debug($"{nameof(StartPreStaging)} called");
            if (this.installationSessionService.GetCurrent() != null)
            {
                ThrowException("Centralized upgrade is in progress. You can not proceed while you have active CU session.");
            }
            // The task is not awaited, so the operation returns as soon as the work is queued, and
            // later failures are only logged.
            this.StartPreStagingAsync(InstallAndUpdateStateParameters.Default);
        }

        /// <summary>
        /// Returns the task so that internal callers can pass their own parameters and wait for
        /// completion; StartPreStaging ignores it.
        /// </summary>
        internal Task StartPreStagingAsync(InstallAndUpdateStateParameters installAndUpdateArgs)
        {
            return Task.Run(() => StartPreStagingInternal(installAndUpdateArgs));
        }

        private void StartPreStagingInternal(InstallAndUpdateStateParameters installAndUpdateArgs)
        {
            try
            {
                lock (syncLock)
                {
                    // Checked again under the lock because another call may have created a session
                    // since the check in StartPreStaging; in that case the later call returns
                    // quietly instead of faulting.
                    if (this.installationSessionService.GetCurrent() != null)
                    {
                        logger.Debug("Centralized upgrade already is in progress.");
                        return;
                    }

                    this.updateStateService.GetMainCuInstallAndUpdateStateWithParameters(installAndUpdateArgs);

                    var session = this.installationSessionService.GetOrCreate(InstallationSessionType.Upgrade);

                    installationSessionService.StartConnectionCheck();

                    // Blocks until every server check has finished, and only then is the session
                    // read again to look for updatable servers.
                    CheckServerForUpdates(session.OrionServers);

                    if (!installationSessionService.GetCurrent().OrionServers.Updatable().Any())
                    {
                        logger.Debug("There are not any servers to update.");
                        installationSessionService.CancelSession();
                        return;
                    }

                    logger.Debug("Start pre-staging on main poller");

                    downloadControlService.StartPreStaging();

                    downloadControlService.StartDownloadOnMain();

                    logger.Debug("Pre-staging has been started successfully");
                }
            }
            catch (Exception ex)
            {
                // Any failure in the steps above, including an exception that escapes the parallel
                // server checks, is logged and cancels the session; nothing reaches the WCF
                // caller.
                logger.Error("Error occured during pre-staging environment", ex);
                installationSessionService.CancelSession();
            }
        }

        /// <summary>
        /// A failing check removes only that server from the session, so the other servers are
        /// still checked; an exception thrown by the exclusion itself escapes Parallel.ForEach as
        /// an AggregateException.
        /// </summary>
        private void CheckServerForUpdates(System.Collections.Generic.ICollection<InstallationSessionOrionServer> servers)
        {
            Parallel.ForEach(servers, server =>
            {
                try
                {
                    installationSessionService.CheckServerForUpdates(server.Name);
                }
                catch (Exception ex)
                {
                    logger.Error($"Error occured during checking connection to server {server.Name}. " +
                                 $"Server will be excluded from session", ex);
                    installationSessionService.ExcludeServerFromSession(server.Name);
                }
            });
        }

        /// <summary>
        /// Logs the message and throws it as a FaultException, which WCF returns to the client as a
        /// fault carrying that message.
        /// </summary>
        private void ThrowException(string message)
        {
            logger.Error(message);
            throw new FaultException(message);
        }
    }
}
