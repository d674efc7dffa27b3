/*
 * Kinds of network address a value can hold, serialized under an explicit namespace URI with
 * lowercase wire names such as ipv4 that differ from the member names.
 */
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name = "addressType", Namespace = "http://schemas.valtemex.com/2008/03/jobengine")]
	public enum AddressType
	{
		[EnumMember(Value = "none")]
		None = 0,
		[EnumMember(Value = "dnsHostName")]
		DnsHostName = 1,
		[EnumMember(Value = "dnsFullyQualified")]
		DnsFullyQualified = 2,
		[EnumMember(Value = "netbiosComputerName")]
		NetBiosComputerName = 3,
		[EnumMember(Value = "ipv4")]
		IPV4 = 4,
		[EnumMember(Value = "ipv6")]
		IPV6 = 5
	}
}
