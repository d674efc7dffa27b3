/*
 * Supplies the request limit and its period, plus the retry count and maximum wait handed to the
 * rate limiter.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Common.API.RateLimiting
{
    public interface IOrchestratorsRateLimiterSettings
    {
        TimeSpan RequestsLimitationPeriod { get; }
        int RequestsLimit { get; }
        int RequestRetries { get; }
        TimeSpan RequestMaxWait { get; }
    }
}
