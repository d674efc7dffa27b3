/*
 * Holds shared query texts for core object types: SWQL and T-SQL count statements, pairs of
 * triggered-alert and object-info statements whose second member takes an object ID at {0}, and a
 * group parent condition. It also builds the licensed node count query, which counts nodes while
 * leaving out the object subtypes the feature manager reports as free. The SWQL and T-SQL variants
 * are cached in separate static fields. They are rebuilt on first use, when empty, or on request,
 * and the feature manager is created lazily unless one was assigned beforehand.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Queries
{
	public static class Orion
	{
		/// <summary>
		/// SWQL base to which GetLicensedNodesCountQuery appends the free-subtype filter.
		/// </summary>
		public const string Nodes = "SELECT COUNT(NodeID) AS Nodes FROM Orion.Nodes";
        public const string Volumes = "SELECT COUNT(VolumeID) AS Volumes FROM Orion.Volumes";
		public const string HAPools = "SELECT COUNT(PoolId) AS HAPools FROM Orion.HA.Pools";

        /// <summary>
        /// T-SQL base used when useSql is true; the appended WHERE clause follows the NOLOCK table
        /// hint.
        /// </summary>
        public const string NodesSql = "SELECT COUNT(*) FROM Nodes WITH (NOLOCK)";

		/// <summary>
		/// Every triggered-alert statement here returns ActiveNetObject, NetObjectPrefix and
		/// NodeID; for nodes the alert object and the node are the same ID.
		/// </summary>
		public const string NodeTriggeredAlerts = "SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\n" +
			"          FROM AlertStatus WITH(NOLOCK)\r\n" +
			"          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Node'\r\n" +
			"          INNER JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject=Nodes.NodeID";

		public const string NodeActiveObjectInfo = "SELECT n.NodeID AS NodeID, n.Caption AS NodeName, n.NodeID AS NetObjectID, n.Caption AS NetObjectName\r\n" +
			"          FROM Nodes AS n WITH(NOLOCK)\r\n" +
			"          WHERE n.NodeID = {0}";

		public const string VolumeTriggeredAlerts = "SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'V' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\n" +
			"          FROM AlertStatus WITH(NOLOCK)\r\n" +
			"          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Volume'\r\n" +
			"          INNER JOIN Volumes WITH(NOLOCK) ON Volumes.VolumeID=AlertStatus.ActiveObject\r\n" +
			"          INNER JOIN Nodes WITH(NOLOCK) ON Volumes.NodeID = Nodes.NodeID";

		/// <summary>
		/// The LEFT JOIN with Nodes.NodeID = 0 keeps every group alert row while leaving NodeID
		/// null unless a node with ID 0 exists, since a group has no single node.
		/// </summary>
		public const string GroupTriggeredAlerts = "SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'C' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\n" +
			"          FROM AlertStatus WITH(NOLOCK)\r\n" +
			"          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Group'\r\n" +
			"          INNER JOIN Containers WITH(NOLOCK) ON AlertStatus.ActiveObject = Containers.ContainerID\r\n" +
            "          LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Returns constant NodeID 0 and an empty node name, DISTINCT collapses duplicate rows for
		/// the group, and '{0}' compares the ID as text.
		/// </summary>
		public const string GroupActiveObjectInfo = "SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.GroupID AS NetObjectID, o.GroupName AS NetObjectName\r\n" +
			"          FROM Containers_AlertsAndReportsData AS o WITH(NOLOCK)\r\n" +
			"          WHERE o.GroupID = '{0}'";

		/// <summary>
		/// Member alerts point at a member snapshot, and joining Containers drops snapshots whose
		/// container row is missing; node columns follow the same ID 0 pattern.
		/// </summary>
		public const string GroupMemberTriggeredAlerts = "SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'GM' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\n" +
			"          FROM AlertStatus WITH(NOLOCK)\r\n" +
			"          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Group Member'\r\n" +
			"          INNER JOIN ContainerMemberSnapshots WITH(NOLOCK) ON AlertStatus.ActiveObject = ContainerMemberSnapshots.ContainerMemberSnapshotID\r\n" +
			"          INNER JOIN Containers WITH(NOLOCK) ON ContainerMemberSnapshots.ContainerID = Containers.ContainerID\r\n" +
            "          LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		public const string GroupMemberActiveObjectInfo = "SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.GroupMemberSnapshotID AS NetObjectID, o.GroupMemberName AS NetObjectName\r\n" +
			"          FROM Containers_AlertsAndReportsData AS o WITH(NOLOCK)\r\n" +
			"          WHERE o.GroupMemberSnapshotID = '{0}'";

		/// <summary>
		/// The engine-to-node join exists only to supply a NodeID column, which the NodeID = 0
		/// condition leaves null unless a node has ID 0.
		/// </summary>
		public const string PollingEnginesTriggeredAlerts = "SELECT AlertStatus.ActiveObject AS ActiveNetObject, '' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\n" +
			"          FROM AlertStatus WITH(NOLOCK)\r\n" +
			"          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Polling Engines'\r\n" +
			"          INNER JOIN Engines WITH(NOLOCK) ON Engines.EngineID = AlertStatus.ActiveObject\r\n" +
            "          LEFT JOIN Nodes WITH(NOLOCK) ON Engines.EngineID = Nodes.EngineID AND Nodes.NodeID = 0";

		public const string PollingEnginesActiveObjectInfo = "SELECT n.NodeID AS NodeID, n.Caption AS NodeName, e.EngineID AS NetObjectID, e.ServerName AS NetObjectName\r\n" +
			"          FROM Engines AS e WITH(NOLOCK)\r\n" +
			"          LEFT JOIN Nodes AS n WITH(NOLOCK) ON e.EngineID = n.EngineID AND n.NodeID = 0\r\n" +
			"          WHERE e.EngineID = {0}";

		/// <summary>
		/// The node join compares an audit event ID with node IDs and only for ID 0, so it serves
		/// just to supply the NodeID column.
		/// </summary>
		public const string AuditingEventsTriggeredAlerts = "SELECT AlertStatus.ActiveObject AS ActiveNetObject, '' as NetObjectPrefix, Nodes.NodeID AS NodeID\r\n" +
			"          FROM AlertStatus WITH(NOLOCK)\r\n" +
			"          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Auditing Events'\r\n" +
			"          INNER JOIN AuditingEvents WITH(NOLOCK) ON AuditingEvents.AuditEventID = AlertStatus.ActiveObject\r\n" +
            "          LEFT JOIN Nodes WITH(NOLOCK) ON AuditingEvents.AuditEventID = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Returns a fifth column, NetObjectType, beyond the four the other info statements return.
		/// </summary>
		public const string AuditingEventsActiveObjectInfo = "SELECT n.NodeID AS NodeID, n.Caption AS NodeName, a.NetObjectID AS NetObjectID, a.AuditEventMessage AS NetObjectName, a.NetObjectType as NetObjectType\r\n" +
			"          FROM AuditingEvents AS a WITH(NOLOCK)\r\n" +
			"          LEFT JOIN Nodes AS n WITH(NOLOCK) ON a.AuditEventID = n.NodeID AND n.NodeID = 0\r\n" +
			"          WHERE a.AuditEventID = {0}";

		/// <summary>
		/// Condition for limiting group member rows to one parent group; {0} takes the container
		/// ID, matching the ContainerMemberSnapshots join in the member alert statement.
		/// </summary>
		public static class UniteWithParrentObjectConditions
		{
			public const string GroupParentObjectName = "Group";

			public const string GroupParentObjectCondition = "ContainerMemberSnapshots.ContainerID={0}";
		}

	    /// <summary>
	    /// Cached T-SQL and SWQL forms of the licensed node count query; null until the first call
	    /// builds them.
	    /// </summary>
	    private static string _licensedNodesCountSqlQuery;
	    private static string _licensedNodesCountQuery;

	    /// <summary>
	    /// Returns version of NodesCount query in T-SQL-compatible format
	    /// </summary>
	    /// <param name="forceUpdate">Recreate query string to recognize any new product changes</param>
	    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Long execution time")]
	    public static string GetLicensedNodesCountQuerySQL(bool forceUpdate = false)
	    {
	        // Rebuilds when asked or when nothing is cached. Assigning FeatureManager does not
	        // clear this cache, so a replacement takes effect only with forceUpdate or before the
	        // first call.
	        if (forceUpdate || string.IsNullOrEmpty(_licensedNodesCountSqlQuery))
	        {
                _licensedNodesCountSqlQuery = GetLicensedNodesCountQueryInternal(true);
	        }

	        return _licensedNodesCountSqlQuery;
	    }

	    /// <summary>
	    /// Returns version of NodesCount query in SWQL-compatible format
	    /// </summary>
	    /// <param name="forceUpdate">Recreate query string to recognize any new product changes</param>
	    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Long execution time")]
	    public static string GetLicensedNodesCountQuery(bool forceUpdate = false)
	    {
	        // Same rule as the T-SQL variant, but kept in its own field so each format is built
	        // and refreshed independently.
	        if (forceUpdate || string.IsNullOrEmpty(_licensedNodesCountQuery))
	        {
                _licensedNodesCountQuery = GetLicensedNodesCountQueryInternal(false);
	        }

	        return _licensedNodesCountQuery;
	    }

        internal static IFeatureManager FeatureManager
        {
            get
            {
                // Creates the default FeatureManager on first read; an assigned value is used
                // instead, and assigning null makes the next read create a new default.
                if (_featureManagerInternal == null)
                {
                    _featureManagerInternal = new FeatureManager();
                }

                return _featureManagerInternal;
            }
            set
            {
                _featureManagerInternal = value;
            }
        }

	    private static IFeatureManager _featureManagerInternal;

        /// <summary>
        /// Example: with free subtypes X and Y and useSql false, the result is the Nodes text
        /// followed by WHERE [ObjectSubType] NOT IN ('X','Y'); with no free subtypes the plain
        /// count text is returned.
        /// </summary>
        private static string GetLicensedNodesCountQueryInternal(bool useSql)
	    {
	        var freeNodeSubtypes = FeatureManager.GetFreeNodesObjectSubTypes();

	        StringBuilder builder = new StringBuilder();

	        builder.Append(useSql ? NodesSql : Nodes);

            if (freeNodeSubtypes.Any())
            {
                builder.Append(" WHERE [ObjectSubType] NOT IN (");
                // Each subtype is wrapped in single quotes as written and joined with commas.
                string nodeQuery = string.Join(",", freeNodeSubtypes.Select((subtype => string.Format("'{0}'", subtype))));
                builder.Append(nodeQuery);
                builder.Append(")");
            }

	        return builder.ToString();
	    }
	}
}
