/*
 * Exposes node licensing changes, license resets and license expirations as observable streams;
 * only the node stream carries NodeEventArgs.
 */
using System;
using ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    public interface INodeStatusNotificationSubscriber
    {
        IObservable<NodeEventArgs> NodeLicensingChanges { get; }
        IObservable<EventArgs> LicenseResets { get; }
        IObservable<EventArgs> LicenseExpirations { get; }
    }
}
