/*
 * Drives the installer's preflight check from the browser. start asks the installer facade to run
 * the checks. cancel stops them through the diagnostics manager. confirmation stores the posted
 * PreflightCheckConfirmation answers through the confirmation handler. Each action runs inside the
 * base class's HandleExecution and returns 200 when it completes normally.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;
using Valtemex.Administration.ActiveDiagnosticsManager;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/installer/preflightcheck")]
    public class PreflightCheckController : BaseApiController
    {
        public PreflightCheckController(IHttpResponseAdapter httpResponseAdapter, IInstallerFacade installerFacade,
            IConfirmationPreflightChecksHandler confirmationPreflightChecksHandler, IDiagnosticsManager diagnosticsManager) : base(
            httpResponseAdapter)
        {
            Require.NotNull(installerFacade, nameof(installerFacade));
            Require.NotNull(confirmationPreflightChecksHandler, nameof(confirmationPreflightChecksHandler));
            Require.NotNull(diagnosticsManager, nameof(diagnosticsManager));
            this.installerFacade = installerFacade;
            this.confirmationPreflightChecksHandler = confirmationPreflightChecksHandler;
            this.diagnosticsManager = diagnosticsManager;
        }

        private readonly IInstallerFacade installerFacade;
        private readonly IConfirmationPreflightChecksHandler confirmationPreflightChecksHandler;
        private readonly IDiagnosticsManager diagnosticsManager;

        /// <summary>
        /// Starts preflight check.
        /// </summary>
        [HttpGet, Route("start")]
        public HttpResponseMessage StartPreflightCheck()
        {
            return HandleExecution(() =>
            {
                installerFacade.StartPreflightCheck();
                // This is read after StartPreflightCheck returns. The hasFatal field carries the
                // session's IsPreFlightCheckDisabled flag, so a session with checks disabled
                // reports true.
                bool noPreflightCheck = installerFacade.Session.Options.IsPreFlightCheckDisabled;
                return Request.CreateResponse(HttpStatusCode.OK, new { hasFatal = noPreflightCheck });
            });
        }

        [HttpGet, Route("cancel")]
        public HttpResponseMessage CancelPreflightCheck()
        {
            return HandleExecution(() =>
            {
                // Cancellation is sent to the diagnostics manager, not to the installer facade
                // that started the run.
                diagnosticsManager.Cancel();
                return Request.CreateResponse(HttpStatusCode.OK);
            });
        }

        [HttpPost, Route("confirmation")]
        public HttpResponseMessage ConfirmPreflightCheck(PreflightCheckConfirmation[] confirmations)
        {
            return HandleExecution(() =>
            {
                // The array is bound from the request body and passed to the handler unchanged; an
                // empty array is forwarded as it is.
                this.confirmationPreflightChecksHandler.SaveAnswers(confirmations);
                return Request.CreateResponse(HttpStatusCode.OK); 
            });
        }
    }
}
