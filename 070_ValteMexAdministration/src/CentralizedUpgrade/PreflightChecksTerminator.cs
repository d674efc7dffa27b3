/*
 * Cancels preflight checks on a named machine by calling Cancel through a preflight-check service
 * proxy, then records the PreflightCheck stage as Canceled in the session repository. An exception
 * in either step is logged and turned into a failed PreflightCheck stage rather than passed on.
 * Callers therefore learn of the failure only through the stored server state.
 */
using System;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public class PreflightChecksTerminator : IPreflightChecksTerminator
    {
        private readonly IInstallationSessionRepository sessionRepository;
        private readonly ILogger logger;
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory;

        public PreflightChecksTerminator(
            IInstallationSessionRepository sessionRepository,
            Func<Type, ILogger> loggerFactory,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory)
        {
            Require.NotNull(sessionRepository, "sessionRepository");
            Require.NotNull(loggerFactory, "loggerFactory");
            Require.NotNull(swAdminInternalProxyFactory, "swAdminInternalProxyFactory");

            this.sessionRepository = sessionRepository;
            this.swAdminInternalProxyFactory = swAdminInternalProxyFactory;
            this.logger = loggerFactory(this.GetType());
        }

        public void Cancel(string remoteMachine)
        {
            // The machine name selects both the proxy target and the repository record, so an
            // empty name is rejected before either is used.
            Require.NotEmpty(remoteMachine);

            try
            {
                this.logger.Info("Cancelling preflight checks on server: " + remoteMachine);

                // The proxy is disposed before the repository is touched, and Canceled is stored
                // only after the remote Cancel returns without error.
                using (var proxy = this.swAdminInternalProxyFactory.CreatePreflightCheckServiceProxy(remoteMachine))
                {
                    proxy.Cancel();
                }

                this.sessionRepository.UpdateOrionServer(
                    remoteMachine,
                    s => s.SetServerStage(OrionServerStage.PreflightCheck, OrionServerStageProgress.Canceled));
            }
            catch (Exception ex)
            {
                // The stored failure text holds only the machine name. The exception details go to
                // the log alone.
                string errorMessage = "Exception when preflight checks on server: " + remoteMachine;
                this.logger.Error($"{errorMessage} Exception: {ex}");
                // If this repository update throws as well, that exception escapes the method,
                // because nothing catches it here.
                this.sessionRepository.UpdateOrionServer(
                    remoteMachine,
                    s => s.SetServerFailedStage(OrionServerStage.PreflightCheck, errorMessage));
            }
        }
    }
}
