/*
 * Caches one HTTP client entry per orchestrator identifier in two concurrent dictionaries, one
 * token-based and one cookie-based, and leaves construction to subclasses. A token-based entry is
 * rebuilt when the API key passed in differs from the cached one. A cookie-based entry is built
 * once and then kept.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using ValteMex.Orion.Core.Common.REST;

namespace ValteMex.Orion.Orchestrators.Common.API
{
    public abstract class OrchestratorHttpClientFactory
    {
        private readonly ConcurrentDictionary<string, TokenBasedHttpClientData> tokenBasedClientsPool = new ConcurrentDictionary<string, TokenBasedHttpClientData>();
        private readonly ConcurrentDictionary<string, CookieBasedHttpClientData> cookieBasedClientsPool = new ConcurrentDictionary<string, CookieBasedHttpClientData>();

        public IHttpClientWrapper GetTokenBasedHttpClient(string orchestratorIdentifier, string apiEndpoint, string apiKey)
        {
            var clientData = tokenBasedClientsPool.GetOrAdd(orchestratorIdentifier, key => CreateTokenBasedHttpClient(apiEndpoint, apiKey));
            // Only the key is compared, so a change of endpoint alone does not rebuild the client.
            if (clientData.ApiKey == apiKey)
            {
                return clientData.HttpClient;
            }
            // TryUpdate compares entries through TokenBasedHttpClientData.Equals, which matches on
            // ApiKey only, so the entry is replaced only if it still holds the old key. The lookup
            // that follows returns whichever entry is stored at that point.
            tokenBasedClientsPool.TryUpdate(orchestratorIdentifier, CreateTokenBasedHttpClient(apiEndpoint, apiKey), clientData);
            return tokenBasedClientsPool[orchestratorIdentifier].HttpClient;
        }

        public CookieBasedHttpClientData GetCookieBasedHttpClient(string orchestratorIdentifier, string apiEndpoint)
        {
            return cookieBasedClientsPool.GetOrAdd(orchestratorIdentifier, key => CreateCookieBasedHttpClient(apiEndpoint));
        }

        protected abstract TokenBasedHttpClientData CreateTokenBasedHttpClient(string apiEndpoint, string apiKey);

        protected abstract CookieBasedHttpClientData CreateCookieBasedHttpClient(string apiEndpoint);
    }

    public class TokenBasedHttpClientData : IEquatable<TokenBasedHttpClientData>
    {
        public string ApiKey { get; set; }
        public IHttpClientWrapper HttpClient { get; set; }
        public bool Equals(TokenBasedHttpClientData other) => other.ApiKey == ApiKey;
    }
}
