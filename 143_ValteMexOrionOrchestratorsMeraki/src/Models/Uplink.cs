/*
 * IP and subnet pair, used by WarmSpare for its WAN1 and WAN2 entries.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class Uplink
	{
		public string Ip { get; set; }
		public string Subnet { get; set; }
	}
}
