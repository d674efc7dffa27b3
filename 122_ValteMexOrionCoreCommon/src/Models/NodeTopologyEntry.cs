/*
 * Base class for the topology row records, giving each one the NodeID of the node it belongs to.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
    public class NodeTopologyEntry
    {
        public int NodeID { get; set; }
    }
}
