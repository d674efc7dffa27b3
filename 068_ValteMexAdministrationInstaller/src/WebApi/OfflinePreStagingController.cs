/*
 * Lets the installer UI start offline pre-staging and then poll its progress. StartPreStaging
 * calls the manager's PreStageAsync without waiting for it, so the OK response can return while
 * the work is still running. getPreStagingProgress returns the manager's current
 * OfflinePreStagingProgressResult for the client to read. Both calls are logged at info level.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/installer/offlineprestaging")]
    public class OfflinePreStagingController : BaseApiController
    {
        private readonly ILogger logger;
        private readonly IOfflinePreStageManager offlinePreStageManager;

        public OfflinePreStagingController(Func<Type, ILogger> loggerFactory, IHttpResponseAdapter httpResponseAdapter, IOfflinePreStageManager offlinePreStageManager) : base(httpResponseAdapter)
        {
            Require.NotNull(offlinePreStageManager, nameof(offlinePreStageManager));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.offlinePreStageManager = offlinePreStageManager;
            // The logger is created for the runtime type, so entries are attributed to this
            // controller or to a subclass.
            logger = loggerFactory.Invoke(GetType());
        }

        [HttpGet, Route("startPreStaging")]
        public HttpResponseMessage StartPreStaging()
        {
            return HandleExecution(() =>
            {
                logger.Info("StartPreStaging was called");
                offlinePreStageManager.PreStageAsync();
                return Request.CreateResponse(HttpStatusCode.OK);
            });
        }

        [HttpGet, Route("getPreStagingProgress")]
        public HttpResponseMessage GetPreStagingProgress()
        {
            return HandleExecution(() =>
            {
                logger.Info("GetPreStagingProgress was called");
                // This endpoint is the only place the outcome of the started pre-staging is read
                // back.
                OfflinePreStagingProgressResult result = offlinePreStageManager.GetProgress();
                return Request.CreateResponse(HttpStatusCode.OK, result);
            });
        }
    }
}
