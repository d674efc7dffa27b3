using System;
using System.Net;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
	/// <summary> A node found by discovery: the root of the discovery result tree. </summary>
	[DataContract(Name = "DiscoveredNode", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveredNode : DiscoveredObjectBase
	{
		[DataMember]
		public int NodeID { get; set; }

		[DataMember]
		public int ProfileID { get; set; }

		[DataMember]
		public IPAddress IP { get; set; }

		[DataMember]
		public string HostName { get; set; }

		[DataMember]
		public string DNS { get; set; }

		[DataMember]
		public string SysName { get; set; }

		[DataMember]
		public string SysObjectId { get; set; }

		[DataMember]
		public string SysDescription { get; set; }

		[DataMember]
		public int SysServices { get; set; }

		[DataMember]
		public string Vendor { get; set; }

		[DataMember]
		public string VendorIcon { get; set; }

		[DataMember]
		public string MachineType { get; set; }

		[DataMember]
		public string Location { get; set; }

		[DataMember]
		public string Contact { get; set; }

		[DataMember]
		public int? CredentialId { get; set; }

		[DataMember]
		public SNMPVersion SnmpVersion { get; set; }

		[DataMember]
		public DiscoveredNodeSubType SubType { get; set; }

		/// <summary> The name, else the host name, else the address. </summary>
		public override string DisplayName
		{
			get
			{
				if (!string.IsNullOrEmpty(SysName)) return SysName;
				if (!string.IsNullOrEmpty(HostName)) return HostName;
				return IP != null ? IP.ToString() : string.Empty;
			}
		}

		public override bool IsChildOf(IDiscoveredObject parent)
		{
			return false;
		}

		public override bool IsListedAsResource
		{
			get { return false; }
		}

		public override bool IsRootObject
		{
			get { return true; }
		}
	}
}
