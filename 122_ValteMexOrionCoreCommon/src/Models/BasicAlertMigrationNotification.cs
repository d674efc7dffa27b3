/*
 * Notification item whose type GUID is always BasicAlertMigrationNotificationItemTypeGuid. The
 * constructor passes every other value unchanged to NotificationItem and puts that GUID in the
 * item-type position.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    public class BasicAlertMigrationNotification : NotificationItem
    {
        public new static readonly Guid BasicAlertMigrationNotificationItemTypeGuid = new Guid("CEBD24DA-A1C2-4C3E-A38B-3BCDC593AB3A");

        public BasicAlertMigrationNotification(
            Guid id,
            string title,
            string description,
            DateTime createdAt,
            bool ignored,
            string url,
            DateTime? acknowledgedAt,
            string acknowledgedBy)
            : base(id, title, description, createdAt, ignored, BasicAlertMigrationNotificationItemTypeGuid, url, acknowledgedAt, acknowledgedBy)
        {
        }
    }
}
