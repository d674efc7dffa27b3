/*
 * Defines a serializable data contract for one forwarding entry: a port, a MAC address, a status
 * code and an optional VLAN id.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Pollers.Results
{
	[Serializable]
	[DataContract(Name = "Layer2TopologyItem", Namespace = "http://schemas.valtemex.com/2008/Topology")]

	public class Layer2TopologyItem
	{
		[DataMember]
		public int Port { get; set; }

		/// <summary>
		/// Serialized under the member name "MAC" rather than the property name.
		/// </summary>
		[DataMember(Name = "MAC")]
		public string MacAddress { get; set; }

		[DataMember]
		public int Status { get; set; }

		/// <summary>
		/// Null when no VLAN is known; string.Format then prints nothing after "VLAN: ".
		/// </summary>
		[DataMember]
		public int? VlanId { get; set; }

		public override string ToString()
		{
			return string.Format("MAC: {0}, Port: {1}, Status: {2}, VLAN: {3}", MacAddress, Port, Status, VlanId);
		}
	}
}
