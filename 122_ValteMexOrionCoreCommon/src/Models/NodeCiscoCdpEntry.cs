/*
 * Plain record tying a node (the inherited NodeID) and a local interface index to a remote device
 * ID, device port and IP address.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
    public class NodeCiscoCdpEntry : NodeTopologyEntry
    {
        public int IfIndex { get; set; }
        public int CacheAddressType { get; set; }
        public string IpAddress { get; set; }
        public string DeviceId { get; set; }
        public string DevicePort { get; set; }

        public override string ToString()
        {
            // The text leaves out IpAddress and CacheAddressType, so two entries that differ only
            // in address print the same.
            return string.Format("NodeID:{0} IfIndex:{1} DeviceID:{2} DevicePort:{3}", NodeID, IfIndex, DeviceId, DevicePort);
        }
    }
}
