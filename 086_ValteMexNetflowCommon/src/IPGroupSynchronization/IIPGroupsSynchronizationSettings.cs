using System;

namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
    /// <summary>
    /// Interface for all IPGroup Synchronization setting.
    /// </summary>
    public interface IIPGroupsSynchronizationSettings
    {
        /// <summary>
        /// If a new event publication is within this tome span, start of the synchronization is delayed.
        /// </summary>
        TimeSpan IPGroupSynchronizationOnIndicationStartDelayThreshold { get; }

        /// <summary>
        /// Number of seconds after which a synchronization is started. This time counts from the last event.
        /// </summary>
        TimeSpan IPGroupSynchronizationOnIndicationStartDelay { get; }
    }
}
