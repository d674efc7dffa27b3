using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Pollers.Settings
{
	/// <summary>
	/// Vlan poller settings
	/// </summary>
	[Serializable]
	[DataContract(Name = "VlanPollerSettings", Namespace = "http://schemas.valtemex.com/2008/Topology")]
	public class VlanPollerSettings : TopologyPollerSettings
	{
		/// <summary>
		/// Flag controlling whether all vlans are collected. If false then only default vlan is collected.
		/// </summary>
		[DataMember]
		public bool CollectAll { get; set; }

		[DataMember]
		public bool InventoryPoll { get; set; }

		/// <summary>
		/// Defaults to collecting all VLANs. Setting CollectAll to false makes the base poller
		/// return only the first valid VLAN.
		/// </summary>
		public VlanPollerSettings()
		{
			InventoryPoll = false;
			CollectAll = true;
		}
	}
}
