/*
 * Notification item for a canned alert import; the constructor passes all its arguments to the
 * base class along with the fixed type GUID below, which marks this kind of item.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	public class CannedAlertImportNotification : NotificationItem
	{
		public static readonly Guid CannedAlertImportNotificationItemTypeGuid = new Guid("AE80FD15-6ACA-4FDE-A0A5-DDB03B2A41EC");

		public CannedAlertImportNotification(Guid id, string title, string description, DateTime createdAt, bool ignored, string url, DateTime? acknowledgedAt, string acknowledgedBy)
			: base(id, title, description, createdAt, ignored, CannedAlertImportNotificationItemTypeGuid, url, acknowledgedAt, acknowledgedBy)
		{
		}
	}
}
