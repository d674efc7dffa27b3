/*
 * Exposes GET endpoints under api/swaupdate that query or trigger the SWA update through an admin
 * service proxy. Each action logs the request, then passes a lambda to the base class's
 * HandleExecution. That lambda opens a new proxy, makes one call and returns an OK response. The
 * proxy factory and options are injected, and the logger is built from the supplied factory.
 */
using System;
using System.Net.Http;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using System.Web.Http;
using ValteMex.Administration.Installer.WebApi;

using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.WCF;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi
{
    [RoutePrefix("api/swaupdate")]
    public class SwaUpdateApiController : BaseApiController
    {
        private readonly ISwAdminProxyFactoryWrapper proxyFactoryWrapper;
        private readonly IOptions options;
        private readonly ILogger log;

        public SwaUpdateApiController(IHttpResponseAdapter httpResponseAdapter, ISwAdminProxyFactoryWrapper proxyFactoryWrapper, IOptions options, Func<System.Type, ILogger> loggerFactory) : base(httpResponseAdapter)
        {
            // These three arguments are null-checked here; httpResponseAdapter is not checked in
            // this constructor.
            Require.NotNull(proxyFactoryWrapper, nameof(proxyFactoryWrapper));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(options, nameof(options));
            this.proxyFactoryWrapper = proxyFactoryWrapper;
            this.options = options;
            // GetType() yields the runtime type, so a derived controller would get a logger keyed
            // to itself.
            log = loggerFactory(GetType());
        }

        [HttpGet]
        [Route("isSwaUpdateRunning")]
        public HttpResponseMessage GetIsSwaUpdateRunning()
        {
            log.Info("Requested Is Swa Update Running");
            return HandleExecution(() =>
            {
                // The proxy lives for a single call, and using disposes it even if that call
                // throws.
                using (var proxy = proxyFactoryWrapper.CreateAdminServiceManagerProxy())
                    return OkResponse(proxy.IsSwaUpdateRunning());
            });
        }

        [HttpGet]
        [Route("isSwaUpToDate")]
        public HttpResponseMessage GetIsSwaUpToDate()
        {
            log.Info("Requested Is Swa UpToDate");
            return HandleExecution(() =>
            {
                using (var proxy = proxyFactoryWrapper.CreateAdminServiceManagerProxy())
                    return OkResponse(proxy.IsSwaUpToDate());
            });
        }

        [HttpGet]
        [Route("tryRunSwaUpdate")]
        public HttpResponseMessage GetTryRunSwaUpdate()
        {
            log.Info("Requested Try Run Swa Update");
            return HandleExecution(() =>
            {
                using (var proxy = proxyFactoryWrapper.CreateAdminServiceManagerProxy())
                {
                    // The update call's own outcome is not returned; the body carries only the
                    // configured timeout under the key main_timeout_minutes.
                    proxy.TryForceSwaUpdate();
                    return OkResponse(new { main_timeout_minutes = options.SwaAutoUpdateTimeoutMinutes });
                }
            });
        }

        [HttpGet]
        [Route("getSwaUpdateStatus")]
        public HttpResponseMessage GetSwaUpdateStatus()
        {
            log.Info("Requested Get Swa Update Status");
            return HandleExecution(() =>
            {
                using (var proxy = proxyFactoryWrapper.CreateAdminServiceManagerProxy())
                {
                    string swaUpdateStatus = proxy.GetSwaUpdateStatus();
                    // Wrapping the string in an anonymous object gives the client a keyed field,
                    // swa_update_status, instead of a bare value.
                    return OkResponse(new { swa_update_status = swaUpdateStatus });
                }
            });
        }
    }
}
