/*
 * Extends topology inventory settings with a list of VLAN ids and a three-state indexing-support
 * value.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Pollers.Settings
{
	/// <summary>
	/// VlanIDs inventory settings.
	/// </summary>
	[Serializable]
	[DataContract(Name = "VlanIDsInventorySettings", Namespace = "http://schemas.valtemex.com/2008/Topology")]
	public class VlanIDsInventorySettings : TopologyInventorySettings
	{
		[DataMember]
		public int[] VlanIDs { get; set; }

		[DataMember]
		public IndexingSupportOptions SupportsIndexing { get; set; }

		/// <summary>
		/// NotDetected comes first, so it is the default value of SupportsIndexing.
		/// </summary>
		public enum IndexingSupportOptions
		{
			NotDetected,
			Supported,
			NotSupported
		}
	}
}
