/*
 * Describes a VLAN by numeric Id, name, owning network ID, appliance IP and subnet.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class ApplianceVlan
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string NetworkId { get; set; }
		public string ApplianceIp { get; set; }
		public string Subnet { get; set; }
	}
}
