/*
 * VPN status of a device in a network: mode, uplinks, exported subnets, and Meraki and third-party
 * peers with their reachability. The Uplinks array uses the nested VpnStatus.Uplink (interface and
 * public IP), not the top-level Models.Uplink (IP and subnet).
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class VpnStatus
	{
		public string NetworkId { get; set; }
		public string NetworkName { get; set; }
		public string DeviceSerial { get; set; }
		public string DeviceStatus { get; set; }
		public Uplink[] Uplinks { get; set; }
		public string VpnMode { get; set; }
		public ExportedSubnet[] ExportedSubnets { get; set; }
		public MerakiVpnPeer[] MerakiVpnPeers { get; set; }
		public ThirdPartyVpnPeer[] ThirdPartyVpnPeers { get; set; }

		/// <summary>
		/// Inside VpnStatus this nested class hides Models.Uplink, so code in this class that names
		/// Uplink always gets this type.
		/// </summary>
		public class Uplink
		{
			public string Interface { get; set; }
			public string PublicIp { get; set; }
		}

		public class ExportedSubnet
		{
			public string Subnet { get; set; }
			public string Name { get; set; }
		}

		public class MerakiVpnPeer
		{
			public string NetworkId { get; set; }
			public string NetworkName { get; set; }
			public string Reachability { get; set; }
		}

		public class ThirdPartyVpnPeer
		{
			public string Name { get; set; }
			public string PublicIp { get; set; }
			public string Reachability { get; set; }
		}
	}
}
