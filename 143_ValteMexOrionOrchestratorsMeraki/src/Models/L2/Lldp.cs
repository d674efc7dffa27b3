/*
 * LLDP neighbour entry that adds a system name and management address to the inherited ports.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models.L2
{
	public class Lldp : LayerProtocol
	{
		public string SystemName { get; set; }
		public string ManagementAddress { get; set; }
	}
}
