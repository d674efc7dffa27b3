using System;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// A blog post shown as a notification (ICoreBusinessLayerBlog); every argument goes to
	/// NotificationItem unchanged.
	/// </summary>
	[Serializable]
	public class BlogItem : NotificationItem
	{
		public BlogItem(Guid id, string title, string description, DateTime createdAt, bool ignored, Guid typeId, string url, DateTime? acknowledgedAt, string acknowledgedBy)
			: base(id, title, description, createdAt, ignored, typeId, url, acknowledgedAt, acknowledgedBy)
		{
		}
	}
}
