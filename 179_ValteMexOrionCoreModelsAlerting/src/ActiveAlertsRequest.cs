using System.Collections.Generic;

namespace ValteMex.Orion.Core.Models.Alerting
{
	/// <summary>
	/// Filter and paging settings for one query of active alerts.
	/// </summary>
	public class ActiveAlertsRequest
	{
		public int RelatedNodeId { get; set; }

		public string RelatedNodeEntityUri { get; set; } // optional - only used for Node Details

		public string Search { get; set; }

		/// <summary>
		/// Pairs item by item with TriggeringObjectEntityNames when SQL criteria are used, so both
		/// arrays must keep the same order and length.
		/// </summary>
		public string[] TriggeringObjectEntityUris { get; set; }

		// needed only when sql query criteria is used for filtering
		// generally, it is a substitution of NetObject ids for NetObject entity uris
		// both collections need to have the same count of related items
		public string[] TriggeringObjectEntityNames { get; set; }

		public IEnumerable<int> LimitationIds { get; set; }

		public IEnumerable<int> AlertActiveIdsGlobal { get; set; }

		/// <summary>
		/// Combined with PageSize to pick which page of results is returned.
		/// </summary>
		public int CurrentPageIndex { get; set; }

		public int PageSize { get; set; }

		public string OrderByClause { get; set; }

		public bool ShowAcknowledgedAlerts { get; set; }

		/// <summary>
		/// Narrows ShowAcknowledgedAlerts down to acknowledged alerts alone.
		/// </summary>
		public bool ShowOnlyAcknowledgedAlerts { get; set; }

		public bool FederationEnabled { get; set; }

		public IEnumerable<int> InstanceSiteIds { get; set; }

		public string[] Severity { get; set; }
	}
}
