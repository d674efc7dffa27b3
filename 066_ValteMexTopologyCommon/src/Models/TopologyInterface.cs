/*
 * Carries one interface row per node for the topology service, serialized as a data contract named
 * TopologyInterfaces. Most properties cross the wire, and ToString joins the identifying fields
 * into one line.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Common.Models
{
	/// <summary>
	/// INTERNAL CLASS - NOT FOR GENERAL USE
	/// </summary>
	[Serializable]
	[DataContract(Name = "TopologyInterfaces", Namespace = "http://schemas.valtemex.com/2008/Topology")]
	public class TopologyInterface
	{
		[DataMember]
		public int NodeID { get; set; }

		[DataMember]
		public int InterfaceID { get; set; }

		[DataMember]
		public int InterfaceIndex { get; set; }

		[DataMember]
		public string InterfaceName { get; set; }

		[DataMember]
		public string IfName { get; set; }

		/// <summary>
		/// InterfaceAlias has no DataMember attribute, so data contract serialization drops it and
		/// a receiver gets null. ToString still prints it, and Serializable binary serialization
		/// still keeps it.
		/// </summary>
		public string InterfaceAlias { get; set; }

		[DataMember]
		public int InterfaceType { get; set; }

		[DataMember]
		public string PhysicalAddress { get; set; }

		[DataMember]
		public int ConnectionCount { get; set; }

		public override string ToString()
		{
		  return
		    $"I:{InterfaceID} {IfName} {InterfaceName} {InterfaceAlias} {InterfaceIndex} {PhysicalAddress}";
		}
	}
}
