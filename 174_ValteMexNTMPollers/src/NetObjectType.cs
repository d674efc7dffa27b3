using System;
using System.Runtime.Serialization;


namespace ValteMex.NTM.Pollers
{
	///<summary>
	///Type of the Net Object connection to use for polling.
	///</summary>
	[DataContract]
	public enum NetObjectType
	{
		///<summary>
		/// This represents SNMP connection 
		///</summary>
		[EnumMember]SNMP,
		///<summary>
		/// This represents ICMP connection 
		///</summary>
		[EnumMember]ICMP,
		///<summary>
		/// This represents WMI connectin
		///</summary>
		[EnumMember]WMI,
		///<summary>
		/// This represents a node found through a VMware service, without a credential of its own
		///</summary>
		[EnumMember]VMWare
	}
}
