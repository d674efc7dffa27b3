/*
 * Notification item extended with a count. Every other value passes straight to the base
 * constructor, and Count is added as one more data member.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	public class HeaderNotificationItem : NotificationItem
	{
		[DataMember]
		public int Count { get; set; }

		public HeaderNotificationItem(Guid id, string title, string description, DateTime createdAt, bool ignored, Guid typeId, string url, DateTime? acknowledgedAt, string acknowledgedBy, int count)
			: base(id, title, description, createdAt, ignored, typeId, url, acknowledgedAt, acknowledgedBy)
		{
			Count = count;
		}
	}
}
