/*
 * Answers a GET on api/redirection/updatePageRedirection with a 302 Found whose Location points at
 * one of two fixed paths on the scheme and host the request came in on. IsMainInCuAndInstalling()
 * picks the target: true sends the client to the centralized upgrade HTML page, false to the
 * deployment update UI path. The response is built inside the base controller's HandleExecution
 * wrapper.
 */
namespace ValteMex.Administration.CentralizedUpgrade.WebApi
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Web.Http;
    using Contract.Logger;
    using Contract.Utils;
    using global::ValteMex.Administration.Installer.ErrorHandler;
    using global::ValteMex.Administration.Installer.WebApi;
    using global::ValteMex.Administration.Installer.Utils;

    [RoutePrefix("api/redirection")]
    public class RedirectionApiController : BaseApiController
    {
        private const string swaUrl = "/Administration/ValteMex.Administration.CentralizedUpgrade.Web.centralized.html";
        private const string orionUpdateUrl = "/ui/ha/deployment/update";
        private readonly IMainPollerSessionStateProvider mainPollerSessionStateProvider;
        private readonly ILogger log;

        public RedirectionApiController(IHttpResponseAdapter httpResponseAdapter, IMainPollerSessionStateProvider mainPollerSessionStateProvider, Func<Type, ILogger> loggerFactory)
            : base(httpResponseAdapter)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(mainPollerSessionStateProvider, nameof(mainPollerSessionStateProvider));

            this.mainPollerSessionStateProvider = mainPollerSessionStateProvider;
            log = loggerFactory(GetType());
        }

        [HttpGet]
        [Route("updatePageRedirection")]
        public HttpResponseMessage GetUpdatePageRedirection()
        {
            return HandleExecution(() =>
            {
                var response = Request.CreateResponse(HttpStatusCode.Found);
                response.Headers.Location = GetRedirectionUri();
                log.Debug($"Client will be rederected to: '{response.Headers.Location}'");
                return response;
            });
        }

        private Uri GetRedirectionUri()
        {
            string site = Request.RequestUri.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped);

            // The session state is read on every request, so the target can change between calls
            // without restarting anything.
            return mainPollerSessionStateProvider.IsMainInCuAndInstalling()
                ? new Uri($"{site}{swaUrl}")
                : new Uri($"{site}{orionUpdateUrl}");
        }
    }
}
