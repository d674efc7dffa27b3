/*
 * Groups the CDP and LLDP neighbour data seen on one port.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models.L2
{
	public class Endpoint
	{
		public Cdp Cdp { get; set; }
		public Lldp Lldp { get; set; }
	}
}
