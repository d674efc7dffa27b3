/*
 * Holds one spanning-tree port row for a node: the bridge ID, port number, integer state and
 * enabled flag, plus the designated root, bridge and port as strings. It derives from
 * NodeTopologyEntry for NodeID.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
    public class NodeSpanningTreePortEntry : NodeTopologyEntry
    {
        public string BridgeId { get; set; }
        public int Port { get; set; }
        public int PortState { get; set; }
        public bool PortEnable { get; set; }
        public string PortDesignatedRoot { get; set; }
        public string PortDesignatedBridge { get; set; }
        public string PortDesignatedPort { get; set; }
        
        /// <summary>
        /// Lists every field except the inherited NodeID, with BridgeID placed last even though it
        /// is declared first.
        /// </summary>
        public override string ToString()
        {
            return
                String.Format("Port: {0}, PortState: {1}, PortEnable: {2}, PortDesignatedRoot: {3}, PortDesignatedBridge: {4}, PortDesignatedPort: {5}, BridgeID: {6}",
                    Port,
                    PortState,
                    PortEnable,
                    PortDesignatedRoot,
                    PortDesignatedBridge,
                    PortDesignatedPort,
                    BridgeId);
        }
    }
}
