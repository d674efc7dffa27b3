/*
 * Exposes the auto-update engine over HTTP under the api/autoupdate prefix, with three GET
 * actions. One reads the last known progress, one cancels a running update, and one sets the host
 * configuration's workflow-ready flag. Each action body runs through the base class's
 * HandleExecution, so the response adapter deals with any exception the engine or configuration
 * throws. The engine and host configuration come in through the constructor, which rejects null
 * for each of them.
 */
namespace ValteMex.Administration.Installer.WebApi
{
    using System;
    using System.Net.Http;
    using System.Web.Http;

    using ValteMex.Administration.Installer.ErrorHandler;
    using ValteMex.Administration.Contract.Utils;
    using System.Net;
    using ValteMex.Administration.Contract;

    [RoutePrefix("api/autoupdate")]
    public class AutoUpdateController : BaseApiController
    {
        private readonly IAutoUpdateEngine autoupdate;
        private readonly IHostConfiguration hostConfiguration;

        public AutoUpdateController(IAutoUpdateEngine autoupdate, IHttpResponseAdapter httpResponseAdapter, IHostConfiguration hostConfiguration)
            : base(httpResponseAdapter)
        {
            Require.NotNull(autoupdate, nameof(autoupdate));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            this.autoupdate = autoupdate;
            this.hostConfiguration = hostConfiguration;
        }

        [HttpGet]
        [Route("")]
        public HttpResponseMessage Get()
        {
            // Whatever object GetLastKnownProgress returns is serialized as the 200 body, so a
            // null progress still yields 200.
            return this.HandleExecution(() =>
            {
                Progress progress = this.autoupdate.GetLastKnownProgress();
                return this.Request.CreateResponse(HttpStatusCode.OK, progress);
            });
        }

        [HttpGet]
        [Route("skip")]
        public HttpResponseMessage Skip()
        {
            return this.HandleExecution(() =>
            {
                // The action is a GET with no body, so a call when no update is running still
                // returns 200, unless the engine throws.
                this.autoupdate.CancelRunningUpdate();
                return this.Request.CreateResponse(HttpStatusCode.OK);
            });
        }

        [HttpGet]
        [Route("start")]
        public HttpResponseMessage Start()
        {
            return this.HandleExecution(() =>
            {
                // The flag is only set when it is not already set, so repeated calls to start
                // leave it set and still answer 200 with no body.
                if (!this.hostConfiguration.AutoUpdate.IsAutoUpdateWorkflowReady.IsSet)
                {
                    this.hostConfiguration.AutoUpdate.IsAutoUpdateWorkflowReady.Set();
                }

                return this.Request.CreateResponse(HttpStatusCode.OK);
            });
        }
    }
}
