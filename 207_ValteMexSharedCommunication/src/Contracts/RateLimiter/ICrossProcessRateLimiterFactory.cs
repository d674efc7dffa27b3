using System;

namespace ValteMex.SharedCommunication.Contracts.RateLimiter
{
    /// <summary>
    /// Opens the rate limiter of a name; every process on this machine that opens the same name
    /// shares its limit.
    /// </summary>
    public interface ICrossProcessRateLimiterFactory
    {
        IRateLimiter OpenOrCreate(string name, TimeSpan limitationPeriod, int requestsLimit);
    }
}
