/*
 * Observable stream signalling node engine changes, with plain EventArgs and no details.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification
{

    public interface INodeEngineChangeNotificationSubscriber
    {
        IObservable<EventArgs> NodeEngineChanges { get; }

    }
}
