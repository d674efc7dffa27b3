/*
 * Decides whether a manual installer run on this machine must be blocked. It uses two checks, each
 * computed lazily once per instance. One blocks while a centralized upgrade session is active and
 * includes this host or affects the main poller. The other blocks an additional server while the
 * configuration wizard has not finished on the main poller. The session comes from the local
 * repository when Orion is installed, and otherwise from a remote service proxy.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.Linq;

    using ValteMex.Administration.Contract;
    using ValteMex.Administration.Contract.AdminService.Session;
    using ValteMex.Administration.Contract.AdminService.WCF;
    using ValteMex.Administration.Contract.Installer.Session;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.ObjectModel;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Contract.WCF;
    using ValteMex.Administration.Utils;
    using ValteMex.Administration.Utils.Extensions;

    public class BlockFalconClientHandler : IBlockFalconClientHandler
    {
        private readonly IInstallationSession session;

        private readonly IHostConfiguration hostConfiguration;

        /// <summary>
        /// Lazy fields run their query on first access, and the result is reused for the handler's
        /// lifetime.
        /// </summary>
        private readonly Lazy<bool> isFalconBlockedBySession;
        private readonly Lazy<bool> isCwCompletedOnMain;
        private readonly IInstallationSessionRepository installationSessionRepository;
        private readonly ISwAdminProxyFactoryWrapper swaAdminProxyFactory;
        private readonly ILogger log;

        public BlockFalconClientHandler(
            IInstallationSession session,
            IHostConfiguration hostConfiguration,
            Func<Type, ILogger> loggerFactory,
            IInstallationSessionRepository installationSessionRepository,
            ISwAdminProxyFactoryWrapper swaAdminProxyFactory)
        {
            Require.NotNull(session, nameof(session));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(installationSessionRepository, nameof(installationSessionRepository));
            Require.NotNull(swaAdminProxyFactory, nameof(swaAdminProxyFactory));

            this.session = session;
            this.hostConfiguration = hostConfiguration;
            this.installationSessionRepository = installationSessionRepository;
            this.swaAdminProxyFactory = swaAdminProxyFactory;
            this.log = loggerFactory(this.GetType());

            this.isFalconBlockedBySession = new Lazy<bool>(this.IsFalconBlockedByCentralizedUpgrade);
            this.isCwCompletedOnMain = new Lazy<bool>(this.IsConfigurationWizardCompletedOnMain);
        }

        public bool IsBlockedByCentralizedUpgrade => this.isFalconBlockedBySession.Value;

        /// <summary>
        /// Blocks only non-main-poller servers whose main poller has not finished the configuration
        /// wizard. The wizard query runs first, so it is made even on the main poller.
        /// </summary>
        public bool IsBlockedByConfigurationWizard =>
            !this.isCwCompletedOnMain.Value
            && this.session.InstallationRole.ServerType != OrionServerType.MainPoller;

        /// <summary>
        /// Any failure to reach or query the admin service counts as completed, so an error never
        /// blocks through this check.
        /// </summary>
        private bool IsConfigurationWizardCompletedOnMain()
        {
            try
            {
                using (var client = this.swaAdminProxyFactory.CreateAdminServiceManagerProxy())
                {
                    return client.IsConfigurationWizardCompleted();
                }
            }
            catch (Exception exception)
            {
                this.log.Debug("Error while executing IsConfigurationWizardCompletedOnMain. ", exception);
                return true;
            }
        }

        /// <summary>
        /// Decision order: the skip option, then no session, allows the run. A main poller that is
        /// not updated for the session type blocks, and so does this host being that up-to-date
        /// main poller. Otherwise the run is blocked only if this host takes part in the session.
        /// Example: a session whose main poller is updated and whose server list omits this host
        /// gives false. Exceptions here block, but failures inside GetCuSession give null and so
        /// allow the run.
        /// </summary>
        private bool IsFalconBlockedByCentralizedUpgrade()
        {
            try
            {
                if (this.session.Options.SkipCentralizedUpgradeBlocker)
                {
                    return false;
                }

                var currentSession = this.GetCuSession();
                if (currentSession == null)
                {
                    // No active session
                    return false;
                }

                var mainPollerServer = currentSession.GetMainPollerServer();
                if (mainPollerServer != null)
                {
                    if (!mainPollerServer.IsServerUpdated(currentSession.Type))
                    {
                        this.log.Debug(
                            "It is impossible to start Installer manually because main poller is not up to date.");
                        return true;
                    }

                    if (currentSession.IsMainPoller(this.hostConfiguration.HostName))
                    {
                        this.log.Debug(
                            "It is impossible to start Installer manually because current server is main poller and up to date.");
                        return true;
                    }
                }

                if (!this.IsServerParticipateInCentralizedUpgradeSession(
                    currentSession,
                    this.hostConfiguration.HostName))
                {
                    this.log.Debug(
                        $"Machine {this.hostConfiguration.HostName} was unreachable during initialization of Centralized Upgrade. It is possible to start Installer manually.");
                    return false;
                }

                this.log.Debug("It is impossible to start Installer manually.");
                return true;
            }
            catch (Exception exception)
            {
                this.log.Debug("Error while executing IsFalconBlockedByCentralizedUpgrade. ", exception);
                return true;
            }
        }

        /// <summary>
        /// Finds the host by case-insensitive name, using the first match. A host not listed counts
        /// as not participating.
        /// </summary>
        private bool IsServerParticipateInCentralizedUpgradeSession(InstallationSession cuSession, string hostName)
        {
            var orionServer =
                cuSession.OrionServers.FirstOrDefault(x => x.Name.EqualsIgnoreCase(hostName));
            return orionServer != null && orionServer.IsServerInCuSession();
        }

        /// <summary>
        /// Any failure while fetching is logged and returned as null, which the caller treats the
        /// same as having no active session.
        /// </summary>
        private InstallationSession GetCuSession()
        {
            try
            {
                if (this.session.CurrentOrionConfiguration.IsOrionInstalled)
                {
                    return this.installationSessionRepository.GetCurrent();
                }

                using (var proxy = this.swaAdminProxyFactory.CreateInstalationSessionServiceProxy())
                {
                    return proxy.GetCurrent();
                }
            }
            catch (Exception exception)
            {
                this.log.Debug("Failed to get cu session. ", exception);
                return null;
            }
        }
    }
}
