/*
 * Notification item for a maintenance renewal. Its constructor takes no type id and always passes
 * the fixed renewal type GUID to the base, then stores the product tag, release date and new
 * version.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	[DataContract(Name = "MaintenanceRenewalItem", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class MaintenanceRenewalItem : NotificationItem
	{
		/// <summary>
		/// Static and read-only, so every renewal item shares this single type identifier.
		/// </summary>
		public static readonly Guid MaintenanceRenewalsTypeGuid = new Guid("60FB0695-15BC-4f16-9DCA-A844AE17E714");

		[DataMember]
		public string ProductTag { get; private set; }

		[DataMember]
		public DateTime DateReleased { get; set; }

		[DataMember]
		public string NewVersion { get; set; }

		public MaintenanceRenewalItem(Guid renewalId, string title, string description, DateTime createdAt, bool ignored, string url, DateTime? acknowledgedAt, string acknowledgedBy, string productTag, DateTime dateReleased, string newVersion)
			: base(renewalId, title, description, createdAt, ignored, MaintenanceRenewalsTypeGuid, url, acknowledgedAt, acknowledgedBy)
		{
			ProductTag = productTag;
			DateReleased = dateReleased;
			NewVersion = newVersion;
		}
	}
}
