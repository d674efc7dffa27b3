/*
 * Ensures a client has a session before a call. If the client already reports being logged in,
 * nothing changes; otherwise a session cookie comes from a shared cache, or from a fresh login,
 * and is placed on the client's ApiContext.
 */
using ValteMex.Logging;
using ValteMex.SharedCommunication.Contracts.DataCache;
using System;
using System.Net;
using System.Threading.Tasks;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
    public class PersistentLoginHandler : IClientApiLoginHandler
    {
        private static readonly Log Log = new Log();

        private readonly IClientApi clientApi;
        private readonly IDataCache<Cookie> authCookieCache;

        private string ClientApiEndpoint => clientApi.ApiContext.ApiEndpoint;

        public PersistentLoginHandler(IClientApi clientApi, IDataCache<Cookie> authCookieCache)
        {
            this.clientApi = clientApi ?? throw new ArgumentNullException(nameof(clientApi));
            this.authCookieCache = authCookieCache ?? throw new ArgumentNullException(nameof(authCookieCache));
        }

        public async Task EnsureLoggedIn()
        {
            if (clientApi.IsLoggedIn())
            {
                Log.Debug($"Login to Client API to '{ClientApiEndpoint}' is maintained.");
                return;
            }

            Log.Debug($"Getting cached session cookie related to Client API to '{ClientApiEndpoint}'");
            // GetSessionCookie is passed as the cache's data factory for when no cookie is cached.
            Cookie sessionCookie = await authCookieCache.GetDataAsync(GetSessionCookie).ConfigureAwait(false);

            // A missing or expired cookie forces a new login whose cookie overwrites the cache
            // entry; if that login returns no cookie, null is stored.
            if (sessionCookie == null || sessionCookie.Expired)
            {
                Log.Debug($"Cached session cookie related to Client API to '{ClientApiEndpoint}' expired, relogging");
                sessionCookie = await GetSessionCookie().ConfigureAwait(false);
                await authCookieCache.SetDataAsync(sessionCookie).ConfigureAwait(false);
            }

            clientApi.ApiContext.SessionCookie = sessionCookie;
        }

        private async Task<Cookie> GetSessionCookie()
            => (await clientApi.LoginAsync().ConfigureAwait(false)).SessionCookie;
    }
}
