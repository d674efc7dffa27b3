/*
 * Shared base of Device, DeviceStatus and ApplianceUplinks; its Model is the key the settings'
 * per-model mappings look up.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class DeviceBase
	{
		public string Serial { get; set; }
		public string Model { get; set; }
		public string NetworkId { get; set; }
	}
}
