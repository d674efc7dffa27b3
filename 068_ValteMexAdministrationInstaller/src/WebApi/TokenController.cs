/*
 * Accepts a token by POST and stores it in the installation session. A null request, a blank token
 * or a token shorter than 71 characters gets an OK response carrying false, and the session is
 * left unchanged. An accepted token returns true, and only its last four characters are logged.
 */
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.WebApi.Models;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/token")]
    public class TokenController : BaseApiController
    {
        private readonly IInstallationSession _session;
        private readonly ILogger _log;

        /// <summary>
        /// Because this minimum is larger than 4, the Substring in SetUamsToken always has four
        /// characters to take.
        /// </summary>
        private const int UamsTokenMinimumLength = 71;

        public TokenController(IHttpResponseAdapter httpResponseAdapter, ILoggerFactory loggerFactory,
            IInstallationSession session) : base(httpResponseAdapter)
        {
            Require.NotNull(session, nameof(session));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            _log = loggerFactory.Create(this);
            _session = session;
        }

        [HttpPost, Route("set-uams-token")]
        public HttpResponseMessage SetUamsToken(SetUamsTokenRequest data)
        {
            if (data == null || string.IsNullOrWhiteSpace(data.Token) || data.Token.Length < UamsTokenMinimumLength)
            {
                return this.OkResponse(false);
            }

            var uamsToken = data.Token;
            _session.UamsToken = uamsToken;

            // Example: for a 71-character token, only the characters at indexes 67 to 70 appear in
            // the log.
            _log.Info("Uams Token is set to ..." + uamsToken.Substring(uamsToken.Length - 4, 4) + " (last 4 characters).");
            return this.OkResponse(true);
        }
    }
}
