/*
 * Observable streams of node additions, node removals and monitor-setting changes, each item
 * carrying NodeEventArgs.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification
{
    public interface INodeNotificationSubscriber
    {
         IObservable<NodeEventArgs> NodeAdditions { get; }
         IObservable<NodeEventArgs> NodeRemovals { get; }
         IObservable<NodeEventArgs> MonitorNodeSettingChanges { get; }
    }
}
