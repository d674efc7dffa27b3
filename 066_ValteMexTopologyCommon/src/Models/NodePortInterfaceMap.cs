using System;
using ValteMex.Topology.Common.Models.Enums;

namespace ValteMex.Topology.Common.Models
{
	/// <summary>
	/// This class represents for physical or logical ports on a network device
	/// </summary>
	[Serializable]
	public class NodePortInterfaceMap
	{
		/// <summary>
		/// Gets/sets the Node ID
		/// </summary>
		public int NodeID { get; set; }

		/// <summary>
		/// Gets/sets the Port ID
		/// </summary>
		public int PortID { get; set; }

		/// <summary>
		/// Gets/sets the ifIndex
		/// </summary>
		public int IfIndex { get; set; }

		/// <summary>
		/// Gets/sets the VlanId
		/// </summary>
		public int? VlanId { get; set; }

		/// <summary>
		/// Gets/sets the PortType
		/// </summary>
		public VlanPortType PortType { get; set; }
	}
}
