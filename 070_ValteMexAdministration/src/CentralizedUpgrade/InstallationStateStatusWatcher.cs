/*
 * Reacts to installation supervisor events once Register has attached its handlers. When a single
 * host finishes downloading and that host is the main poller, authentication for SWA is disabled
 * through the coordinator. When downloads finish on all servers, a downloads-completed
 * notification is sent, but only if a current session exists and it is an Upgrade session.
 */
using ValteMex.Administration.CentralizedUpgrade.Redirection;
using System;
using ValteMex.Administration.Common;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Events;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Notifications;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public class InstallationStateStatusWatcher : IStateChangeAction
    {
        private readonly IServiceAuthenticationCoordinator serviceAuthenticationCoordinator;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly IOrionNotificationSender orionNotificationSender;

        public InstallationStateStatusWatcher(IServiceAuthenticationCoordinator serviceAuthenticationCoordinator, IMainPollerHostNameProvider mainPollerHostNameProvider, IInstallationSessionRepository sessionRepository, IOrionNotificationSender orionNotificationSender)
        {
            Require.NotNull(serviceAuthenticationCoordinator, nameof(serviceAuthenticationCoordinator));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(orionNotificationSender, nameof(orionNotificationSender));

            this.serviceAuthenticationCoordinator = serviceAuthenticationCoordinator;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.sessionRepository = sessionRepository;
            this.orionNotificationSender = orionNotificationSender;
        }

        public void Register(IInstallationStateSupervisor supervisor)
        {
            // Handlers are added with +=, so registering with the same supervisor twice runs each
            // handler twice per event.
            supervisor.DownloadCompletedEvent       += OnDownloadCompleted;
            supervisor.DownloadCompletedOnAllServersEvent   += OnAllDownloadsCompleted;
        }

        private void OnDownloadCompleted(object sender, DownloadCompleteArgs args)
        {
            DisableAuthentication(args.HostName);
        }

        private void OnAllDownloadsCompleted(object sender, EventArgs args)
        {
            SendDownloadsCompletedNotification();
        }

        private void DisableAuthentication(string hostName)
        {
            // The main poller name is fetched on each event and matched without case, so HOST01
            // and host01 match. Any other host leaves authentication unchanged.
            if (hostName.Equals(mainPollerHostNameProvider.GetMainPollerHostName(), StringComparison.InvariantCultureIgnoreCase))
            {
                serviceAuthenticationCoordinator.DisableAuthenticationForSWA();
            }
        }

        private void SendDownloadsCompletedNotification()
        {
            var session = sessionRepository.GetCurrent();

            // With no current session there is nothing to report, so no notification is sent.
            if (session is null)
            {
                return;
            }

            // Sessions of any other type finish their downloads without a notification.
            if (session.Type.Equals(InstallationSessionType.Upgrade))
            {
                orionNotificationSender.SendDownloadsCompleted();
            }
        }
    }
}
