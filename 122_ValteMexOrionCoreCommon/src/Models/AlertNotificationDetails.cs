/*
 * Plain data holder for one alert occurrence: the object that raised it, trigger and reset times,
 * acknowledgement state, notes and message text, the trigger count, and the notification settings
 * attached to it. It has no logic, and no property validates its value.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
	public class AlertNotificationDetails
	{
		public string AlertDefinitionId { get; set; }

		public string ActiveObject { get; set; }

		public string ObjectType { get; set; }

		public string ObjectName { get; set; }

		public string AlertName { get; set; }

		public DateTime TriggerTimeStamp { get; set; }

		public DateTime ResetTimeStamp { get; set; }

		public bool Acknowledged { get; set; }

		public string AcknowledgedBy { get; set; }

		public string AcknowledgedMethod { get; set; }

		public DateTime AcknowledgedTime { get; set; }

		public string AlertNotes { get; set; }

		public string Notes { get; set; }

		public string AlertMessage { get; set; }

		public int TriggerCount { get; set; }

		public AlertNotificationSettings NotificationSettings { get; set; }
	}
}
