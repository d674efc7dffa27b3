/*
 * Runs one request to an orchestrator through a rate limiter and diagnostics counters. Every call
 * counts a raw request and then awaits the limiter, which is given a callback that counts a limit
 * hit and writes an orchestrator event. If the limiter returns true, the request delegate runs and
 * its elapsed ticks are recorded; an exception thrown by the delegate is counted as another
 * failure. Any path that ends without a response throws a wrapping exception.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using ValteMex.Logging;
using ValteMex.Orion.Orchestrators.Common.API.RateLimiting;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Common.Diagnostics;
using ValteMex.SharedCommunication.Contracts.RateLimiter;

namespace ValteMex.Orion.Orchestrators.Common.API
{
    public class OrchestratorRequestsProcessor
    {
        private static readonly Log Log = new Log();
        private readonly OrchestratorType orchestratorType;
        private readonly ICommunicationDiagnostics communicationPerfCounters;
        private readonly IOrchestratorEventLogger eventLogger;
        private readonly IOrchestratorsRateLimiterSettings rateLimiterSetting;
        private readonly IRateLimiter rateLimiter;

        public OrchestratorRequestsProcessor(OrchestratorType orchestratorType, 
            ICommunicationDiagnostics communicationPerfCounters,
            IOrchestratorEventLogger eventLogger,
            IOrchestratorsRateLimiterSettings rateLimiterSetting,
            IRateLimiter rateLimiter)
        {
            this.orchestratorType = orchestratorType;
            this.communicationPerfCounters = communicationPerfCounters;
            this.eventLogger = eventLogger;
            this.rateLimiterSetting = rateLimiterSetting;
            this.rateLimiter = rateLimiter;
        }

        public async Task<HttpResponseMessage> ProcessRequest(Func<Task<HttpResponseMessage>> requestToOrchestrator, string uri)
        {
            Log.Debug($"[Orchestrator diagnostics] Sending new {orchestratorType} request {uri}");

            communicationPerfCounters.RecordRawRequest();
            // The retry count and maximum wait come from the settings, and the request delegate
            // does not run until this task has completed.
            var processRequestWithRateLimiterTask = rateLimiter.ProcessRequestWithRateLimiter(rateLimiterSetting.RequestRetries, rateLimiterSetting.RequestMaxWait,
                () =>
                {
                    communicationPerfCounters.RecordLimitReached();
                    eventLogger.WriteOrchestratorEvent();
                });

            HttpResponseMessage response = null;
            Exception resultException = null;
            if (await processRequestWithRateLimiterTask.ConfigureAwait(false))
            {
                var performanceTracker = new PerformanceTracker();
                try
                {
                    response = await requestToOrchestrator().ConfigureAwait(false);
                    // Ticks are recorded only after the delegate returns; if it throws, a failure
                    // is recorded instead.
                    communicationPerfCounters.RecordSentRequest(performanceTracker.Elapsed.Ticks);
                }
                catch (Exception e)
                {
                    communicationPerfCounters.RecordOtherFailures();
                    resultException = e;
                }
            }
            else
            {
                // Only the limit and period appear in this message; they are not passed to the
                // limiter here.
                resultException = new Exception($"[Orchestrator diagnostics] {orchestratorType}'s limit for '{rateLimiterSetting.RequestsLimit}' per '{rateLimiterSetting.RequestsLimitationPeriod:g}' has been reached. " +
                                                "Clearing cache to reduce the amount of requests.");
                communicationPerfCounters.RecordLimitReached();
            }

            // A limiter refusal, a thrown exception and a null response all end here; after a null
            // response the inner exception is null.
            return response ?? throw new Exception($"[Orchestrator diagnostics] {orchestratorType}'s request failed: '{resultException}'", resultException);
        }
    }
}
