/*
 * Supplies fixed query text for the VoIP module: two element counts, one for IP phones and one for
 * IP SLA sites, and six alert query definitions. All are built once in the constructor from the
 * injected IQueryFactory and exposed as read-only lists. The alert definitions differ mainly in
 * how they fill NodeID: from the gateway a trunk belongs to, from the alerted object itself, or as
 * a constant 0.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.ModuleManager;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    public class VoIPQueriesProvider : ModuleQueriesProviderBase
    {
        /// <summary>
        /// The factory is used only while the lists are built and is not stored.
        /// </summary>
        public VoIPQueriesProvider(IQueryFactory queryFactory)
        {
            // The phone count groups phones by Name and MACAddress over monitoring records where
            // Deleted is not 1 and Licensed is 1, then counts the groups. A phone with the same
            // Name and MACAddress under two monitoring records therefore forms one group and
            // counts once. The site count takes distinct NodeId values over
            // Orion.IpSla.Operations, so operations on nodes 5, 5 and 7 give 2. Neither query
            // passes a display name.
            ElementCountQueries = new List<ElementCountQuery> {
                queryFactory.CreateElementCountQuery("VNQM.IPPhones", @"SELECT COUNT(1) AS [Phones]
					FROM
					(SELECT
					ph.Name,
					ph.MACAddress,
					count(1) as ct
					FROM
					Orion.IpSla.CCMPhones ph
					INNER JOIN Orion.ipsla.ccmmonitoring ccm on ph.CCMMonitoringID = ccm.ID AND ccm.Deleted != 1 and [Licensed]=1
					group by ph.Name, ph.MACAddress)", null),
                queryFactory.CreateElementCountQuery("VNQM.IPSLASites", @"SELECT COUNT(DISTINCT [NodeId]) as [IpSlaSites] FROM Orion.IpSla.Operations", null)
            }.AsReadOnly();

            // For VoIP PRI Trunk, NodeID comes from VoipGateways, reached from the alerted
            // endpoint through VoipGatewayEndpoints.VoipGatewayID. For VoIP PRI Gateway, the
            // alerted object is joined to VoipGateways.NodeID, so ActiveObject itself is selected
            // as NodeID. The phone, call details, gateway and region definitions select a constant
            // 0. The first argument equals the AlertStatus.ObjectType text, the second is the
            // selected NetObjectPrefix, and each name query compares against a quoted {0}.
            AlertQueryDefinitions = new List<AlertQueryDefinition>
            {
                queryFactory.CreateAlertQueryDefinition("VoIP PRI Trunk", "VVGT", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VVGT' as NetObjectPrefix, VoipGateways.NodeId AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID
					AND AlertStatus.ObjectType='VoIP PRI Trunk'
					INNER JOIN VoipGatewayEndpoints WITH(NOLOCK) ON VoipGatewayEndpoints.VoipGatewayEndpointID=AlertStatus.ActiveObject
					INNER JOIN VoipGateways WITH(NOLOCK) ON VoipGateways.VoipGatewayID=VoipGatewayEndpoints.VoipGatewayID
                    LEFT JOIN Nodes WITH(NOLOCK) ON VoipGateways.NodeId = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT 0 AS NodeID, '' AS NodeName, o.VoipGatewayEndpointID AS NetObjectID, o.IfName AS NetObjectName
					FROM VoipGatewayEndpoints AS o WITH(NOLOCK)
					WHERE o.VoipGatewayEndpointID = '{0}'"),

                queryFactory.CreateAlertQueryDefinition("VoIP PRI Gateway", "VVG", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VVG' as NetObjectPrefix, AlertStatus.ActiveObject AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID
					INNER JOIN VoipGateways WITH(NOLOCK) ON VoipGateways.NodeID=AlertStatus.ActiveObject
					AND AlertStatus.ObjectType='VoIP PRI Gateway'
                    LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT 0 AS NodeID, '' AS NodeName, o.NodeID AS NetObjectID, o.Caption AS NetObjectName
					FROM VoipGatewayDetails AS o WITH(NOLOCK)
					WHERE o.NodeID = '{0}'"),

                queryFactory.CreateAlertQueryDefinition("VoIP Phone", "VCCMP", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VCCMP' as NetObjectPrefix, 0 AS NodeID
                    FROM AlertStatus WITH(NOLOCK)
                    INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='VoIP Phone'
                    INNER JOIN VoipCCMPhoneDetails WITH(NOLOCK) ON VoipCCMPhoneDetails.PhoneID=AlertStatus.ActiveObject
                    LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0" , 
                    @"SELECT 0 AS NodeID, '' AS NodeName, o.PhoneID AS NetObjectID, o.PhoneDeviceName AS NetObjectName
                    FROM VoipCCMPhoneDetails AS o WITH(NOLOCK)
                    WHERE o.PhoneID = '{0}'"),

                queryFactory.CreateAlertQueryDefinition("VoIP Call Details", "VCDS", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VCDS' as NetObjectPrefix, 0 AS NodeID
                    FROM AlertStatus WITH(NOLOCK)
                    INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='VoIP Call Details'
                    INNER JOIN VoipCallDetailsAlert WITH(NOLOCK) ON VoipCallDetailsAlert.ID=AlertStatus.ActiveObject
                    LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT 0 AS NodeID, '' AS NodeName, o.ID AS NetObjectID, o.Name AS NetObjectName
                    FROM VoipCallDetailsAlert AS o WITH(NOLOCK)
                    WHERE o.ID = '{0}'"),

                queryFactory.CreateAlertQueryDefinition("VoIP Gateway", "VG", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VG' as NetObjectPrefix, 0 AS NodeID
                    FROM AlertStatus WITH(NOLOCK)
                    INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='VoIP Gateway'
                    INNER JOIN VoipCCMGatewayDetails WITH(NOLOCK) ON VoipCCMGatewayDetails.GatewayID=AlertStatus.ActiveObject
                    LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT 0 AS NodeID, '' AS NodeName, o.GatewayID AS NetObjectID, o.GatewayDeviceName AS NetObjectName
                    FROM VoipCCMGatewayDetails AS o WITH(NOLOCK)
                    WHERE o.GatewayID = '{0}'"),

                queryFactory.CreateAlertQueryDefinition("VoIP Region", "VR", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VR' as NetObjectPrefix, 0 AS NodeID
              FROM AlertStatus WITH(NOLOCK)
              INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='VoIP Region'
              INNER JOIN VoipRegionQualityAggregate30Mins WITH(NOLOCK) ON VoipRegionQualityAggregate30Mins.RegionID=AlertStatus.ActiveObject
              LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
              , @"SELECT 0 AS NodeID, '' AS NodeName, o.RegionID AS NetObjectID, o.RegionName AS NetObjectName
              FROM VoipRegionQualityAggregate30Mins AS o WITH(NOLOCK)
              WHERE o.RegionID = '{0}'")
            }.AsReadOnly();
        }

        /// <summary>
        /// Holds the phone count and the site count in that order, as a read-only wrapper assigned
        /// once in the constructor.
        /// </summary>
        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
        /// <summary>
        /// Holds the six alert definitions in construction order; callers cannot add or remove
        /// entries through it.
        /// </summary>
        public override IReadOnlyList<AlertQueryDefinition> AlertQueryDefinitions { get; }
    }
}
