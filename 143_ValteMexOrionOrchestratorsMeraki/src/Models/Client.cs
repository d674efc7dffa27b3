/*
 * Describes a client seen on the network: identity, addresses, hostname, description, usage
 * counters, last device serial and SSID. SwitchPort is nullable, so a client with no switch port
 * stays null rather than reading as port 0.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class Client
	{
		public int? SwitchPort { get; set; }
		public string DhcpHostname { get; set; }
		public string Description { get; set; }
		public DataTransfer Usage { get; set; }
		public string Mac { get; set; }
		public string Ip { get; set; }
		public string Id { get; set; }
		public string RecentDeviceSerial { get; set; }
		/// <summary>
		/// WLAN name
		/// </summary>
		public string SSID { get; set; }
	}
}
