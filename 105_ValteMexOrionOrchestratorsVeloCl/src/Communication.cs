/*
 * Sends requests to the orchestrator's REST API as JSON POSTs and turns each reply into a Result.
 * RequestAsync checks and counts the request, then asks a data cache keyed by a hash of the full
 * URI and body, with ExecuteRequestAsync as the factory for a miss. That method sends through
 * InternalRequestAsync, which passes the call through a rate limiter keyed by the API endpoint. It
 * then reads login replies as cookies from the shared cookie container, and reads other replies as
 * an error model or the requested type.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Configuration;
using ValteMex.Orion.Core.Common.REST;
using ValteMex.Orion.Orchestrators.Common.API;
using ValteMex.Orion.Orchestrators.Common.API.Exceptions;
using ValteMex.Orion.Orchestrators.Common.API.RateLimiting;
using ValteMex.Orion.Orchestrators.Common.Diagnostics;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.Helpers;
using ValteMex.Orion.Orchestrators.VeloCloud.Api.Models.ResultModels;
using ValteMex.Orion.Orchestrators.VeloCloud.Common;
using ValteMex.SharedCommunication.Contracts.DataCache;
using ValteMex.SharedCommunication.Contracts.RateLimiter;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Api
{
    public class Communication : ICommunication
    {
        private readonly ICrossProcessRateLimiterFactory rateLimiterFactory;
        private readonly IDataCacheFactory dataCacheFactory;
        private readonly ISynchronizationIdentifiersProvider identifiersProvider;
        private readonly IOrchestratorsVeloCloudSettings veloCloudSettings;
        private readonly IOrchestratorEventLogger eventLogger;
        private readonly ICommunicationDiagnostics communicationPerfCounters;
        /// <summary>
        /// Expected to be the container the HTTP client stores cookies in; GetSessionContent reads
        /// login cookies from it, so it must be set whenever login queries are sent.
        /// </summary>
        private readonly CookieContainer cookieContainer;
        private readonly IHttpClientWrapper client;
        /// <summary>
        /// Applied to every JSON deserialization here; the constructor always replaces this default
        /// with its required argument.
        /// </summary>
        private readonly DateTimeConverterBase dateTimeConverter = new VeloCloudDateTimeConverter();
        private TimeSpan requestsCacheTimeToLive;

        private static readonly Log Log = new Log();

        public Communication(TimeSpan requestsCacheTimeToLive, IOrchestratorsVeloCloudSettings veloCloudSettings,
            ICrossProcessRateLimiterFactory rateLimiterFactory, IDataCacheFactory dataCacheFactory,
            IOrchestratorEventLogger eventHelper, ISynchronizationIdentifiersProvider identifiersProvider,
            ICommunicationDiagnostics communicationPerfCounters, DateTimeConverterBase dateTimeConverter, IHttpClientWrapper client, CookieContainer cookieContainer)
        {
            this.identifiersProvider = identifiersProvider ?? throw new ArgumentNullException(nameof(identifiersProvider));
            this.veloCloudSettings = veloCloudSettings ?? throw new ArgumentNullException(nameof(veloCloudSettings));
            this.rateLimiterFactory = rateLimiterFactory ?? throw new ArgumentNullException(nameof(rateLimiterFactory));
            this.dataCacheFactory = dataCacheFactory ?? throw new ArgumentNullException(nameof(dataCacheFactory));
            eventLogger = eventHelper ?? throw new ArgumentNullException(nameof(eventHelper));
            this.dateTimeConverter = dateTimeConverter ?? throw new ArgumentNullException(nameof(dateTimeConverter));
            this.communicationPerfCounters = communicationPerfCounters ?? throw new ArgumentNullException(nameof(communicationPerfCounters));
            this.requestsCacheTimeToLive = requestsCacheTimeToLive;
            this.client = client ?? throw new ArgumentNullException(nameof(client));
            this.cookieContainer = cookieContainer;
        }

        /// <summary>
        /// Throws before any counting or caching when the request or its Context is missing.
        /// </summary>
        public Task<Result<TResultType>> RequestAsync<TResultType>(Request request) where TResultType : class
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (request.Context == null)
            {
                throw new ArgumentException("Property 'Context' is not present in request");
            }

            // Counted on every call, before the cache lookup, so the count includes requests that
            // the cache may answer without network traffic.
            communicationPerfCounters.RecordRawRequest();

            // The key covers endpoint, query and serialized parameters, so calls that differ only
            // in parameters get separate entries.
            return dataCacheFactory.CreateCache<Result<TResultType>>(
                    identifiersProvider.GetSynchronizationIdentifier(request), requestsCacheTimeToLive
                )
                .GetDataAsync(() => ExecuteRequestAsync<TResultType>(request));
        }

        /// <summary>
        /// Sends the request, then builds one of three results: a login reply becomes a Result with
        /// null content and SessionContent as extra data, an error reply becomes an error Result,
        /// and anything else is parsed as TResultType.
        /// </summary>
        private async Task<Result<TResultType>> ExecuteRequestAsync<TResultType>(Request request) where TResultType
            : class
        {
            string response = await InternalRequestAsync(request).ConfigureAwait(false);

            var sessionContent = GetSessionContent(request, response);

            LogResult(typeof(TResultType), response, sessionContent);

            TResultType contentModel = default(TResultType);

            // Login queries skip body parsing; for example, a login reply with an empty body
            // yields a Result with null content and a SessionContent holding the two cookies.
            if (sessionContent == null)
            {
                try
                {
                    // The body is tried as an ErrorModel first; a body that is not error-shaped
                    // either fails IsValid or throws JsonException, and both routes lead to
                    // content parsing.
                    var errorModel = JsonConvert.DeserializeObject<ErrorModel>(response, dateTimeConverter);

                    if (errorModel != null && errorModel.IsValid())
                    {
                        // A token error is thrown as InvalidTokenException rather than returned as
                        // an error Result.
                        if (errorModel.Error.Message.StartsWith("tokenError"))
                        {
                            throw new InvalidTokenException();
                        }
                        return new Result<TResultType>(errorModel);
                    }

                    contentModel = ParseContentJson<TResultType>(response);
                }
                catch (JsonException)
                {
                    // Reached when reading the body as an ErrorModel threw; a JsonException from
                    // this parse propagates out of ExecuteRequestAsync.
                    contentModel = ParseContentJson<TResultType>(response);
                }
            }

            return new Result<TResultType>(contentModel, sessionContent);
        }

        /// <summary>
        /// Logs a warning and rethrows, so a parse failure is both recorded and still raised.
        /// </summary>
        private TResultType ParseContentJson<TResultType>(string content)
        {
            try
            {
                return JsonConvert.DeserializeObject<TResultType>(content, dateTimeConverter);
            }
            catch (JsonException e)
            {
                Log.Warn("Parsing VeloCloud JSON response as content failed", e);
                throw;
            }
        }

        /// <summary>
        /// Returns null for any query not starting with "login/". For a login with a non-empty body
        /// it returns SessionContent without cookies; with an empty body it reads the session and
        /// error cookies stored for the context's scheme, host and port.
        /// </summary>
        private SessionContent GetSessionContent(Request request, string response)
        {
            if (!request.Query.StartsWith("login/"))
            {
                return null;
            }

            if (response != string.Empty)
            {
                return new SessionContent {SessionCookie = null};
            }

            var uri = new Uri(request.Context.NetworkLocation);

            var cookies = cookieContainer.GetCookies(uri).Cast<Cookie>();
            var sessionCookie = cookies.FirstOrDefault(c => c.Name == "velocloud.session");
            var errorCookie = cookies.FirstOrDefault(c => c.Name == "velocloud.message");

            return new SessionContent
            {
                SessionCookie = sessionCookie,
                ErrorMessageCookie = errorCookie
            };
        }

        private async Task<string> InternalRequestAsync(Request request)
        {
            // ServicePointManager.SecurityProtocol is process-wide, so this sets the allowed TLS
            // protocols for every connection in the process, and it is reapplied before each
            // request.
            ServicePointManager.SecurityProtocol = SecurityProtocolsSettings.Instance.GetProtocols();

            // Keyed by the endpoint only, not the query, so all queries to one orchestrator draw
            // on the same RequestsLimit per RequestsLimitationPeriod.
            IRateLimiter rateLimiter = rateLimiterFactory.OpenOrCreate(
                identifiersProvider.GetSynchronizationIdentifier(request.Context.ApiEndpoint),
                veloCloudSettings.RequestsLimitationPeriod, veloCloudSettings.RequestsLimit);
            var orchestratorRequestsProcessor = new OrchestratorRequestsProcessor(OrchestratorType.VeloCloud,
                communicationPerfCounters, eventLogger, veloCloudSettings, rateLimiter);

            var uri = request.Context.ApiEndpoint + request.Query;

            // Null when the user has no API key; the request then goes without an Authorization
            // header.
            var apiToken = request.Context.User.ApiKey?.ApiKey;

            Log.DebugFormat("Sending VeloCloud query: {0}", uri);

            // The message is built inside the delegate, so each time the processor invokes it, it
            // gets its own request and body objects.
            var responseMessage = await orchestratorRequestsProcessor.ProcessRequest(() =>
            {
                // Null parameters serialize as {}, so every call sends a JSON object body.
                var postData = new StringContent(JsonConvert.SerializeObject(request.Parameters ?? new { }),
                    Encoding.UTF8, "application/json");

                var requestMessage = new HttpRequestMessage(HttpMethod.Post, uri);
                requestMessage.Content = postData;

                if (!string.IsNullOrEmpty(apiToken))
                {
                    requestMessage.Headers.Add("Authorization", "Token " + apiToken);
                }

                return client.SendAsync(requestMessage);
            }, uri).ConfigureAwait(false);

            // The response is read as a string; an empty body here is what GetSessionContent
            // treats as a cookie-only login reply.
            return await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Writes nothing unless trace logging is on. EmptyResultModel replies are summarized by
        /// which cookies were found, including the decoded error message, while every other type
        /// logs the full response body.
        /// </summary>
        private void LogResult(Type resultType, string response, SessionContent sessionContent)
        {
            if (!Log.IsTraceEnabled)
            {
                return;
            }

            string logMessage;

            if (resultType == typeof(EmptyResultModel))
            {
                if (sessionContent == null)
                {
                    logMessage = "VeloCloud API response has no session content";
                }
                else
                {
                    logMessage = "VeloCloud API response contains";
                    if (sessionContent.SessionCookie != null)
                    {
                        logMessage += " (session cookie)";
                    }

                    if (!string.IsNullOrEmpty(sessionContent.ErrorMessage))
                    {
                        logMessage += $" (error cookie with message '{sessionContent.ErrorMessage}')";
                    }
                }
            }
            else
            {
                logMessage = $"VeloCloud API response: '{response}'";
            }

            Log.Trace(logMessage);
        }
    }
}
