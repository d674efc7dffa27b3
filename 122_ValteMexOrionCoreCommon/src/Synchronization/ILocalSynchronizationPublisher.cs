/*
 * Publisher of a named notification: initialize once, then notify; disposable.
 */
using System;

namespace ValteMex.Orion.Core.Common.Synchronization
{
    public interface ILocalSynchronizationPublisher<T> : IDisposable
    {
        string EventName { get; }
        void Notify();
        void Initialize();
    }
}
