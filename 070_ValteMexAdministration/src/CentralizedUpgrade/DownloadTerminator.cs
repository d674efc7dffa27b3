/*
 * Cancels the download on one Orion server through a service proxy and records the outcome in the
 * session repository. The server's stage is checked first. The server is then marked Cancelling
 * and saved before the remote cancel is sent. Any exception instead marks the download stage
 * failed with an error message and saves that.
 */
using System;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Common.WCF;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public class DownloadTerminator : IDownloadTerminator
    {
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly ILogger logger;
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory;

        public DownloadTerminator(IInstallationSessionRepository sessionRepository, Func<Type, ILogger> loggerFactory,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory)
        {
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(swAdminInternalProxyFactory, nameof(swAdminInternalProxyFactory));
            this.sessionRepository = sessionRepository;
            this.swAdminInternalProxyFactory = swAdminInternalProxyFactory;
            this.logger = loggerFactory(GetType());
        }

        public void CancelDownload(InstallationSessionOrionServer server, int sessionId)
        {
            Require.NotNull(server);

            // Only Download with progress Running or Cancelling passes, so a repeated cancel is
            // sent again. Any other stage or progress is only warned about, and nothing is saved.
            if (server.Stage != OrionServerStage.Download ||
                (server.StageProgress != OrionServerStageProgress.Running &&
                 server.StageProgress != OrionServerStageProgress.Cancelling))
            {
                this.logger.Warn(
                    $"Cannot cancel download on server {server.Name} because it is in stage {server.Stage} {server.StageProgress}");
                return;
            }

            try
            {
                this.logger.Info($"Cancelling download on server: {server.Name}. SessionId: {sessionId}");

                // The proxy is created before the stage is changed, so a failure to create it goes
                // straight to the failed-stage handling without a Cancelling record.
                var serviceProxy = this.swAdminInternalProxyFactory.CreateDownloadServiceProxy(server.Name);
                using (serviceProxy)
                {
                    // The Cancelling state is saved before the remote call, so the repository
                    // shows the cancel in progress while the proxy call runs.
                    server.SetServerStage(OrionServerStage.Download, OrionServerStageProgress.Cancelling);
                    this.sessionRepository.UpdateOrionServer(server);

                    serviceProxy.CancelDownload();
                }
            }
            catch (Exception e)
            {
                var errorMessage = $"Exception when cancelling download on host {server.Name}. SessionId: {sessionId}";
                this.logger.Error($"{errorMessage} Exception: {e}");
                server.SetServerFailedStage(OrionServerStage.Download, errorMessage);
                this.sessionRepository.UpdateOrionServer(server);
            }
        }
    }
}
