/*
 * Kinds of alert history event, from Triggered at zero to Cleared.
 */
namespace ValteMex.Orion.Core.Common.Models.Alerts
{
	public enum EventType
	{
		Triggered,
		Reset,
		Acknowledged,
		Note,
		AddedToIncident,
		ActionFailed,
		ActionSucceeded,
		Unacknowledge,
		Cleared
	}
}
