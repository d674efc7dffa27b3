using System;

namespace ValteMex.Orion.Core.Common.Synchronization
{
    /// <summary>
    /// Receives notifications raised by the publisher that uses the same EventName.
    /// </summary>
    public interface ILocalSynchronizationSubscriber<T>
    {
        /// <summary>
        /// Name for cross AppDomain synchronization event
        /// </summary>
        string EventName { get; }

        /// <summary>
        /// Subscribes to notification event from publisher in another AppDomain
        /// </summary>
        /// <param name="callback">Method to call after the notification is received</param>
        IDisposable Subscribe(Action callback);
    }
}
