/*
 * CDP neighbour entry that adds an address and device ID to the ports inherited from
 * LayerProtocol.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models.L2
{
	public class Cdp : LayerProtocol
	{
		public string Address { get; set; }
		public string DeviceId { get; set; }
	}
}
