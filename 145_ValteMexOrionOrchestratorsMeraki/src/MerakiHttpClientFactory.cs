using System;
using ValteMex.Orion.Orchestrators.Common.API;
using ValteMex.Orion.Orchestrators.Meraki.Common;

namespace ValteMex.Orion.Orchestrators.Meraki.Api
{
    /// <summary>
    /// Class that inherits from <see cref="OrchestratorHttpClientFactory"/>. Overrides and implements all the abstract getters with Meraki specifics.
    /// </summary>
    public class MerakiHttpClientFactory : OrchestratorHttpClientFactory
    {
        private const string uriApiPath = "api/v1/";
        private const string apiKeyHeaderName = "X-Cisco-Meraki-API-Key"; //Header name for token based authorization name
        private const string useAgenHeaderName = "User-Agent";
        /// <summary>
        /// The field is static, so the module version is read once per process.
        /// </summary>
        private static readonly string upi = $"Observability/{Core.Common.ModulesCollector.GetModuleVersion("Observability")} ValteMex";
        private readonly IOrchestratorsMerakiSettings merakiSettings;
        private readonly Core.Common.REST.IHttpClientFactory httpClientFactory;

        /// <summary>
        /// Primary constructor that requires, <see cref="IOrchestratorsMerakiSettings"/>
        /// </summary>
        /// <param name="merakiSettings"><see cref="IOrchestratorsMerakiSettings"/> required for the constructor to work properly</param>
        /// <exception cref="ArgumentNullException">Will be thrown in case the <see cref="IOrchestratorsMerakiSettings"/> is null</exception>
        public MerakiHttpClientFactory(IOrchestratorsMerakiSettings merakiSettings)
        {
            this.merakiSettings = merakiSettings ?? throw new ArgumentNullException(nameof(merakiSettings));
            this.httpClientFactory = new Core.Common.REST.HttpClientFactory(merakiSettings);
        }

        /// <inheritdoc cref="OrchestratorHttpClientFactory"/>
        protected override TokenBasedHttpClientData CreateTokenBasedHttpClient(string apiEndpoint, string apiKey)
        {
            var baseClient = httpClientFactory.CreateBasicHttpClient(true);
            
            // The scheme is always HTTPS; only hostname and port come from settings.
            var builder = new UriBuilder(Uri.UriSchemeHttps, merakiSettings.MerakiCloudHostname, merakiSettings.HttpPort, uriApiPath);
            
            baseClient.SetBaseAddress(builder.Uri);
            // Every request from this client carries the key in this header.
            baseClient.AddDefaultRequestHeader(apiKeyHeaderName, apiKey);
            baseClient.AddDefaultRequestHeader(useAgenHeaderName, upi);

            baseClient.ConfigureConnectionProperties(builder.Uri.AbsoluteUri);
            
            return new TokenBasedHttpClientData
            {
                ApiKey = apiKey,
                HttpClient = baseClient
            };
        }

        /// <inheritdoc cref="OrchestratorHttpClientFactory"/>
        protected override CookieBasedHttpClientData CreateCookieBasedHttpClient(string apiEndpoint)
        {
            // Only token-based clients are supported; asking for a cookie-based client always
            // throws.
            throw new NotSupportedException();
        }
    }
}
