using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> A subnet to discover: its address and mask, both in dotted form. </summary>
	[DataContract(Name = "Subnet", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class Subnet
	{
		public Subnet()
		{
		}

		public Subnet(string subnetIP, string subnetMask)
		{
			SubnetIP = subnetIP;
			SubnetMask = subnetMask;
		}

		[DataMember]
		public string SubnetIP { get; set; }

		[DataMember]
		public string SubnetMask { get; set; }

		/// <summary> Whether the subnet is to be scanned. </summary>
		[DataMember]
		public bool Selected { get; set; }

		/// <summary>
		/// The address class ("A", "B" or "C") of an IPv4 unicast address, with its classful mask
		/// (255.0.0.0 is 0xFF000000); null, with mask 0, for anything else (loopback, 0.x, class D
		/// and E, not an IPv4 address).
		/// </summary>
		public static string GetSubnetClass(string ipAddress, out uint classMask)
		{
			classMask = 0;
			IPAddress address;
			if (!IPAddress.TryParse(ipAddress, out address) || address.AddressFamily != AddressFamily.InterNetwork)
			{
				return null;
			}

			int firstOctet = address.GetAddressBytes()[0];
			if (firstOctet >= 1 && firstOctet <= 126)
			{
				classMask = 0xFF000000;
				return "A";
			}

			if (firstOctet >= 128 && firstOctet <= 191)
			{
				classMask = 0xFFFF0000;
				return "B";
			}

			if (firstOctet >= 192 && firstOctet <= 223)
			{
				classMask = 0xFFFFFF00;
				return "C";
			}

			return null;
		}
	}
}
