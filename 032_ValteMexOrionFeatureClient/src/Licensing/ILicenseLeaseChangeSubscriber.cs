/*
 * Names an event and accepts a callback for it, returning a disposable subscription.
 */
using System;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Licensing
{
    internal interface ILicenseLeaseChangeSubscriber
    {
        string EventName { get; }
        IDisposable Subscribe(Action callback);
    }
}
