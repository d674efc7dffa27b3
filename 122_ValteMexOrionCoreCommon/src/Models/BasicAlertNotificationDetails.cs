/*
 * Settable property bag describing one triggered alert: its identifiers, object type, name,
 * trigger time and notification settings.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    public class BasicAlertNotificationDetails
    {
        public int AlertId { get; set; }
        public int ActiveObject { get; set; }
        public string ObjectType { get; set; }
        public string AlertName { get; set; }
        public DateTime TriggerTimeStamp { get; set; }
        public AlertNotificationSettings NotificationSettings { get; set; }
    }
}
