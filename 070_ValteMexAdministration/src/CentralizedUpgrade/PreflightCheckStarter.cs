/*
 * Starts or cancels the preflight check on one server of an installation session, but only when
 * the server's pre-install state is Updatable; otherwise it logs the skip and returns. Starting
 * first marks the server as running the PreflightCheck stage with an empty progress record in the
 * repository. It then opens a preflight-check service proxy for that server and passes it the
 * session's selected products. Cancelling marks the stage Canceled, clears the stored progress and
 * hands the remote cancel to the terminator. Failures inside those two steps are reported as
 * customer issues and not rethrown; other errors are logged and rethrown by the public methods.
 */
using System;
using Newtonsoft.Json;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public class PreflightCheckStarter : IPreflightCheckStarter
    {
        private readonly IUpgradeErrorDetailsReporter upgradeErrorDetailsReporter;
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper;
        private readonly IPreflightChecksTerminator preflightChecksTerminator;
        private readonly ILogger logger;

        public PreflightCheckStarter(
            IUpgradeErrorDetailsReporter upgradeErrorDetailsReporter,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactoryWrapper,
            IPreflightChecksTerminator preflightChecksTerminator,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(upgradeErrorDetailsReporter, "upgradeErrorDetailsReporter");
            Require.NotNull(swAdminInternalProxyFactoryWrapper, "swAdminInternalProxyFactoryWrapper");
            Require.NotNull(preflightChecksTerminator, "preflightChecksTerminator");

            this.upgradeErrorDetailsReporter = upgradeErrorDetailsReporter;
            this.swAdminInternalProxyFactoryWrapper = swAdminInternalProxyFactoryWrapper;
            this.preflightChecksTerminator = preflightChecksTerminator;
            // The logger is created for the runtime type, so a subclass logs under its own type
            // rather than this one.
            this.logger = loggerFactory(this.GetType());
        }

        public void StartOrionServerPreflightCheck(IInstallationSessionRepository repository, InstallationSession session, InstallationSessionOrionServer server)
        {
            Require.NotNull(repository, "repository");
            Require.NotNull(session, "session");
            Require.NotNull(server, "server");

            try
            {
                logger.Debug($"StartPreflightCheck; SessionID: {session.SessionId}, OrionServer: '{server.Name}'");

                // Any state other than Updatable takes the else branch: an Info line is written,
                // no stage is changed and the method returns normally.
                if (server.PreInstallState == OrionServerPreInstallState.Updatable)
                {
                    this.StartPreflightCheck(repository, session, server);
                }
                else
                {
                    logger.Info(
                        $"Skipping preflight check for OrionServer: '{server.Name}' ({server.StageProgress}) with PreInstallState of {server.PreInstallState}.");
                }
            }
            catch (Exception ex)
            {
                logger.Error($"StartPreflightCheck; SessionID: {session?.SessionId}, OrionServer: '{server?.Name}'", ex);
                // A bare throw keeps the original stack trace. Errors that the private helpers
                // catch and report themselves never reach this handler.
                throw;
            }
        }

        public void CancelOrionServerPreflightCheck(IInstallationSessionRepository repository, InstallationSession session, InstallationSessionOrionServer server)
        {
            Require.NotNull(repository, "repository");
            Require.NotNull(session, "session");
            Require.NotNull(server, "server");

            try
            {
                logger.Debug($"CancelPreflightCheck; SessionID: {session.SessionId}, OrionServer: '{server.Name}'");

                if (server.PreInstallState == OrionServerPreInstallState.Updatable)
                {
                    this.CancelPreflightCheck(repository, session, server);
                }
                else
                {
                    logger.Info(
                        $"Skipping cancel preflight check for OrionServer: '{server.Name}' ({server.StageProgress}) with PreInstallState of {server.PreInstallState}.");
                }
            }
            catch (Exception ex)
            {
                logger.Error($"CancelPreflightCheck; SessionID: {session?.SessionId}, OrionServer: '{server?.Name}'", ex);
                throw;
            }
        }

        /// <summary>
        /// The repository is updated before the remote call so the server shows Running with empty
        /// results while the check starts. If the proxy fails, that stored state is not rolled back
        /// here; the failure goes to the error details reporter instead.
        /// </summary>
        private void StartPreflightCheck(IInstallationSessionRepository repository, InstallationSession session, InstallationSessionOrionServer server)
        {
            try
            {
                repository.UpdateOrionServer(server.Name, (InstallationSessionOrionServer updatedServer) =>
                {
                    updatedServer.SetServerStage(OrionServerStage.PreflightCheck, OrionServerStageProgress.Running);
                    // Serializing a default DiagnosticsProgress replaces any results left from an
                    // earlier run with an empty progress record.
                    updatedServer.PreflightChecks = JsonConvert.SerializeObject(new DiagnosticsProgress());
                });

                // The using block disposes the proxy even when Start throws, and that exception
                // then falls through to the catch below.
                using (IPreflightCheckServiceProxy proxy = this.swAdminInternalProxyFactoryWrapper.CreatePreflightCheckServiceProxy(server.Name))
                {
                    proxy.Start(session.SelectedProducts);
                }
            }
            catch (Exception ex)
            {
                // For a server named SRV1 this gives "Preflight checks cannot be started on SRV1
                // with following error - " followed by the exception message. The reporter then
                // translates it with the server name as its argument.
                string customerIssueDescription = "Preflight checks cannot be started on " + server.Name + " with following error - " + ex.Message;
                this.upgradeErrorDetailsReporter.ReportFailedPreflightCheckStage(server, "Failed to start preflight check.", customerIssueDescription);
            }
        }

        private void CancelPreflightCheck(IInstallationSessionRepository repository, InstallationSession session, InstallationSessionOrionServer server)
        {
            try
            {
                // The local record is set to Canceled and its results are cleared before the
                // remote cancel. On success the terminator sets Canceled again, and on error it
                // records a failed stage itself.
                repository.UpdateOrionServer(
                   server.Name, (InstallationSessionOrionServer updatedServer) =>
                   {
                       updatedServer.SetServerStage(OrionServerStage.PreflightCheck, OrionServerStageProgress.Canceled);
                       updatedServer.PreflightChecks = string.Empty;
                   });
                // The terminator catches its own errors, so this handler mainly sees repository
                // failures from the update above.
                this.preflightChecksTerminator.Cancel(server.Name);
            }
            catch (Exception ex)
            {
                string customerIssueDescription = "Preflight checks cannot be cancelled on " + server.Name + " with following error - " + ex.Message;
                this.upgradeErrorDetailsReporter.ReportFailedPreflightCheckStage(server, "Failed to cancel preflight check.", customerIssueDescription);
            }
        }
    }
}
