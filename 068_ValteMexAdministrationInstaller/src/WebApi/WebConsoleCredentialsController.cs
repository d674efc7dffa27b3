/*
 * Lets the client store web console credentials through IWebConsoleCredentialsProvider and read
 * back only the username. Both actions run through HandleExecution. The GET returns 200 in every
 * case, with an empty string when no credentials are stored, so the status alone cannot tell
 * missing credentials from an empty username.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.WebApi.Models;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/installer/webConsoleCredentials")]
    public class WebConsoleCredentialsController : BaseApiController
    {
        private readonly IWebConsoleCredentialsProvider webConsoleCredentialsProvider;

        public WebConsoleCredentialsController(IHttpResponseAdapter httpResponseAdapter, IWebConsoleCredentialsProvider webConsoleCredentialsProvider)
            : base(httpResponseAdapter)
        {
            Require.NotNull(webConsoleCredentialsProvider, nameof(webConsoleCredentialsProvider));
            this.webConsoleCredentialsProvider = webConsoleCredentialsProvider;
        }

        [HttpPost, Route("setCredentials")]
        public HttpResponseMessage SetOrionWebConsoleCredentials(Credentials credentials)
        {
            return HandleExecution(() =>
            {
                // The posted credentials reach the provider as bound, with no check here, so a
                // null body arrives as null.
                webConsoleCredentialsProvider.SetOrionWebConsoleCredentials(credentials);
                return Request.CreateResponse(HttpStatusCode.OK);
            });
        }

        [HttpGet, Route("getUsername")]
        public HttpResponseMessage GetOrionWebConsoleUsername()
        {
            return HandleExecution(GetOrionWebConsoleUsernameInternal);
        }

        private HttpResponseMessage GetOrionWebConsoleUsernameInternal()
        {
            if (webConsoleCredentialsProvider.OrionWebConsoleCredentials != null)
            {
                // Only the username is converted with ConvertIntoString and returned; no code in
                // this controller sends the password back.
                string username = webConsoleCredentialsProvider.OrionWebConsoleCredentials.Username.ConvertIntoString();

                return Request.CreateResponse(HttpStatusCode.OK, username);
            }

            return Request.CreateResponse(HttpStatusCode.OK, string.Empty);
        }
    }
}
