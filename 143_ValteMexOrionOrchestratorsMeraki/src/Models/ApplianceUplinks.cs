/*
 * Adds an uplink array to the serial, model and network ID inherited from DeviceBase.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class ApplianceUplinks : DeviceBase
	{
		public ApplianceUplink[] Uplinks { get; set; }
	}
}
