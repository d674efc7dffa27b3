/*
 * Moves a server into the configuration stage and asks that host's configuration service to start
 * CW. This happens either when Start is called directly or when the supervisor reports that
 * installation finished on the host. Start finds the server in the current installation session by
 * a case-insensitive name and records it as Running in the Configuration stage. When the server is
 * the main poller in a session with more than one server, Start first asks every other server to
 * stop its services in parallel and waits up to 60 seconds. Register must be called before the
 * event path can work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Operations;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Events;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.WindowsServices;

namespace ValteMex.Administration.InstallExecutor.Starters
{
    public class ConfigurationWizardStarter : IConfigurationWizardStarter, IStateChangeAction
    {
        private readonly ISwAdminInternalProxyFactoryWrapper internalProxyFactoryWrapper;
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly ILogger logger;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="internalProxyFactoryWrapper">proxy factory</param>
        /// <param name="sessionRepository">session repository</param>
        /// <param name="loggerFactory">logger factory</param>
        /// <exception cref="ArgumentNullException">when any required argument is not set</exception>
        public ConfigurationWizardStarter(ISwAdminInternalProxyFactoryWrapper internalProxyFactoryWrapper,
            IInstallationSessionRepository sessionRepository, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(internalProxyFactoryWrapper, nameof(internalProxyFactoryWrapper));
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.internalProxyFactoryWrapper = internalProxyFactoryWrapper;
            this.sessionRepository = sessionRepository;
            // The logger is created for the runtime type, so a subclass logs under its own type
            // name.
            logger = loggerFactory(GetType());
        }

        /// <summary>
        /// Register for client to the event
        /// </summary>
        /// <param name="supervisor">supervisor which manages stages</param>
        public void Register(IInstallationStateSupervisor supervisor)
        {
            // Only the subscription happens here. Start later runs on whatever thread raises the
            // event, and any exception it rethrows goes back to that caller.
            supervisor.InstallationCompletedEvent += OnInstallationCompletedEvent;
        }

        /// <summary>
        /// Start CW on the orion server via its CW service
        /// </summary>
        /// <param name="hostname">Orion server name</param>
        /// <exception cref="InvalidOperationException">when provided hostname cannot be found</exception>
        public void Start(string hostname)
        {
            try
            {
                var servers = sessionRepository.GetCurrent().OrionServers;
                // First throws InvalidOperationException when no server matches, and the catch
                // below logs and rethrows it. The match ignores case, so "Poller1" finds
                // "POLLER1".
                var server = servers.First(s => s.Name.EqualsIgnoreCase(hostname));

                // The stage is saved before any remote call, so the session already shows
                // configuration as running while services on the other servers are being stopped.
                server.StageProgress = OrionServerStageProgress.Running;
                server.Stage = OrionServerStage.Configuration;
                sessionRepository.UpdateOrionServer(server);

                // A session that holds only the main poller has no other servers to stop. With
                // three servers, for example, the two that are not this one are passed on.
                if (server.IsMainPoller() && servers.Count > 1)
                {
                    logger.Debug("Stopping all services on scalability engines...");
                    StopAllServicesOnSEs(servers.Except(new[] { server }).ToArrayIfNeeded());
                }

                using var proxy = internalProxyFactoryWrapper.CreateConfigurationServiceProxy(hostname);
                // Runs after the stop attempt, whether or not that attempt finished within the
                // timeout.
                proxy.StartConfiguration();
            }
            catch (Exception e)
            {
                logger.Error($"Failed to start CW on poller {hostname}.", e);
                throw;
            }
        }

        private void OnInstallationCompletedEvent(object sender, InstallationCompleteArgs args)
        {
            Start(args.HostName);
        }

        /// <summary>
        /// Starts one task per server, and each task stops the listed services through that host's
        /// remote service manager. Failures are logged per server and swallowed, so one unreachable
        /// host neither blocks the others nor faults the WaitAll below.
        /// </summary>
        private void StopAllServicesOnSEs(InstallationSessionOrionServer[] servers)
        {
            var tasks = new List<Task>();

            foreach (var server in servers)
            {
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        using var proxy =
                            internalProxyFactoryWrapper.CreateRemoteServiceManagerProxy(server.Name);

                        await proxy.StopAll(ServiceNames.SWAServiceName, ServiceNames.NetTcpPortSharingServiceName).ConfigureAwait(false);
                        logger.Debug($"Stopping services operation finished on {server.Name}");
                    }
                    catch (Exception e)
                    {
                        logger.Error($"Error occured during stopping services on server : {server.Name}.", e);
                    }
                }));
            }

            // WaitAll returns false after 60 seconds if any task is still running. Those tasks are
            // not cancelled and keep running in the background, and the caller goes on in either
            // case.
            if (Task.WaitAll(tasks.ToArray(), TimeSpan.FromSeconds(60)))
            {
                logger.Debug($"Stopping services operation finished on all servers within the allotted time");
            }
            else
            {
                logger.Debug($"Stopping services operation did not finish within the allotted time. Check SEs logs for more info.");
            }
        }
    }
}
