/*
 * Defines the inventory result for layer 2 topology, which adds a serializable collection of
 * discovered VLANs to the shared inventory result base.
 */
using System;
using System.Runtime.Serialization;

using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Common.Models.Discovery;

namespace ValteMex.Topology.Pollers.Results
{
	[Serializable]
	[DataContract(Name = "Layer2TopologyInventoryResult", Namespace = "http://schemas.valtemex.com/2008/Topology")]

	public class Layer2TopologyInventoryResult : InventoryPollersResult
	{
		[DataMember]
		public DiscoveredVLANs Vlans { get; set; }
		
		public Layer2TopologyInventoryResult()
		{
			// The collection starts empty, so a result built through this constructor has non-null
			// Vlans before anything fills it.
			Vlans = new DiscoveredVLANs();
		}

	}
}
