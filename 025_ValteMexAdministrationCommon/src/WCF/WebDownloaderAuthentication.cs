/*
 * Records an authentication cookie in two places. Its value and expiry go to the authentication
 * service, and an HttpOnly Cookie built from the name, value and expiry is kept in memory for
 * GetLatestCookie to hand out.
 */
using System;
using System.Net;
using ValteMex.Administration.Contract.AdminService.WCF;
using ILogger = ValteMex.Administration.Contract.Logger.ILogger;
using ILoggerFactory = ValteMex.Administration.Contract.Logger.ILoggerFactory;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.WCF
{
    public class WebDownloaderAuthentication : IWebDownloaderAuthentication
    {
        private readonly ILogger logger;
        /// <summary>
        /// Volatile so that a reader on another thread sees the newest reference. It is null until
        /// the first registration, and each registration replaces the previous cookie.
        /// </summary>
        private volatile Cookie latestAuthenticationCookie;
        private readonly IAuthenticationService authenticationService;

        public WebDownloaderAuthentication(IAuthenticationService authenticationService, ILoggerFactory loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(authenticationService, nameof(authenticationService));

            this.authenticationService = authenticationService;

            logger = loggerFactory.Create(GetType());
        }

        public void RegisterCookie(string name, string value, DateTime expires)
        {
            logger.DebugFormat("Register Cookie {0}", name);

            // Saving comes first, so if it throws, the in-memory cookie is left unchanged.
            authenticationService.SaveCookie(value, expires);
            latestAuthenticationCookie = new Cookie(name, value) { HttpOnly = true, Expires = expires };
        }

        public Cookie GetLatestCookie()
        {
            return latestAuthenticationCookie;
        }
    }
}
