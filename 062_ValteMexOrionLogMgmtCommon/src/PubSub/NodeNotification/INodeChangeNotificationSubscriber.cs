/*
 * Extends node notifications with a stream of general node changes that carries plain EventArgs.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification
{
    public interface INodeChangeNotificationSubscriber : INodeNotificationSubscriber
    {
        IObservable<EventArgs> NodeChanges { get; }
    }
}
