/*
 * Exposes one stream that fires when a node is added, deleted or has its EngineID changed. On a
 * positive settings interval it also fires on a timer. Each emission is EventArgs.Empty, so the
 * stream carries no node identity.
 */
using ValteMex.Orion.LogMgmt.Common.Settings;
using ValteMex.Orion.PubSub;
using System;

namespace ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification
{
    public class NodeEngineChangeNotificationSubscriber : INodeEngineChangeNotificationSubscriber
    {
        public NodeEngineChangeNotificationSubscriber(ISubscriptionManager subscriptionManager, ILogServiceSettings settings)
        {
            // Reuses NodeChangesPeriodicalRefreshInterval, so this stream and NodeChanges share
            // one refresh setting.
            this.NodeEngineChanges = subscriptionManager.AsObservableWithPeriodicalRefresh(
                "NodeNotificationSubscriber_NodeEngineChange",
                "SUBSCRIBE CHANGES TO Orion.Nodes WHEN EngineID CHANGED OR ADDED OR DELETED",
                settings.NodeChangesPeriodicalRefreshInterval);
        }

        public IObservable<EventArgs> NodeEngineChanges { get; }
    }
}
