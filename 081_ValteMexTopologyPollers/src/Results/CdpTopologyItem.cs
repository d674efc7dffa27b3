/*
 * Defines a serializable data contract for one neighbor record: an interface index, an address
 * type code, an IP address, a device identifier and a device port. ToString writes all five as
 * labeled pairs, printing CacheAddressType under the label AddressType.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Topology.Pollers.Results
{
	[Serializable]
	[DataContract(Name = "CdpTopologyItem", Namespace = "http://schemas.valtemex.com/2008/Topology")]

	public class CdpTopologyItem
	{
		[DataMember]
		public int IfIndex { get; set; }

		[DataMember]
		public int CacheAddressType { get; set; }

		[DataMember]
		public string IpAddress { get; set; }

		[DataMember]
		public string DeviceId { get; set; }

		[DataMember]
		public string DevicePort { get; set; }

		public override string ToString()
		{
			return string.Format("IfIndex: {0}, AddressType: {1}, IPAddress: {2}, DeviceID: {3}, DevicePort: {4}", IfIndex, CacheAddressType, IpAddress, DeviceId, DevicePort);
		}
	}
}
