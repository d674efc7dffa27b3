/*
 * Subscriber to a named notification; disposing the returned handle stops callbacks.
 */
using System;

namespace ValteMex.Orion.Core.Common.Synchronization
{
    public interface ILocalSynchronizationSubscriber<T>
    {
        string EventName { get; }
        IDisposable Subscribe(Action callback);
    }
}
