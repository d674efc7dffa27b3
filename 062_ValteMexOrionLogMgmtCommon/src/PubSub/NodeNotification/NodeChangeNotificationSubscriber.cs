/*
 * Combines one shared-change stream of its own with three streams forwarded from an injected
 * INodeNotificationSubscriber. NodeChanges subscribes to changes in selected Orion.Nodes columns
 * and, when the settings interval is positive, also emits on a timer. It discards the notification
 * data and emits EventArgs.Empty, so consumers know only that something changed and must reload
 * node data themselves.
 */
using ValteMex.Orion.LogMgmt.Common.Settings;
using ValteMex.Orion.PubSub;
using System;

namespace ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification
{
    public class NodeChangeNotificationSubscriber : INodeChangeNotificationSubscriber
    {
        private readonly INodeNotificationSubscriber nodeNotificationSubscriber;

        /// <seealso cref="INodeChangeNotificationSubscriber.NodeChanges"/>
        public IObservable<EventArgs> NodeChanges { get; protected set; }

        /// <summary>
        /// Only the node subscriber is null-checked here. The subscription is built in the
        /// constructor, but through the Publish/RefCount chain in AsObservableWithPeriodicalRefresh
        /// it connects only when the first observer subscribes.
        /// </summary>
        public NodeChangeNotificationSubscriber(ISubscriptionManager subscriptionManager, INodeNotificationSubscriber nodeNotificationSubscriber, ILogServiceSettings settings)
        {
            this.nodeNotificationSubscriber = nodeNotificationSubscriber ?? throw new ArgumentNullException(nameof(nodeNotificationSubscriber));
            this.NodeChanges = subscriptionManager.AsObservableWithPeriodicalRefresh("NodeMapper_NodeChanged", QueryOrionNodesChanged, settings.NodeChangesPeriodicalRefreshInterval);
        }

        /// <summary>
        /// These three streams pass straight through to the inner subscriber and carry node IDs,
        /// unlike NodeChanges.
        /// </summary>
        public IObservable<NodeEventArgs> NodeAdditions => this.nodeNotificationSubscriber.NodeAdditions;
        public IObservable<NodeEventArgs> NodeRemovals => this.nodeNotificationSubscriber.NodeRemovals;
        public IObservable<NodeEventArgs> MonitorNodeSettingChanges => this.nodeNotificationSubscriber.MonitorNodeSettingChanges;

        /// <summary>
        /// An event fires when any one of the eight listed columns changes, which matches the
        /// attributes listed for NodeChangeEventArgs.
        /// </summary>
        private const string QueryOrionNodesChanged =
            "\r\nSUBSCRIBE CHANGES TO Orion.Nodes\r\n    WHEN UnManaged CHANGES OR EngineID CHANGES OR Caption CHANGES OR DNS CHANGES OR IP_Address CHANGES OR Vendor CHANGES OR MachineType CHANGES OR SNMPVersion CHANGES";
    }
}
