/*
 * Holds a single flag saying whether VLANs are enabled.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class ApplianceVlansSettings
	{
		public bool VlansEnabled { get; set; }
	}
}
