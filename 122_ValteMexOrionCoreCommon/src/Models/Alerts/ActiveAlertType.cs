/*
 * Alert kinds with explicit values; Advanced is zero and thus default.
 */
namespace ValteMex.Orion.Core.Common.Models.Alerts
{
	public enum ActiveAlertType
	{
		Advanced = 0,
		Basic = 1
	}
}
