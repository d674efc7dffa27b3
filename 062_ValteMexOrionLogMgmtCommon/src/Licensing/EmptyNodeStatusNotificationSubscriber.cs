/*
 * Provides a node status notification subscriber whose three streams never emit a value, never
 * complete and never fail. Anything that subscribes to it, such as LicenseValidator, therefore
 * receives no node licensing, reset or expiration notifications.
 */
using System;
using System.Reactive.Linq;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    public class EmptyNodeStatusNotificationSubscriber : INodeStatusNotificationSubscriber
    {
        public IObservable<ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification.NodeEventArgs> NodeLicensingChanges
        {
            get
            {
                return Observable.Never<ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification.NodeEventArgs>();
            }
        }

        public IObservable<System.EventArgs> LicenseResets
        {
            get
            {
                return Observable.Never<System.EventArgs>();
            }
        }

        public IObservable<System.EventArgs> LicenseExpirations
        {
            get
            {
                return Observable.Never<System.EventArgs>();
            }
        }
    }
}
