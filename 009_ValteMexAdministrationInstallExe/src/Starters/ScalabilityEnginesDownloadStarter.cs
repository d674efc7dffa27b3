/*
 * Drives downloads on scalability engines from installation supervisor events. Once the main
 * poller's configuration completes, downloading is started. Each download that completes on
 * another server starts queued servers. When all downloads complete in a pre-stage session, an OIP
 * completion event is sent. Nothing happens until Register attaches the handlers to a supervisor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Events;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.InstallExecutor.Starters
{
    /// <summary>
    /// Coordinates downloading on scalability engines.
    /// </summary>
    public class ScalabilityEnginesDownloadStarter : IStateChangeAction
    {
        private readonly ISwAdminInternalProxyFactoryWrapper internalProxyFactory;
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly IOipHandler oipHandler;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;

        public ScalabilityEnginesDownloadStarter(
            ISwAdminInternalProxyFactoryWrapper internalProxyFactory,
            IInstallationSessionRepository sessionRepository,
            IMainPollerHostNameProvider mainPollerHostNameProvider,
            IOipHandler oipHandler)
        {
            Require.NotNull(internalProxyFactory, nameof(internalProxyFactory));
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));

            this.internalProxyFactory = internalProxyFactory;
            this.sessionRepository = sessionRepository;
            this.oipHandler = oipHandler;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
        }

        /// <summary>
        /// Subscribes to configuration and download completed events.
        /// </summary>
        public void Register(IInstallationStateSupervisor supervisor)
        {
            // Adds the three handlers each time it is called, so registering twice on one
            // supervisor runs each handler twice.
            supervisor.MainPollerConfigurationCompletedEvent += StartDownloadOnSe;
            supervisor.DownloadCompletedOnAllServersEvent += OnAllDownloadsCompleted;
            supervisor.DownloadCompletedEvent += OnDownloadCompleted;
        }

        private void OnDownloadCompleted(object sender, DownloadCompleteArgs args)
        {
            // Completion on the main poller itself is ignored, compared ignoring case; a null args
            // gives a null host name, which matches only when the provider also returns null.
            if (string.Equals(args?.HostName, mainPollerHostNameProvider.GetMainPollerHostName(), StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // A completed download on another server releases the next queued servers; a new proxy
            // is created and disposed for each event.
            using (IDownloadControlServiceProxy proxy = internalProxyFactory.CreateDownloadControlServiceProxy())
            {
                proxy.StartDownloadOnQueuedServers();
            }
        }

        /// <summary>
        /// The event args are not used; any completed main poller configuration starts downloading.
        /// </summary>
        private void StartDownloadOnSe(object sender, ConfigurationCompleteArgs args)
        {
            using (IDownloadControlServiceProxy proxy = internalProxyFactory.CreateDownloadControlServiceProxy())
            {
                proxy.StartDownload();
            }
        }

        private void OnAllDownloadsCompleted(object sender, EventArgs args)
        {
            // With no current session, completion is ignored.
            InstallationSession currentSession = sessionRepository.GetCurrent();
            if (currentSession == null)
            {
                return;
            }

            // Only pre-stage sessions send an OIP event; its text includes the session id.
            if (currentSession.Type.Equals(InstallationSessionType.PreStage))
            {
                oipHandler.SendEvent(OipStrings.PreStagingCompleted, $"SessionId = {currentSession.SessionId}", true, false);
            }
        }
    }
}
