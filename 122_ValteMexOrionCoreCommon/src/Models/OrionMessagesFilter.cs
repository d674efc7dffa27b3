/*
 * Holds query criteria with no logic of its own: a count, a date range, device details, flags for
 * events, alerts, audits and acknowledged items, type and user strings, and a search string.
 */
using System;

using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.Core.Common.Models
{
	public class OrionMessagesFilter
	{
		public Int32 Count { get; set; }
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		/// <summary>
		/// NodeId and SiteID are nullable, so "unset" differs from any number. Count defaults to 0
		/// and the dates to DateTime.MinValue.
		/// </summary>
		public Nullable<Int32> NodeId { get; set; }
		public String DeviceType { get; set; }
		public String Vendor { get; set; }
		public String IpAddress { get; set; }
		public String Hostname { get; set; }
		public bool ShowAcknowledged { get; set; }
		public bool IncludeEvents { get; set; }
		public bool IncludeAlerts { get; set; }
		public bool IncludeAudits { get; set; }
		public String AlertType { get; set; }
		public String AuditType { get; set; }
		public String EventType { get; set; }
		public String Audituser { get; set; }
		public String SearchString { get; set; }
		public Nullable<Int32> SiteID { get; set; }
		public String AlertCategoryLimitation { get; set; }
	}
}
