/*
 * A notification item with a fixed type: the constructor passes every argument on to
 * NotificationItem and puts AlertingSetupNotificationItemTypeGuid in the type position, so callers
 * cannot supply a different type.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    public class AlertingSetupNotificationItem : NotificationItem
    {
        public static readonly Guid AlertingSetupNotificationItemTypeGuid = new Guid("8E40DC7F-123A-40D3-82DC-BFE7D4ED5A02");
        public AlertingSetupNotificationItem(Guid id, string title, string description, DateTime createdAt, bool ignored, string url,
            DateTime? acknowledgedAt, string acknowledgedBy) : base(id, title, description, createdAt, ignored, AlertingSetupNotificationItemTypeGuid, url, acknowledgedAt, acknowledgedBy)
        {
        }
    }
}
