using System;

namespace ValteMex.Netflow.Common.Interfaces
{
    /// <summary>
    /// Abstraction over the clock, so time-dependent code can be driven by a fixed time.
    /// </summary>
    public interface ITimeProvider
    {
        /// <summary>
        /// Returns the current date and time.
        /// </summary>
        DateTime Now { get; }

        /// <summary>
        /// Returns the current date and time in UTC format.
        /// </summary>
        DateTime UtcNow { get; }
    }
}
