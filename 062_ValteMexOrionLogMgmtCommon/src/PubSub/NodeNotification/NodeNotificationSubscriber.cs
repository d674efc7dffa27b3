/*
 * Turns three subscriptions into node-ID streams: node deletions, node additions, and changes to
 * the OLM.MonitorNode entry in Orion.NodeSettings. Each raw stream comes from the shared,
 * asynchronously subscribed AsObservable extension. Each stream is then mapped through
 * WithValidNodeId into NodeEventArgs and filtered and logged there.
 * NodeChangeNotificationSubscriber forwards these three streams as its own.
 */
using ValteMex.Logging;
using ValteMex.Orion.PubSub;
using System;
using System.Reactive.Linq;

namespace ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification
{
    internal sealed class NodeNotificationSubscriber : INodeNotificationSubscriber
    {
        private static readonly Log Log = new Log();

        public IObservable<NodeEventArgs> NodeAdditions { get; }
        public IObservable<NodeEventArgs> NodeRemovals { get; }
        public IObservable<NodeEventArgs> MonitorNodeSettingChanges { get; }

        public NodeNotificationSubscriber(ISubscriptionManager subscriptionManager)
        {
            NodeRemovals = WithValidNodeId(subscriptionManager.AsObservable("NodeNotificationSubscriber_NodeDeleted", QueryOrionNodesDeleted));
            NodeAdditions = WithValidNodeId(subscriptionManager.AsObservable("NodeNotificationSubscriber_NodeAdded", QueryOrionNodesAdded));
            MonitorNodeSettingChanges = WithValidNodeId(subscriptionManager.AsObservable("NodeNotificationSubscriber_NodeSettingsChanged", QueryOrionNodeSettingsChanged));
        }

        /// <summary>
        /// If a notification has no NodeId entry, the ArgumentException thrown inside Select ends
        /// that stream with OnError. A NodeId of 0, for example from null properties, is dropped by
        /// the Where filter. This chain runs after the shared RefCount point, so each subscriber
        /// runs its own mapping and writes its own debug line for the same notification.
        /// </summary>
        private static IObservable<NodeEventArgs> WithValidNodeId(IObservable<Notification> notifications)
        {
            return notifications
                .Select(n => new NodeEventArgs(n.SourceInstanceProperties))
                .Where(args => args.NodeId != 0)
                .Do(args => Log.Debug($"Subscription from [N:{args.NodeId}] node arrived"));
        }

        private const string QueryOrionNodesDeleted = "SUBSCRIBE CHANGES TO Orion.Nodes INCLUDE NodeID WHEN DELETED";
        private const string QueryOrionNodesAdded = "SUBSCRIBE CHANGES TO Orion.Nodes INCLUDE NodeID WHEN ADDED";
        private const string QueryOrionNodeSettingsChanged = "SUBSCRIBE CHANGES TO Orion.NodeSettings INCLUDE NodeID WHEN SettingName = 'OLM.MonitorNode'";
    }
}
