/*
 * Adds WAN and LAN IPs, MAC and name to the serial, model and network ID inherited from
 * DeviceBase.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class Device : DeviceBase
	{
		public string Wan1Ip { get; set; }
		public string Wan2Ip { get; set; }
		public string LanIp { get; set; }
		public string Mac { get; set; }
		public string Name { get; set; }
	}
}
