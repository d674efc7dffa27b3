/*
 * Holds SQL text for the VIM module: two license sums and, for virtual machines, hosts, datastores
 * and clusters, a pair of alert queries. Each TriggeredAlerts query lists active alerts of one
 * ObjectType whose ActiveObject matches an ID in the related view, with a fixed prefix and NodeID
 * 0. The matching ActiveObjectInfo template takes one such ID in a quoted {0} and returns its
 * display name.
 */
namespace ValteMex.Orion.Core.Common.ModuleQueries.Queries
{
	public static class VIM
	{
		/// <summary>
		/// ISNULL turns the SUM of an empty set into 0, so the result is a number even when there
		/// are no 'HostSockets' license rows.
		/// </summary>
		public const string HostSockets = @"SELECT ISNULL(SUM(LicensedElements), 0) AS HostSockets FROM Orion.VIM.LicenseInfo WHERE LicenseType = 'HostSockets'";

		/// <summary>
		/// Same sum for LicenseType 'PoweredOnVM'.
		/// </summary>
		public const string PoweredOnVM = @"SELECT ISNULL(SUM(LicensedElements), 0) AS PoweredOnVM FROM Orion.VIM.LicenseInfo WHERE LicenseType = 'PoweredOnVM'";

		/// <summary>
		/// NodeID is the literal 0, so the LEFT JOIN to Nodes adds no column and drops no row. Only
		/// the INNER JOIN filters, keeping alerts whose VM still appears in VirtualMachinesView.
		/// </summary>
		public const string VirtualMachineTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VVM' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
        INNER JOIN VirtualMachinesView WITH(NOLOCK) ON AlertStatus.ActiveObject = VirtualMachinesView.VirtualMachineID AND AlertStatus.ObjectType = 'Virtual Machine'
        LEFT JOIN Nodes WITH(NOLOCK) ON VirtualMachinesView.VirtualMachineID = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// {0} is quoted, so the VM ID is passed as text; for example, 7 gives WHERE
		/// o.VirtualMachineID = '7'.
		/// </summary>
		public const string VirtualMachineActiveObjectInfo =
			@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.VirtualMachineID AS NetObjectID, o.DisplayName AS NetObjectName
        FROM VirtualMachinesView AS o WITH(NOLOCK)
        WHERE o.VirtualMachineID = '{0}'";

		/// <summary>
		/// Host alerts are matched against VIM_HostsAlertsView and tagged 'VH'.
		/// </summary>
		public const string VirtualHostTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VH' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
        INNER JOIN VIM_HostsAlertsView WITH(NOLOCK) ON AlertStatus.ActiveObject = VIM_HostsAlertsView.HostID AND AlertStatus.ObjectType = 'Virtual Host'
        LEFT JOIN Nodes WITH(NOLOCK) ON VIM_HostsAlertsView.HostID = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Reads the host display name by a quoted HostID.
		/// </summary>
		public const string VirtualHostActiveObjectInfo =
			@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.HostID AS NetObjectID, o.DisplayName AS NetObjectName
        FROM VIM_HostsAlertsView AS o WITH(NOLOCK)
        WHERE o.HostID = '{0}'";

		/// <summary>
		/// Datastore alerts use the 'VMS' prefix and VIM_DatastoresAlertsView IDs.
		/// </summary>
		public const string VirtualDatastoreTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VMS' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
        INNER JOIN VIM_DatastoresAlertsView WITH(NOLOCK) ON AlertStatus.ActiveObject = VIM_DatastoresAlertsView.DatastoreID AND AlertStatus.ObjectType = 'Virtual Datastore'
        LEFT JOIN Nodes WITH(NOLOCK) ON VIM_DatastoresAlertsView.DatastoreID = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Returns the display name for one quoted DatastoreID.
		/// </summary>
		public const string VirtualDatastoreActiveObjectInfo =
			@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.DatastoreID AS NetObjectID, o.DisplayName AS NetObjectName
        FROM VIM_DatastoresAlertsView AS o WITH(NOLOCK)
        WHERE o.DatastoreID = '{0}'";

		/// <summary>
		/// Cluster alerts use the 'VMC' prefix and VIM_ClustersAlertsView IDs.
		/// </summary>
		public const string VirtualClusterTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VMC' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
        INNER JOIN VIM_ClustersAlertsView WITH(NOLOCK) ON AlertStatus.ActiveObject = VIM_ClustersAlertsView.ClusterID AND AlertStatus.ObjectType = 'Virtual Cluster'
        LEFT JOIN Nodes WITH(NOLOCK) ON VIM_ClustersAlertsView.ClusterID = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Returns the display name for one quoted ClusterID.
		/// </summary>
		public const string VirtualClusterActiveObjectInfo =
			@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.ClusterID AS NetObjectID, o.DisplayName AS NetObjectName
        FROM VIM_ClustersAlertsView AS o WITH(NOLOCK)
        WHERE o.ClusterID = '{0}'";
	}
}
