/*
 * Builds one element-count query for IP addresses and three alert query definitions once in the
 * constructor, and exposes both as read-only lists through overridden get-only properties. Each
 * alert definition pairs an object type name and a prefix with two queries. The first joins
 * AlertStatus to AlertDefinitions for that ObjectType. The second selects node and object names
 * for one object through a quoted {0} placeholder, so the value is compared as a string literal.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class IPAMQueriesProvider : ModuleQueriesProviderBase
    {
        public IPAMQueriesProvider(IQueryFactory queryFactory)
        {
            // Counts IP nodes joined to distinct group rows, skipping GroupId 1 and nodes with
            // Status 2. For a type-8 group with AddressN 10 and AddressEnd 20, nodes at 10 and 20
            // are left out and 11 through 19 are counted, while groups of type 512 count every
            // address in them. The DISTINCT subquery keeps a repeated group row from counting the
            // same nodes twice.
            ElementCountQueries = new List<ElementCountQuery>
            {
                queryFactory.CreateElementCountQuery(WellKnownElementTypes.IPAM.IPAddresses,
                    @"SELECT COUNT(ipNodeId) AS  IpNodeCount FROM IPAM.IPNode AS N INNER JOIN (SELECT DISTINCT GroupId, GroupType, AddressN, AddressEnd FROM IPAM.GroupReport) AS G ON N.SubnetId = G.GroupId AND (G.GroupType != 8 OR N.IPAddressN NOT IN (G.AddressN, G.AddressEnd)) WHERE G.GroupType IN (8, 512) AND G.GroupId != 1 AND N.Status != 2", null)
            }.AsReadOnly();

            // For "IPAM Networks", ActiveNetObject is Nodes.NodeID reached through LEFT JOINs on
            // the group's node, so it is NULL when no node matches. The other two definitions
            // return AlertStatus.ActiveObject and inner-join their conflict or overlap table, so
            // they keep only alert rows that have such a record.
            AlertQueryDefinitions = new List<AlertQueryDefinition>
            {
                queryFactory.CreateAlertQueryDefinition("IPAM Networks", "N",
                    @"SELECT Nodes.NodeID AS ActiveNetObject, 'N' as NetObjectPrefix, Nodes.NodeID AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType = 'IPAM Networks'
        LEFT JOIN IPAM_GroupReportView WITH(NOLOCK) ON AlertStatus.ActiveObject = IPAM_GroupReportView.GroupID
        LEFT JOIN Nodes WITH(NOLOCK) ON IPAM_GroupReportView.NodeID = Nodes.NodeID",
                    @"SELECT n.NodeID AS NodeID, n.Caption AS NodeName, n.NodeID AS NetObjectID, i.FriendlyName AS NetObjectName
        FROM IPAM_GroupReportView AS i WITH(NOLOCK)
        LEFT JOIN Nodes AS n WITH(NOLOCK) ON (n.NodeID = i.NodeID)
        WHERE i.GroupId = '{0}'"),
                queryFactory.CreateAlertQueryDefinition("IPAM IPAddress Conflict", "IPAMN",
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'IPAMN' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='IPAM IPAddress Conflict'
        INNER JOIN IPAM_IPConflict WITH(NOLOCK) ON IPAM_IPConflict.IPNodeId=AlertStatus.ActiveObject
        LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0",
                    @"SELECT 0 AS NodeID, '' AS NodeName, o.IPNodeId AS NetObjectID, o.IPAddress AS NetObjectName
        FROM IPAM_IPConflict AS o WITH(NOLOCK)
        WHERE o.IPNodeId = '{0}'"),
                queryFactory.CreateAlertQueryDefinition("IPAM DHCPScopes Overlapping", "N",
                    @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, '' as NetObjectPrefix, 0 AS NodeID
        FROM AlertStatus WITH(NOLOCK)
        INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='IPAM DHCPScopes Overlapping'
        INNER JOIN IPAM_DHCPScopeOverlapping WITH(NOLOCK) ON IPAM_DHCPScopeOverlapping.ScopeId=AlertStatus.ActiveObject
        LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0",
                    @"SELECT 0 AS NodeID, '' AS NodeName, 0 AS NetObjectID, o.FriendlyName AS NetObjectName
        FROM IPAM_DHCPScopeOverlapping AS o WITH(NOLOCK)
        WHERE o.ScopeId = '{0}'")
            }.AsReadOnly();
        }

        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
        /// <summary>
        /// Assigned only in the constructor, since the property has no setter.
        /// </summary>
        public override IReadOnlyList<AlertQueryDefinition> AlertQueryDefinitions { get; }
    }
}
