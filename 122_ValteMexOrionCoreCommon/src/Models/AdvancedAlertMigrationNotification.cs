/*
 * Notification item whose type GUID is always AlertMigrationNotificationItemTypeGuid. The
 * constructor passes every other value unchanged to NotificationItem and puts that GUID in the
 * item-type position.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    public class AdvancedAlertMigrationNotification : NotificationItem
    {
        public new static readonly Guid AlertMigrationNotificationItemTypeGuid = new Guid("74E5FBE6-D058-11E3-965D-67C01D5D46B0");

        public AdvancedAlertMigrationNotification(
            Guid id,
            string title,
            string description,
            DateTime createdAt,
            bool ignored,
            string url,
            DateTime? acknowledgedAt,
            string acknowledgedBy)
            : base(id, title, description, createdAt, ignored, AlertMigrationNotificationItemTypeGuid, url, acknowledgedAt, acknowledgedBy)
        {
        }
    }
}
