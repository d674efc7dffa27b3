/*
 * Immutable description of one log-management notification kind. It pairs the notification type
 * Guid and the event type with the resource ids used for the event text and the notification
 * caption, plus an optional more-info link.
 */
namespace ValteMex.Orion.LogMgmt.Common.Notifications
{
    using System;

    internal class OrionLogNotification
    {
        private const string NotificationResourceIdPrefix = "Notification_DetailsCaption_";

        /// <summary>
        /// Initializes a new instance of the <see cref="OrionLogNotification"/> class.
        /// </summary>
        public OrionLogNotification(Guid orionLogNotificationType, int orionLogEventType, string notificationName, string eventResourceId, string eventMoreInfoUrl = null)
        {
            this.NotificationType = orionLogNotificationType;
            this.EventType = orionLogEventType;
            this.Name = notificationName ?? throw new ArgumentNullException("notificationName");
            this.EventResourceId = eventResourceId ?? throw new ArgumentNullException("eventResourceId");
            this.EventMoreInfoUrl = eventMoreInfoUrl ?? string.Empty;
            // The caption resource id is derived from the name; the name "X" gives
            // "Notification_DetailsCaption_X". A missing more-info URL becomes an empty string, so
            // format calls never receive null for it.
            this.NotificationResourceId = NotificationResourceIdPrefix + notificationName;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        internal string Name { get; }

        internal string NotificationResourceId { get; }

        internal string EventResourceId { get; }

        internal string EventMoreInfoUrl { get; }

        internal int EventType { get; }

        internal Guid NotificationType { get; }
    }
}
