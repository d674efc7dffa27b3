/*
 * Builds ready-to-use VeloCloud clients from raw connection details, from a stored Orchestrator
 * record, or from a node id looked up through the DALs. Each path reduces its input to an
 * ApiContext with an enterprise user and then goes through one shared assembly step. That step
 * picks a token-based or cookie-based HTTP client for the endpoint, builds a Communication
 * transport around it, and wraps the resulting ClientApi in a PersistentLoginClientApi with a
 * cookie cache created for the endpoint. Dependencies are injected into the factory once and
 * reused for every client it creates.
 */
using System;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Orchestrators.Common.API;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.API.RateLimiting;
using ValteMex.Orion.Orchestrators.Common.DAL;
using ValteMex.Orion.Orchestrators.Common.Diagnostics;
using ValteMex.Orion.Orchestrators.Common.Models;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.IoC;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models;
using ValteMex.Orion.Orchestrators.VeloCloud.Common;
using ValteMex.SharedCommunication.Contracts.DataCache;
using ValteMex.SharedCommunication.Contracts.RateLimiter;
using Container = ValteMex.Orion.Orchestrators.VeloCloud.Api.IoC.Container;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
    /// <inheritdoc />
    public class ClientApiFactory : IClientApiFactory
    {
        /// <summary>
        /// These collaborators are shared by every client this factory creates. For each client the
        /// factory asks them for a cache, an event logger and an HTTP client.
        /// </summary>
        private readonly IOrchestratorDAL orchestratorDal;
        private readonly INodeDAL nodeDal;
        private readonly IDataCacheFactory dataCacheFactory;
        private readonly ICrossProcessRateLimiterFactory crossProcessRateLimiterFactory;
        private readonly IOrchestratorsVeloCloudSettings orchestratorsVeloCloudSettings;
        private readonly OrchestratorHttpClientFactory httpClientFactory;
        private readonly ISynchronizationIdentifiersProvider synchronizationsProvider;
        private readonly ICommunicationDiagnostics communicationDiagnostics;
        private readonly IOrchestratorEventLoggerFactory eventLoggerFactory;
        /// <summary>
        /// Passed through to every Communication, so all clients from this factory parse dates with
        /// the same converter.
        /// </summary>
        private readonly Newtonsoft.Json.Converters.DateTimeConverterBase jsonDateTimeConverter;

        /// <summary>
        /// Default constructor for creating <see cref="ClientApiFactory" />
        /// </summary>
        public ClientApiFactory()
            :
                this(
                    Container.GetContainer().Resolve<IOrchestratorDAL>(),
                    Container.GetContainer().Resolve<INodeDAL>(),
                    Container.GetContainer().Resolve<IDataCacheFactory>(),
                    Container.GetContainer().Resolve<ICrossProcessRateLimiterFactory>(),
                    Container.GetContainer().Resolve<IOrchestratorsVeloCloudSettings>(),
                    Container.GetContainer().Resolve<OrchestratorHttpClientFactory>("VeloCloudHttpClientFactory"),
                    Container.GetContainer().Resolve<ISynchronizationIdentifiersProvider>(),
                    Container.GetContainer().Resolve<ICommunicationDiagnostics>("VeloCloudCommunicationDiagnostics"),
                    Container.GetContainer().Resolve<IOrchestratorEventLoggerFactory>(),
                    Container.GetContainer().Resolve<Newtonsoft.Json.Converters.DateTimeConverterBase>())
        {
        }

        /// <summary>
        /// Constructor injecting all parameters
        /// </summary>
        /// <param name="orchestratorDal">The orchestrator dal.</param>
        /// <param name="nodeDal">The node dal.</param>
        /// <param name="dataCacheFactory">The data cache factory.</param>
        /// <param name="crossProcessRateLimiterFactory">The cross process rate limiter factory.</param>
        /// <param name="orchestratorsVeloCloudSettings">The orchestrators VeloCloud settings.</param>
        /// <param name="httpClientFactory">The HTTP client factory.</param>
        /// <param name="synchronizationsProvider">The synchronizations provider.</param>
        /// <param name="communicationDiagnostics">The communication diagnostics.</param>
        /// <param name="eventLoggerFactory">The event logger factory.</param>
        /// <param name="jsonDateTimeConverter">The JSON date time converter.</param>
        public ClientApiFactory(
            IOrchestratorDAL orchestratorDal,
            INodeDAL nodeDal,
            IDataCacheFactory dataCacheFactory,
            ICrossProcessRateLimiterFactory crossProcessRateLimiterFactory,
            IOrchestratorsVeloCloudSettings orchestratorsVeloCloudSettings,
            OrchestratorHttpClientFactory httpClientFactory,
            ISynchronizationIdentifiersProvider synchronizationsProvider,
            ICommunicationDiagnostics communicationDiagnostics,
            IOrchestratorEventLoggerFactory eventLoggerFactory,
            Newtonsoft.Json.Converters.DateTimeConverterBase jsonDateTimeConverter)
        {
            // Every dependency is mandatory; the first null, checked in parameter order, throws
            // ArgumentNullException.
            this.orchestratorDal = orchestratorDal ?? throw new ArgumentNullException(nameof(orchestratorDal));
            this.nodeDal = nodeDal ?? throw new ArgumentNullException(nameof(nodeDal));
            this.dataCacheFactory = dataCacheFactory ?? throw new ArgumentNullException(nameof(dataCacheFactory));
            this.crossProcessRateLimiterFactory = crossProcessRateLimiterFactory ?? throw new ArgumentNullException(nameof(crossProcessRateLimiterFactory));
            this.orchestratorsVeloCloudSettings = orchestratorsVeloCloudSettings ?? throw new ArgumentNullException(nameof(orchestratorsVeloCloudSettings));
            this.httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            this.synchronizationsProvider = synchronizationsProvider ?? throw new ArgumentNullException(nameof(synchronizationsProvider));
            this.communicationDiagnostics = communicationDiagnostics ?? throw new ArgumentNullException(nameof(communicationDiagnostics));
            this.eventLoggerFactory = eventLoggerFactory ?? throw new ArgumentNullException(nameof(eventLoggerFactory));
            this.jsonDateTimeConverter = jsonDateTimeConverter ?? throw new ArgumentNullException(nameof(jsonDateTimeConverter));
        }

        /// <inheritdoc />
        public IClientApi CreateClientApi(ICacheTimeToLiveProvider cacheTimeToLiveProvider, string endpoint, string userName, string password, string apiToken)
        {
            // Raw connection details get no real event logger.
            // NullOrchestratorEventLogger.Instance is used, so nothing is tied to an organization
            // or node.
            var apiContext = CreateApiContext(endpoint, userName, password, apiToken);
            return CreateClientApi(cacheTimeToLiveProvider, apiContext, NullOrchestratorEventLogger.Instance);
        }

        /// <inheritdoc />
        public IClientApi CreateClientApiForNode(ICacheTimeToLiveProvider cacheTimeToLiveProvider, Orchestrator orchestrator)
        {
            // The event logger is scoped to the orchestrator's organization and node.
            var eventLogger = eventLoggerFactory.GetOrchestratorEventLogger(orchestrator.OrganizationId, orchestrator.NodeId);
            // In this overload the endpoint comes from the Orchestrator record itself. A missing
            // Credential or ApiKey object becomes a null value rather than throwing.
            var apiContext = CreateApiContext(
                orchestrator.Endpoint,
                orchestrator.Credential?.Username,
                orchestrator.Credential?.Password,
                orchestrator.ApiKey?.ApiKey);
            return CreateClientApi(cacheTimeToLiveProvider, apiContext, eventLogger);
        }

        /// <inheritdoc />
        public IClientApi CreateClientApiForNode(ICacheTimeToLiveProvider cacheTimeToLiveProvider, int orchestratorNodeId)
        {
            // The node must exist because in this overload its DNS becomes the API endpoint.
            Node node = nodeDal.GetNode(orchestratorNodeId);
            if (node == null)
            {
                throw new ArgumentException(string.Format("Node with ID '{0}' not found", orchestratorNodeId));
            }

            // The same id is used to fetch the orchestrator record. If either record is missing,
            // an ArgumentException naming the id is thrown.
            Orchestrator orchestrator = orchestratorDal.GetOrchestrator(orchestratorNodeId);
            if (orchestrator == null)
            {
                throw new ArgumentException(string.Format("Orchestrator with ID '{0}' not found", orchestratorNodeId));
            }

            var eventLogger = eventLoggerFactory.GetOrchestratorEventLogger(orchestrator.OrganizationId, orchestratorNodeId);
            // node.DNS is the endpoint here, unlike the Orchestrator overload, which uses
            // orchestrator.Endpoint.
            var apiContext = CreateApiContext(
                node.DNS,
                orchestrator.Credential?.Username,
                orchestrator.Credential?.Password,
                orchestrator.ApiKey?.ApiKey);
            return CreateClientApi(cacheTimeToLiveProvider, apiContext, eventLogger);
        }

        private IClientApi CreateClientApi(ICacheTimeToLiveProvider cacheTimeToLiveProvider, ApiContext apiContext, IOrchestratorEventLogger eventLogger)
        {
            // A cookie cache is created with the endpoint string and the configured
            // AuthCookieExpiration, and is later handed to PersistentLoginHandler.
            var dataCache = dataCacheFactory.CreateCache<System.Net.Cookie>(apiContext.ApiEndpoint, orchestratorsVeloCloudSettings.AuthCookieExpiration);

            // The time to live is read once, so it stays fixed for this client's Communication.
            var timeToLive = cacheTimeToLiveProvider.GetTimeToLive();

            // This stays null on the token path, so Communication then receives a null cookie
            // container.
            CookieBasedHttpClientData cookieBasedHttpClient = null;
            Core.Common.REST.IHttpClientWrapper httpClientWrapper;
            // Any non-null ApiKey object selects token authentication, since only the object is
            // checked here. Otherwise a cookie-based client is created, and its cookie container
            // also goes to Communication.
            if (apiContext.User.ApiKey != null)
            {
                // Both branches ask the synchronization provider for the endpoint's identifier and
                // pass it with the endpoint to the HTTP client factory.
                httpClientWrapper = httpClientFactory.GetTokenBasedHttpClient(synchronizationsProvider.GetSynchronizationIdentifier(apiContext.ApiEndpoint), apiContext.ApiEndpoint, apiContext.User.ApiKey.ApiKey);
            }
            else
            {
                cookieBasedHttpClient = httpClientFactory.GetCookieBasedHttpClient(synchronizationsProvider.GetSynchronizationIdentifier(apiContext.ApiEndpoint), apiContext.ApiEndpoint);
                httpClientWrapper = cookieBasedHttpClient.HttpClient;
            }

            // Each client gets its own Communication, built from the factory's shared
            // collaborators plus this client's time to live, event logger, HTTP client and cookie
            // container.
            Communication communication = new Communication(timeToLive, orchestratorsVeloCloudSettings, crossProcessRateLimiterFactory, dataCacheFactory, eventLogger, synchronizationsProvider, communicationDiagnostics, jsonDateTimeConverter, httpClientWrapper, cookieBasedHttpClient?.CookieContainer);

            // The bare ClientApi is not returned. Callers receive the PersistentLoginClientApi
            // wrapper, which holds this ClientApi and a login handler built on the same instance.
            ClientApi clientApi = new ClientApi(apiContext, communication);
            PersistentLoginHandler persistentLoginHandler = new PersistentLoginHandler(clientApi, dataCache);

            return new PersistentLoginClientApi(clientApi, persistentLoginHandler);
        }

        private ApiContext CreateApiContext(string endpoint, string userName, string password, string apiToken)
        {
            // Every context gets UserType.Enterprise and the port from settings, so
            // ClientApi.LoginAsync always uses the enterprise login query for clients built here.
            return new ApiContext(endpoint, orchestratorsVeloCloudSettings.HttpPort, new ApiUser(userName, password, apiToken, UserType.Enterprise));
        }
    }
}
