/*
 * Abstract base giving Cdp and Lldp their shared SourcePort and PortId strings.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models.L2
{
	public abstract class LayerProtocol
	{
		public string SourcePort { get; set; }
		public string PortId { get; set; }
	}
}
