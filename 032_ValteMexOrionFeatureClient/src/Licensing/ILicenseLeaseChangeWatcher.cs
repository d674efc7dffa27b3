/*
 * Accepts a callback for license lease changes and returns a disposable subscription.
 */
using System;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Licensing
{
    internal interface ILicenseLeaseChangeWatcher
    {
        IDisposable Subscribe(Action callback);
    }
}
