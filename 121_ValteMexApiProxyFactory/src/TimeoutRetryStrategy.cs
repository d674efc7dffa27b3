using Microsoft.Practices.TransientFaultHandling;
using System;

namespace ValteMex.ApiProxyFactory
{
    /// <summary>
    ///     A retry strategy with a fixed amount of retries and a fixed time interval between each retry.
    /// </summary>
    public class TimeoutRetryStrategy : RetryStrategy
    {
        private readonly TimeSpan delay;
        private readonly int delayCount;
        private readonly TimeSpan finalDelay;

        /// <summary>
        /// Splits timeout into whole retryInterval delays plus one final delay for the remainder.
        /// Example: 10 s timeout with a 3 s interval gives three 3 s delays and a 1 s final delay.
        /// </summary>
        public TimeoutRetryStrategy(TimeSpan timeout, TimeSpan retryInterval)
            : base($"Timeout", DefaultFirstFastRetry)
        {
            if (timeout < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(timeout), timeout, "Negative interval is invalid.");
            }

            if (retryInterval <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(retryInterval), retryInterval, "Positive interval expected.");
            }

            // Calculte the number of retries by taking number of ticks in both timeout and retry interval and dividing them. 
            long retryIntervalTicks = retryInterval.Ticks;
            long timeoutTicks = timeout.Ticks;

            delay = retryInterval;
            // Throws OverflowException when the quotient does not fit in an int.
            delayCount = checked((int)(timeoutTicks / retryIntervalTicks));
            long leftOverTicks = timeoutTicks % retryIntervalTicks;

            // Create a final delay shorter than the rest if we would over remainder fits precisely, unless its a significantly 
            // shorter delay (less than 1/4 of the default), in which case just add it to the last retry.
            if (leftOverTicks > 0 && leftOverTicks < retryIntervalTicks / 4 && delayCount > 0)
            {
                delayCount -= 1;
                leftOverTicks += retryIntervalTicks;
            }

            finalDelay = new TimeSpan(leftOverTicks);
        }

        public override ShouldRetry GetShouldRetry()
        {
            return ShouldRetry;
        }

        private bool ShouldRetry(int currentRetryCount, Exception lastException, out TimeSpan interval)
        {
            if (currentRetryCount < delayCount)
            {
                interval = delay;
                return true;
            }

            // The final delay is offered at most once, as the retry after all full-length delays;
            // a zero timeout yields no retries at all.
            if ((finalDelay > TimeSpan.Zero) && (currentRetryCount <= delayCount))
            {
                interval = finalDelay;
                return true;
            }

            interval = TimeSpan.Zero;
            return false;
        }
    }
}
