/*
 * Supplies the orchestrator's two kinds of HTTP client: a token-based one returned alongside its
 * API key, and a cookie-based one returned with the CookieContainer it writes to, so callers can
 * read session cookies from that container. Both are configured with connection properties for the
 * given endpoint.
 */
using System.Net;
using ValteMex.Orion.Core.Common.REST;
using ValteMex.Orion.Orchestrators.Common.API;
using ValteMex.Orion.Orchestrators.VeloCloud.Common;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
    public class VeloCloudHttpClientFactory : OrchestratorHttpClientFactory
    {
        private readonly IHttpClientFactory httpClientFactory;

        public VeloCloudHttpClientFactory(IOrchestratorsVeloCloudSettings veloCloudSettings)
        {
            httpClientFactory = new HttpClientFactory(veloCloudSettings);
        }

        protected override TokenBasedHttpClientData CreateTokenBasedHttpClient(string apiEndpoint, string apiKey)
        {
            var httpClient = httpClientFactory.CreateBasicHttpClient(true);
            httpClient.ConfigureConnectionProperties(apiEndpoint);

            return new TokenBasedHttpClientData { ApiKey = apiKey, HttpClient = httpClient };
        }

        protected override CookieBasedHttpClientData CreateCookieBasedHttpClient(string apiEndpoint)
        {
            // A new container per client keeps each client's cookies apart from those of other
            // clients.
            var cookieContainer = new CookieContainer();
            var httpClient = httpClientFactory.CreateBasicHttpClient(cookieContainer, true);
            httpClient.ConfigureConnectionProperties(apiEndpoint);

            return new CookieBasedHttpClientData { CookieContainer = cookieContainer, HttpClient = httpClient };
        }
    }
}
