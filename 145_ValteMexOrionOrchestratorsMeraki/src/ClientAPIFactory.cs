using System;
using ValteMex.Orion.Orchestrators.Common.API;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.API.RateLimiting;
using ValteMex.Orion.Orchestrators.Common.Diagnostics;
using ValteMex.Orion.Orchestrators.Meraki.Api.IoC;
using ValteMex.Orion.Orchestrators.Meraki.Common;
using ValteMex.SharedCommunication.Contracts.DataCache;
using ValteMex.SharedCommunication.Contracts.RateLimiter;
using IHttpClientFactory = ValteMex.Orion.Core.Common.REST.IHttpClientFactory;

namespace ValteMex.Orion.Orchestrators.Meraki.Api
{
    /// <summary>
    /// Factory responsible for creation and proper setup of the <see cref="IClientAPI"/>
    /// </summary>
    public class ClientAPIFactory : IClientAPIFactory
    {
        /// <summary>
        /// These are set once by the full constructor. The parameterless constructor resolves them
        /// from the shared container and takes the diagnostics and the HTTP client factory by their
        /// registered names.
        /// </summary>
        private readonly IDataCacheFactory dataCacheFactory;
        private readonly ICrossProcessRateLimiterFactory crossProcessRateLimiterFactory;
        private readonly ISynchronizationIdentifiersProvider synchronizationIdentifiersProvider;
        private readonly IOrchestratorsMerakiSettings merakiSettings;
        private readonly ICommunicationDiagnostics communicationDiagnostics;
        private readonly OrchestratorHttpClientFactory httpClientFactory;
        private readonly IOrchestratorEventLoggerFactory eventLoggerFactory;

        /// <summary>
        /// Default ClientAPI factory. Sets all the needed dependencies for the communication and for the communication context (with API key).
        /// </summary>
        public ClientAPIFactory()
            : this(
                Container.GetContainer().Resolve<IDataCacheFactory>(),
                  Container.GetContainer().Resolve<ICrossProcessRateLimiterFactory>(),
                  Container.GetContainer().Resolve<ISynchronizationIdentifiersProvider>(),
                  Container.GetContainer().Resolve<IOrchestratorsMerakiSettings>(),
                  Container.GetContainer().Resolve<ICommunicationDiagnostics>("MerakiCommunicationDiagnostics"),
                  Container.GetContainer().Resolve<OrchestratorHttpClientFactory>(nameof(MerakiHttpClientFactory)),
                  Container.GetContainer().Resolve<IOrchestratorEventLoggerFactory>())
        {

        }

        /// <summary>
        /// Full constructor for the factory, which takes all the required dependencies
        /// </summary>
        /// <param name="dataCacheFactory">Data cache factory which will create the context of data cache for the Meraki specific client</param>
        /// <param name="crossProcessRateLimiterFactory">Rate limiter which will be used for the communication and will affect all communication using the same combination of the settings</param>
        /// <param name="synchronizationIdentifiersProvider">Identifiers provider which allows to combine all communication for some credentials metadata</param>
        /// <param name="merakiSettings">Meraki connection settings</param>
        /// <param name="communicationDiagnostics">Observability performance counters</param>
        /// <param name="httpClientFactory">Class specific implementation of <see cref="IHttpClientFactory"/> which provides all available methods and implemented getters for Meraki client specifics</param>
        /// <param name="eventLoggerFactory">Client side communication loggers factory</param>
        /// <exception cref="ArgumentNullException">Throws ArgumentNullException if any of the required dependencies is null</exception>
        public ClientAPIFactory(
            IDataCacheFactory dataCacheFactory,
            ICrossProcessRateLimiterFactory crossProcessRateLimiterFactory,
            ISynchronizationIdentifiersProvider synchronizationIdentifiersProvider,
            IOrchestratorsMerakiSettings merakiSettings,
            ICommunicationDiagnostics communicationDiagnostics,
            OrchestratorHttpClientFactory httpClientFactory,
            IOrchestratorEventLoggerFactory eventLoggerFactory)
        {
            // Every dependency is required. A null fails here at construction rather than later,
            // when a client is created or a request is made.
            this.dataCacheFactory = dataCacheFactory ?? throw new ArgumentNullException(nameof(dataCacheFactory));
            this.crossProcessRateLimiterFactory = crossProcessRateLimiterFactory ?? throw new ArgumentNullException(nameof(crossProcessRateLimiterFactory));
            this.synchronizationIdentifiersProvider = synchronizationIdentifiersProvider ?? throw new ArgumentNullException(nameof(synchronizationIdentifiersProvider));
            this.merakiSettings = merakiSettings ?? throw new ArgumentNullException(nameof(merakiSettings));
            this.communicationDiagnostics = communicationDiagnostics ?? throw new ArgumentNullException(nameof(communicationDiagnostics));
            this.httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            this.eventLoggerFactory = eventLoggerFactory ?? throw new ArgumentNullException(nameof(eventLoggerFactory));
        }


        /// <inheritdoc cref="IClientAPIFactory"/>
        public IClientAPI CreateClientAPI(string apiKey, string organizationId, ICacheTimeToLiveProvider cacheTimeToLiveProvider,  int? nodeId = null)
        {
            // The time to live is read once here, so every request made through the returned
            // client uses this value.
            var cacheTimeToLive = cacheTimeToLiveProvider.GetTimeToLive();

            // The identifier combines the cloud hostname, the literal text "apiKey" and the
            // organization ID. The key value itself is passed separately as the token.
            var client = httpClientFactory.GetTokenBasedHttpClient(synchronizationIdentifiersProvider.GetSynchronizationIdentifier(merakiSettings.MerakiCloudHostname, "apiKey", organizationId), null, apiKey);

            // Each client gets its own event logger for its organization and, when given, its
            // node.
            var eventLogger = eventLoggerFactory.GetOrchestratorEventLogger(organizationId, nodeId);

            // The same settings instance serves both objects. It configures the transport in
            // Communication and the page size and default device types in ClientAPI.
            return new ClientAPI(new Communication(apiKey, organizationId, cacheTimeToLive, dataCacheFactory, crossProcessRateLimiterFactory,
                synchronizationIdentifiersProvider, merakiSettings, communicationDiagnostics, eventLogger, client), merakiSettings);
        }
    }
}
