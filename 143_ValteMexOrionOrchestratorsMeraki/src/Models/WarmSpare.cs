/*
 * Warm-spare state: enabled flag, primary and spare serials, uplink mode, and WAN1/WAN2 as
 * top-level Uplink IP/subnet pairs.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class WarmSpare
	{
		public bool Enabled { get; set; }
		public string PrimarySerial { get; set; }
		public string SpareSerial { get; set; }
		public string UplinkMode { get; set; }
		public Uplink Wan1 { get; set; }
		public Uplink Wan2 { get; set; }
	}
}
