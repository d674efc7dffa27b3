namespace ValteMex.Netflow.Common
{
	public  interface IGlobalStates
	{
		string LastResetUnknownTrafficNotificationsId { get; set; }
		string LastResetIPGroupSegmentMappingId { get; set; }

		/// <summary>
		/// Indicates, when IP groups, subnets, segments or mappings was modified by user.
		/// </summary>
		bool IPGroupsModified { get; set; }

		/// <summary>
		/// Persisted through GlobalStatesDAL, so it is shared across processes using the same
		/// database, not held per process.
		/// </summary>
		bool IPGroupsRecalculating { get; set; }

		bool IPGroupsPivotNeedsRecalculation { get; set; }

		bool NetFlowAppsChanged { get; set; }
	}
}
