/*
 * Whether an alert is triggered; NotTriggered is zero, the default.
 */
namespace ValteMex.Orion.Core.Common.Models.Alerts
{
	public enum ActiveAlertStatus
	{
		NotTriggered,
		Triggered
	}
}
