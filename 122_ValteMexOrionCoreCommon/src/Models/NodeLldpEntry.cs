/*
 * Plain record pairing a node's local port number (with the inherited NodeID) with the remote
 * system's name, IP address, port ID, port description and interface index.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
    [Obsolete("Topology componetization cleanup, moved to Topology package", false)]
	public class NodeLldpEntry : NodeTopologyEntry
	{
		public int LocalPortNumber { get; set; }
		public string RemotePortId { get; set; }
		public string RemotePortDescription { get; set; }
		public string RemoteSystemName { get; set; }
		public string RemoteIpAddress { get; set; }
		public int RemoteIfIndex { get; set; }
	}
}
