/*
 * Internal observable stream of license lease changes, carrying plain EventArgs.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.Licensing.Notification
{
    internal interface ILicenseLeaseChangeSubscriber
    {
        IObservable<EventArgs> LeaseChanges { get; }
    }
}
