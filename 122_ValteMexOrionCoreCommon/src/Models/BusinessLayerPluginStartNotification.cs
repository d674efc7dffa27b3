/*
 * Notification item for a business layer plugin start; the constructor forwards every argument to
 * the base class together with the fixed type GUID declared here, so callers cannot supply a
 * different item type.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	public class BusinessLayerPluginStartNotification : NotificationItem
	{
		public static readonly Guid BusinessLayerPluginStartNotificationItemTypeGuid = new Guid("734D27CD-B6BB-4199-92D5-C0ABA056C68D");

		public BusinessLayerPluginStartNotification(Guid id, string title, string description, DateTime createdAt, bool ignored, string url, DateTime? acknowledgedAt, string acknowledgedBy)
			: base(id, title, description, createdAt, ignored, BusinessLayerPluginStartNotificationItemTypeGuid, url, acknowledgedAt, acknowledgedBy)
		{
		}
	}
}
