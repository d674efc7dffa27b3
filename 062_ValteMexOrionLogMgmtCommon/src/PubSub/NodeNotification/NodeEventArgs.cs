/*
 * Carries the node ID taken from the "NodeId" entry of a notification's property bag. A null bag
 * leaves NodeId at 0. A bag without that key throws ArgumentException. A null value converts to 0,
 * and a non-numeric string throws from Convert.ToInt32.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.LogMgmt.Common.PubSub.NodeNotification
{
    public class NodeEventArgs : EventArgs
    {
        private const string NodeIdPropertyName = "NodeId";
        public NodeEventArgs(IDictionary<string, object> sourceProperties)
        {
            if (sourceProperties == null)
            {
                return;
            }

            if (!sourceProperties.TryGetValue(NodeIdPropertyName, out object value))
            {
                throw new ArgumentException("Source doesn't contain NodeId property");
            }

            this.NodeId = Convert.ToInt32(value);
        }

        public int NodeId { get; }
    }
}
