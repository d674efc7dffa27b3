/*
 * Exposes one POST endpoint that forwards a client event's name, message and success flag to the
 * OIP handler. A null body yields 400 and a successful send yields 200. Any exception from the
 * handler is logged at debug level and returned as 503, so it never reaches HandleExecution.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Installer.WebApi.Models;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/installer/telemetry")]
    public class TelemetryController : BaseApiController
    {
        private readonly IOipHandler oipHandler;
        private readonly IOipOptInSetter oipOptInSetter;
        private readonly ILogger logger;

        /// <summary>
        /// httpResponseAdapter goes straight to the base constructor without the null checks
        /// applied to the other arguments.
        /// </summary>
        public TelemetryController(IOipHandler oipHandler, ILoggerFactory loggerFactory, IHttpResponseAdapter httpResponseAdapter, IOipOptInSetter oipOptInSetter)
            : base(httpResponseAdapter)
        {
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(oipOptInSetter, nameof(oipOptInSetter));
            
            this.oipHandler = oipHandler;
            this.oipOptInSetter = oipOptInSetter;
            logger = loggerFactory.Create(this);
        }
        
        [HttpPost, Route("event")]
        public HttpResponseMessage SendEvent(EventMessage eventMessage)
        {
            return HandleExecution(() =>
            {
                // Web API binds a missing or unreadable body as null, and this check keeps that
                // null away from the handler call.
                if (eventMessage == null)
                {
                    return Request.CreateResponse(HttpStatusCode.BadRequest);
                }

                try
                {
                    oipHandler.SendEvent(eventMessage.Name, eventMessage.Message, eventMessage.Success, false);
                    return Request.CreateResponse(HttpStatusCode.OK);
                }
                catch (Exception x)
                {
                    logger.Debug("Error while sending OIP event", x);
                    return Request.CreateResponse(HttpStatusCode.ServiceUnavailable);
                }
            });
        }
    }
}
