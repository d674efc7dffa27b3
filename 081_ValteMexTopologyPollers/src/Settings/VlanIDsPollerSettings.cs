/*
 * Extends topology poller settings with an array of VLAN ids.
 */
using System;
using System.Runtime.Serialization;

using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Topology.Pollers.Settings
{
	/// <summary>
	/// VlanIDs poller settings.
	/// </summary>
	[Serializable]
	[DataContract(Name = "VlanIDsPollerSettings", Namespace = "http://schemas.valtemex.com/2008/Topology")]
	public class VlanIDsPollerSettings : TopologyPollerSettings
	{
		/// <summary>
		/// Null unless it is assigned.
		/// </summary>
		[DataMember]
		public int[] VlanIDs { get; set; }
	}
}
