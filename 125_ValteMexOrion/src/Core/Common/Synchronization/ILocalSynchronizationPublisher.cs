using System;

namespace ValteMex.Orion.Core.Common.Synchronization
{
    /// <summary>
    /// Publisher side of a named event that notifies subscribers in other AppDomains.
    /// </summary>
    public interface ILocalSynchronizationPublisher<T> : IDisposable
    {
        /// <summary>
        /// Name for cross AppDomain synchronization event
        /// </summary>
        string EventName { get; }

        /// <summary>
        /// Notifies all named Events.
        /// </summary>
        void Notify();

        /// <summary>
        /// Must be called before Notify so the named event exists.
        /// </summary>
        void Initialize();
    }
}
