/*
 * Plain record naming a node by ID, system name, IP address string and object subtype. It does not
 * derive from NodeTopologyEntry.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
    public class NodeTopology
    {
        public int NodeID { get; set; }

        public string SysName { get; set; }

        public string IP_Address { get; set; }

        public string ObjectSubType { get; set; }
    }
}
