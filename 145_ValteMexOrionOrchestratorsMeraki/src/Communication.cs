/*
 * Serves each Meraki GET through a data cache first, then through a shared rate limiter and the
 * HTTP client wrapper, and turns the JSON body into the requested type. RequestAsync picks a cache
 * by a synchronization identifier and hands it RequestInternalAsync as the way to load the data.
 * RequestInternalAsync sends the request through OrchestratorRequestsProcessor and deserializes
 * the result. The API key and organization ID are captured in the getIdentifier closure rather
 * than kept as fields, so cache and limiter identifiers for one instance always use the same key
 * and organization.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Orion.Core.Common.Configuration;
using ValteMex.Orion.Core.Common.REST;
using ValteMex.Orion.Orchestrators.Common.API;
using ValteMex.Orion.Orchestrators.Common.API.RateLimiting;
using ValteMex.Orion.Orchestrators.Common.Diagnostics;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Meraki.Common;
using ValteMex.SharedCommunication.Contracts.DataCache;
using ValteMex.SharedCommunication.Contracts.RateLimiter;
using ValteMex.Logging;
using Newtonsoft.Json;

namespace ValteMex.Orion.Orchestrators.Meraki.Api
{
    /// <summary>
    /// Provides communication to and from HTTPS endpoint.
    /// </summary>
    public class Communication : ICommunication
    {
        private static readonly Logging.Log Log = new Logging.Log();

        private readonly IDataCacheFactory dataCacheFactory;
        private readonly ICrossProcessRateLimiterFactory rateLimiterFactory;
        private readonly IOrchestratorsMerakiSettings merakiSettings;
        private readonly ICommunicationDiagnostics communicationPerfCounters;
        private readonly IOrchestratorEventLogger eventLogger;
        private readonly IHttpClientWrapper client;
        /// <summary>
        /// Passed unchanged to every cache this instance creates, so all URIs share one time to
        /// live.
        /// </summary>
        private TimeSpan requestsCacheTimeToLive;
        /// <summary>
        /// Maps a URI suffix to the identifier for caches and the rate limiter; set once in the
        /// constructor.
        /// </summary>
        private Func<string, string> getIdentifier;

        /// <summary>Ctor.</summary>
        /// <param name="apiKey">Meraki API key.</param>
        /// <param name="organizationId">The organization Id.</param>
        /// <param name="requestsCacheTimeToLive">Time to live for cache responses.</param>
        /// <param name="dataCacheFactory">Factory of data caches.</param>
        /// <param name="rateLimiterFactory">API requests rate limiter.</param>
        /// <param name="identifiersProvider">Provider of synchronization identifiers for API requests limitation.</param>
        /// <param name="merakiSettings">Meraki settings.</param>
        /// <param name="communicationPerfCounters">Communication diagnostics</param>
        /// <param name="eventLogger">Communication event logger</param>
        /// <param name="client">The http client</param>
        public Communication(
            string apiKey,
            string organizationId,
            TimeSpan requestsCacheTimeToLive,
            IDataCacheFactory dataCacheFactory,
            ICrossProcessRateLimiterFactory rateLimiterFactory,
            ISynchronizationIdentifiersProvider identifiersProvider,
            IOrchestratorsMerakiSettings merakiSettings,
            ICommunicationDiagnostics communicationPerfCounters,
            IOrchestratorEventLogger eventLogger,
            IHttpClientWrapper client)
        {
            // Whitespace-only keys are rejected too, because the key goes into every identifier
            // built by getIdentifier.
            if (string.IsNullOrWhiteSpace(apiKey))
            {
                throw new ArgumentException($"Argument '{nameof(apiKey)}' should NOT be null or empty.");
            }

            this.dataCacheFactory = dataCacheFactory ?? throw new ArgumentNullException(nameof(dataCacheFactory));
            this.rateLimiterFactory = rateLimiterFactory ?? throw new ArgumentNullException(nameof(rateLimiterFactory));
            this.merakiSettings = merakiSettings ?? throw new ArgumentNullException(nameof(merakiSettings));
            this.communicationPerfCounters = communicationPerfCounters ?? throw new ArgumentNullException(nameof(communicationPerfCounters));
            this.eventLogger = eventLogger ?? throw new ArgumentNullException(nameof(eventLogger));
            this.client = client ?? throw new ArgumentNullException(nameof(client));
            this.requestsCacheTimeToLive = requestsCacheTimeToLive;

            // Checked here because the provider is only used inside the lambda below; without
            // this, a null would surface only on the first request.
            if (identifiersProvider == null)
            {
                throw new ArgumentNullException(nameof(identifiersProvider));
            }
            // The suffix is appended straight to the hostname, so "organizations/x" and
            // "organizations/y" give different identifiers and therefore separate cache entries.
            this.getIdentifier = uriSuffix => identifiersProvider.GetSynchronizationIdentifier(merakiSettings.MerakiCloudHostname + uriSuffix, apiKey, organizationId);
        }


        /// <summary>Makes request to Meraki API.</summary>
        /// <typeparam name="TResult">Type of model to map response to.</typeparam>
        /// <param name="uriSuffix">URI suffix to request information, rest of the request uri.</param>
        /// <returns>Returns Task with TResult as result.</returns>
        public Task<TResult> RequestAsync<TResult>(string uriSuffix)
        {
            // Counted before the cache lookup, so requests answered from the cache are counted as
            // well.
            communicationPerfCounters.RecordRawRequest();
            return dataCacheFactory.CreateCache<TResult>(getIdentifier(uriSuffix), requestsCacheTimeToLive).GetDataAsync(() => RequestInternalAsync<TResult>(uriSuffix), default(CancellationToken));
        }

        private async Task<TResult> RequestInternalAsync<TResult>(string uriSuffix)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolsSettings.Instance.GetProtocols();

            Log.DebugFormat("Request '{0}'", uriSuffix);

            // The fixed suffix "key" makes one limiter for every URI under this API key and
            // organization, unlike the per-URI caches. The period and limit come from settings.
            var rateLimiter = rateLimiterFactory.OpenOrCreate(getIdentifier("key"), merakiSettings.RequestsLimitationPeriod, merakiSettings.RequestsLimit);

            // The processor applies the limiter around the GET; only the suffix is passed, as the
            // client wrapper holds the base address.
            var response = await new OrchestratorRequestsProcessor(OrchestratorType.Meraki, communicationPerfCounters, eventLogger, merakiSettings, rateLimiter)
                .ProcessRequest(() => client.GetAsync(uriSuffix), uriSuffix)
                .ConfigureAwait(false);


            Log.DebugFormat("Response for request '{0}': {1}", uriSuffix, response);

            var content = await response.Content.ReadAsStringAsync();


            try
            {
                // An empty or null body gives null here rather than an exception.
                return JsonConvert.DeserializeObject<TResult>(content);
            }
            catch (JsonSerializationException e)
            {
                // Logs the response object, not the raw content string.
                Log.ErrorFormat("Response for request '{0}' could not be deserialized: {1}", uriSuffix, response);
                // Only JsonSerializationException is wrapped, so callers see an
                // HttpRequestException for a body that does not match TResult. Other exceptions
                // pass through unchanged.
                throw new HttpRequestException("Invalid content", e);
            }
        }
    }
}
