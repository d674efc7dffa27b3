using System;
using System.Threading.Tasks;

namespace ValteMex.SharedCommunication.Contracts.RateLimiter
{
    /// <summary>
    /// Grants requests within a limit per period.
    /// </summary>
    public interface IRateLimiter
    {
        /// <summary>
        /// Waits for a free slot, trying again at most <paramref name="retries"/> times and waiting
        /// no longer than <paramref name="maxWait"/> in all. <paramref name="limitReached"/> runs each
        /// time the limit is found reached. Returns false when no slot was granted.
        /// </summary>
        Task<bool> ProcessRequestWithRateLimiter(int retries, TimeSpan maxWait, Action limitReached);
    }
}
