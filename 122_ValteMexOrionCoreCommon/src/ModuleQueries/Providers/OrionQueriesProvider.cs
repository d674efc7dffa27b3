/*
 * Builds the core element-count queries for nodes, volumes and HA pools and six alert query
 * definitions, all once in the constructor, and exposes them as read-only lists. Each alert
 * definition pairs an object type name and a net-object prefix with a query joining AlertStatus to
 * AlertDefinitions on that ObjectType. In most cases it adds a second query that selects node and
 * object names for one object through a {0} placeholder. Display texts for the counts are resolved
 * through the token substitution wrapper during construction.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.i18n;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class OrionQueriesProvider : ModuleQueriesProviderBase
    {
        /// <summary>
        /// Both lists are filled in one pass with no conditions, so every instance holds the same
        /// three counts and six definitions; the wrapper is used only for the count queries' third
        /// argument.
        /// </summary>
        public OrionQueriesProvider(IQueryFactory queryFactory, ITokenSubstitutionWrapper tokenSubstitutionWrapper)
        {
            // Nodes and Volumes are keyed by WellKnownElementTypes and pass resource tokens to
            // Parse, while the HA pool entry uses a plain "HAPool" key and passes plain text to
            // Parse.
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery(WellKnownElementTypes.Nodes,
                    @"SELECT COUNT(NodeID) AS Nodes FROM Orion.Nodes", tokenSubstitutionWrapper.Parse("@{R=Core.Strings;K=LicenseElementDisplayName_Nodes;E=xml}")),
                queryFactory.CreateElementCountQuery(WellKnownElementTypes.Volumes,
                    @"SELECT COUNT(VolumeID) AS Volumes FROM Orion.Volumes", tokenSubstitutionWrapper.Parse("@{R=Core.Strings;K=LicenseElementDisplayName_Volumes;E=xml}")),
                queryFactory.CreateElementCountQuery("HAPool",
                    @"SELECT COUNT(PoolId) AS HAPools FROM Orion.HA.Pools", tokenSubstitutionWrapper.Parse("HA Pools"))
            }.AsReadOnly();

            // Node inner-joins Nodes, dropping alerts whose object is not an existing node. Its
            // detail query, like those of Polling Engines and Auditing Events, uses an unquoted
            // {0} compared as a bare value such as 5, while Group and Group Member compare '{0}'
            // as a string literal. Volume has no detail query and takes NodeID from the volume's
            // node. Group Member adds a parent condition linking it to Group through
            // ContainerMemberSnapshots.ContainerID={0}, a column only its own query joins.
            // Auditing Events returns an extra NetObjectType column.
            AlertQueryDefinitions = new List<AlertQueryDefinition>
            {
                queryFactory.CreateAlertQueryDefinition("Node", "N",
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID
          FROM AlertStatus WITH(NOLOCK)
          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Node'
          INNER JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject=Nodes.NodeID",
                    @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, n.NodeID AS NetObjectID, n.Caption AS NetObjectName
          FROM Nodes AS n WITH(NOLOCK)
          WHERE n.NodeID = {0}"),
                queryFactory.CreateAlertQueryDefinition("Volume", "V",
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'V' as NetObjectPrefix, Nodes.NodeID AS NodeID
          FROM AlertStatus WITH(NOLOCK)
          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Volume'
          INNER JOIN Volumes WITH(NOLOCK) ON Volumes.VolumeID=AlertStatus.ActiveObject
          INNER JOIN Nodes WITH(NOLOCK) ON Volumes.NodeID = Nodes.NodeID"),
                queryFactory.CreateAlertQueryDefinition("Group", "C",
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'C' as NetObjectPrefix, Nodes.NodeID AS NodeID
          FROM AlertStatus WITH(NOLOCK)
          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Group'
          INNER JOIN Containers WITH(NOLOCK) ON AlertStatus.ActiveObject = Containers.ContainerID
          LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0",
                    @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.GroupID AS NetObjectID, o.GroupName AS NetObjectName
          FROM Containers_AlertsAndReportsData AS o WITH(NOLOCK)
          WHERE o.GroupID = '{0}'"),
                queryFactory.CreateAlertQueryDefinition("Group Member", "GM",
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'GM' as NetObjectPrefix, Nodes.NodeID AS NodeID
          FROM AlertStatus WITH(NOLOCK)
          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Group Member'
          INNER JOIN ContainerMemberSnapshots WITH(NOLOCK) ON AlertStatus.ActiveObject = ContainerMemberSnapshots.ContainerMemberSnapshotID
          INNER JOIN Containers WITH(NOLOCK) ON ContainerMemberSnapshots.ContainerID = Containers.ContainerID
          LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0",
                    @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.GroupMemberSnapshotID AS NetObjectID, o.GroupMemberName AS NetObjectName
          FROM Containers_AlertsAndReportsData AS o WITH(NOLOCK)
          WHERE o.GroupMemberSnapshotID = '{0}'",
                    new List<UniteWithParrentObjectCondition>
                        {queryFactory.CreateUniteWithParentObjectCondition("Group", "ContainerMemberSnapshots.ContainerID={0}")}),
                queryFactory.CreateAlertQueryDefinition("Polling Engines", string.Empty,
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, '' as NetObjectPrefix, Nodes.NodeID AS NodeID
          FROM AlertStatus WITH(NOLOCK)
          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Polling Engines'
          INNER JOIN Engines WITH(NOLOCK) ON Engines.EngineID = AlertStatus.ActiveObject
          LEFT JOIN Nodes WITH(NOLOCK) ON Engines.EngineID = Nodes.EngineID AND Nodes.NodeID = 0",
                    @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, e.EngineID AS NetObjectID, e.ServerName AS NetObjectName
          FROM Engines AS e WITH(NOLOCK)
          LEFT JOIN Nodes AS n WITH(NOLOCK) ON e.EngineID = n.EngineID AND n.NodeID = 0
          WHERE e.EngineID = {0}"),
                queryFactory.CreateAlertQueryDefinition("Auditing Events", string.Empty,
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, '' as NetObjectPrefix, Nodes.NodeID AS NodeID
          FROM AlertStatus WITH(NOLOCK)
          INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='Auditing Events'
          INNER JOIN AuditingEvents WITH(NOLOCK) ON AuditingEvents.AuditEventID = AlertStatus.ActiveObject
          LEFT JOIN Nodes WITH(NOLOCK) ON AuditingEvents.AuditEventID = Nodes.NodeID AND Nodes.NodeID = 0",
                    @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, a.NetObjectID AS NetObjectID, a.AuditEventMessage AS NetObjectName, a.NetObjectType as NetObjectType
          FROM AuditingEvents AS a WITH(NOLOCK)
          LEFT JOIN Nodes AS n WITH(NOLOCK) ON a.AuditEventID = n.NodeID AND n.NodeID = 0
          WHERE a.AuditEventID = {0}")
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
        /// <summary>
        /// Where a first query LEFT JOINs Nodes with NodeID = 0, it can match only a node whose ID
        /// is 0, so NodeID comes back NULL unless such a row exists, while the column set stays the
        /// same as in the other definitions. The string.Empty prefix for Polling Engines and
        /// Auditing Events matches their '' NetObjectPrefix.
        /// </summary>
        public override IReadOnlyList<AlertQueryDefinition> AlertQueryDefinitions { get; }
    }
}
