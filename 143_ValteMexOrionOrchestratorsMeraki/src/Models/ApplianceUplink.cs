/*
 * Holds one uplink's interface, status, addresses, provider, connection type and IccId, all kept
 * as strings.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class ApplianceUplink
	{
		public string Interface { get; set; }
		public string Status { get; set; }
		public string Ip { get; set; }
		public string PublicIp { get; set; }
		public string Provider { get; set; }
		public string ConnectionType { get; set; }
		public string IccId { get; set; }
	}
}
