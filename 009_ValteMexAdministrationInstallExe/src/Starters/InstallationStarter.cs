/*
 * Starts the installation runner service on a server in the current installation session, either
 * on request or when the supervisor reports that download completed for that host. Start finds the
 * server by a case-insensitive name and skips it when installation there has already finished or
 * failed. Otherwise it marks the server Running in the Installation stage and calls the runner.
 * The main poller also receives the catalog packages of the selected products that are of type
 * Product or Bundle. In remediate-services sessions the download event starts nothing; for the
 * main poller it instead calls the completion callback that Register captured.
 */
using System;
using System.Linq;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Operations;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Events;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.InstallExecutor.Exceptions;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.InstallExecutor.Starters
{
    public class InstallationStarter : IStateChangeAction, IInstallationStarter
    {
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly IFilteredCatalogPackagesProvider filteredCatalogPackagesProvider;
        private readonly ISwAdminInternalProxyFactoryWrapper internalProxyFactoryWrapper;
        private readonly ILogger logger;
        /// <summary>
        /// Serializes the stage update and the runner call, so two Start calls on this instance do
        /// not interleave those steps.
        /// </summary>
        private readonly object lockObject = new object();
        /// <summary>
        /// Set by Register. Until then it is null, and the remediate-services path skips the
        /// report.
        /// </summary>
        private Action reportMainPollerCompleted;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sessionRepository">session repository</param>
        /// <param name="loggerFactory">logger factory</param>
        /// <exception cref="ArgumentNullException">when any required argument is not set</exception>
        public InstallationStarter(
            IInstallationSessionRepository sessionRepository,
            IFilteredCatalogPackagesProvider filteredCatalogPackagesProvider,
            ISwAdminInternalProxyFactoryWrapper internalProxyFactoryWrapper,
            Func<Type, ILogger> loggerFactory)
        {

            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(internalProxyFactoryWrapper, nameof(internalProxyFactoryWrapper));
            Require.NotNull(filteredCatalogPackagesProvider, nameof(filteredCatalogPackagesProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.sessionRepository = sessionRepository;
            this.filteredCatalogPackagesProvider = filteredCatalogPackagesProvider;
            this.internalProxyFactoryWrapper = internalProxyFactoryWrapper;
            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Register for client to the event
        /// </summary>
        /// <param name="supervisor">supervisor which manages stages</param>
        public void Register(IInstallationStateSupervisor supervisor)
        {
            supervisor.DownloadCompletedEvent += OnDownloadCompleted;

             // The supervisor method is only captured here, not invoked. CanStartInstallation
             // calls it later.
             reportMainPollerCompleted = supervisor.ReportMainPollerConfigurationCompleted;

        }

        /// <summary>
        /// Start Installation service
        /// </summary>
        /// <param name="hostname">Orion Server Name</param>
        /// <exception cref="ArgumentNullException">when required parameter is not set</exception>
        /// <exception cref="OrionServerHostNameException">when server name is incorrect</exception>
        public void Start(string hostname)
        {
            try
            {
                logger.Info($"Starting installation on poller {hostname}");
                var session = sessionRepository.GetCurrent();

                // A missing server shows up as null here and is turned into an
                // OrionServerHostNameException below, which the outer catch logs and rethrows.
                var server = session.OrionServers.FirstOrDefault(x => x.Name.Equals(hostname, StringComparison.InvariantCultureIgnoreCase));
                if (server == null)
                {
                    throw new OrionServerHostNameException("Cannot find server with the following host name: " + hostname);
                }

                // A server in the Installation stage goes on when its progress is Running or any
                // other state. Only Finished or Failed returns early, with a warning and without
                // touching the session.
                if ((server.Stage == OrionServerStage.Installation &&
                    (server.StageProgress == OrionServerStageProgress.Failed || server.StageProgress == OrionServerStageProgress.Finished)))
                {
                    logger.Warn($"Installation is already {server.StageProgress} on server {server.Name}");
                    return;
                }

                lock (lockObject)
                {
                    // The stage change is written through the repository's update callback, keyed
                    // by host name, before the runner proxy is created.
                    sessionRepository.UpdateOrionServer(hostname, serverToUpdate =>
                    {
                        serverToUpdate.StageProgress = OrionServerStageProgress.Running;
                        serverToUpdate.Stage = OrionServerStage.Installation;
                    });

                    using var proxy = internalProxyFactoryWrapper.CreateInstallationRunnerServiceProxy(hostname);

                    if (server.IsMainPoller())
                    {
                        // Each selected package is looked up in the filtered catalog, and only
                        // entries of type Product or Bundle are passed on. For example, a
                        // selection of one product, one bundle and one package of another type
                        // sends two packages.
                        var productsToInstall = session.SelectedProducts
                            .Select(package => filteredCatalogPackagesProvider.Find(package))
                            .ToArray()
                            .Where(package => package.Type == PackageType.Product || package.Type == PackageType.Bundle)
                            .ToArray();

                        proxy.StartWithProductsToInstall(productsToInstall);
                    }
                    else
                    {
                        // Servers other than the main poller start without a product list.
                        proxy.Start();
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error($"Failed to start installation on poller {hostname}.", e);
                throw;
            }
        }

        /// <summary>
        /// Runs on the download event. When CanStartInstallation returns false nothing is started,
        /// and exceptions from either call reach whoever raised the event.
        /// </summary>
        private void OnDownloadCompleted(object sender, DownloadCompleteArgs args)
        {
            if (CanStartInstallation(args.HostName))
            {
                Start(args.HostName);
            }
        }

        /// <summary>
        /// Returns false when there is no current session or when the session is a
        /// remediate-services session. It returns true for every other session type.
        /// </summary>
        private bool CanStartInstallation(string hostName)
        {
            try
            {
                var session = sessionRepository.GetCurrent();

                if (session == null)
                {
                    return false;
                }

                if (session.Type == InstallationSessionType.RemediateServices)
                {
                    logger.Info($"Detected {InstallationSessionType.RemediateServices} session type.");

                    // In a remediate-services session only the main poller triggers the report,
                    // and only if Register has stored the callback. Every server, main or not,
                    // then returns false, so no installation starts.
                    if (session.OrionServers
                        .FirstOrDefault(x => x.Name.Equals(hostName, StringComparison.InvariantCultureIgnoreCase))
                        .IsMainPoller() && reportMainPollerCompleted != null)
                    {
                        reportMainPollerCompleted();
                        logger.Info($"Main poller DownloadCompleted reported because of {InstallationSessionType.RemediateServices} session type");
                    }

                    logger.Info($"Skipping installation on poller {hostName} because of {InstallationSessionType.RemediateServices} session type");
                    return false;
                }
            }
            catch (Exception e)
            {
                // Errors while reading the session are logged and rethrown, so the download
                // handler starts nothing.
                logger.Error($"Failed to execute installation session OnDownloadCompleted actions on poller {hostName}.", e);
                throw;
            }


            return true;
        }
    }
}
