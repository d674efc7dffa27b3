/*
 * Pairs an appliance IP with a subnet; a plain data holder with no logic.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class ApplianceLan
	{
		public string ApplianceIp { get; set; }
		public string Subnet { get; set; }
	}
}
