using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
	/// <summary> How a discovered node answered: by SNMP, by WMI or only by ICMP. </summary>
	[DataContract(Name = "DiscoveredNodeSubType", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public enum DiscoveredNodeSubType
	{
		[EnumMember]
		ICMP,
		[EnumMember]
		SNMP,
		[EnumMember]
		WMI
	}
}
