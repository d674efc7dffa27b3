using System;
using ValteMex.Topology.Common.Models.Enums;

namespace ValteMex.Topology.Common.Models
{
	/// <summary>
	/// This represents node-specific information for a given Vlan
	/// </summary>
	/// <remarks>A "Vlan" is a Virtual LAN and what logically defines a cluster of nodes as a network.
	/// The definition of exactly how a Vlan is defined will depend on whether the &lt;see cref="PortType" /&gt;,
	/// &lt;see cref="VlanIfIndex" /&gt; or both are defined for a particular interface.</remarks>
	[Serializable]
	public class NodeVlan
	{
		/// <summary>
		/// Gets/sets the Node ID
		/// </summary>
		public int NodeId { get; set; }

		/// <summary>
		///  Gets/sets the Vlan ID
		/// </summary>
		/// <remarks>This value is a unique identifier for a Vlan. Is dependent upon the &lt;see cref="PortType" /&gt;</remarks>
		public int VlanId { get; set; }

		/// <summary>
		/// Gets/sets the Vlan Name
		/// </summary>
		/// <remarks>This value is an alphanumeric name for a Vlan and is unique within the context of a
		/// particular network.</remarks>
		public string VlanName { get; set; }

		/// <summary>
		/// Gets/sets the Vlan ifIndex
		/// </summary>
		/// <remarks>A "Vlan" is a Virtual LAN and what logically defines a cluster of nodes as a network.
		/// The definition of exactly how a Vlan is defined will depend on whether the &lt;see cref="PortType" /&gt;,
		/// &lt;see cref="VlanIfIndex" /&gt; or both are defined for a particular interface.</remarks>
		public int? VlanIfIndex { get; set; }

		/// <summary>
		/// Gets/sets the Vlan status
		/// </summary>
		public VlanStatus VlanStatus { get; set; }

		/// <summary>
		/// Gets/sets the VLAN Tag
		/// </summary>
		/// <remarks>This value is used to create an 802.1Q Vlan tag that uniquely identifies a frame
		/// on a Vlan network.</remarks>
		public string VlanTag { get; set; }
	}
}
