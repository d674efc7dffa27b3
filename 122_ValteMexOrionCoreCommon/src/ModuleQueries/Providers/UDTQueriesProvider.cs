/*
 * Supplies fixed query text for the UDT module: one element-count query over monitored ports and
 * eight alert query definitions. All of them are built once in the constructor through the
 * injected IQueryFactory and exposed as read-only lists. Each alert definition pairs an object
 * type name and a net-object prefix with two SQL statements. The first lists active alerts of that
 * type from AlertStatus. The second returns the ID and display name of a single object, with {0}
 * as the format placeholder for its ID. Nothing is executed here; the strings are only handed to
 * the factory.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.ModuleManager;

namespace ValteMex.Orion.Core.Common.ModuleQueries.Providers
{
    /// <summary>
    /// Overrides the two query-list properties of ModuleQueriesProviderBase with get-only
    /// auto-properties.
    /// </summary>
    public class UDTQueriesProvider : ModuleQueriesProviderBase
    {
        /// <summary>
        /// The factory is used only while the lists are built and is not stored, so both lists are
        /// fixed once construction finishes.
        /// </summary>
        public UDTQueriesProvider(IQueryFactory queryFactory)
        {
            // Counts PortID over Orion.UDT.Port rows whose IsMonitored equals 'true' and returns
            // the count as the Ports column. The third argument is null here, while the VIM
            // provider passes a display name in that position.
            ElementCountQueries = new List<ElementCountQuery> {
                queryFactory.CreateElementCountQuery("UDT.Ports", @"SELECT COUNT(PortID) AS Ports FROM Orion.UDT.Port WHERE IsMonitored = 'true'", null)
            }.AsReadOnly();

            AlertQueryDefinitions = new List<AlertQueryDefinition>
            {
                queryFactory.CreateAlertQueryDefinition("Rogue MACAddress", "UE-MAC", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-MAC' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_Endpoint WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_Endpoint.EndpointID AND AlertStatus.ObjectType = 'Rogue MACAddress'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0", @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.EndpointID AS NetObjectID, o.MACAddress AS NetObjectName
					FROM UDT_Endpoint AS o WITH(NOLOCK)
					WHERE o.EndpointID = {0}"),

                queryFactory.CreateAlertQueryDefinition("Rogue IPAddress", "UE-IP", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-IP' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_EndpointIP WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_EndpointIP.IPAddressID AND AlertStatus.ObjectType = 'Rogue IPAddress'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.IPAddressID AS NetObjectID, o.IPAddress AS NetObjectName
					FROM UDT_EndpointIP AS o WITH(NOLOCK)
					WHERE o.IPAddressID = {0}"),

                queryFactory.CreateAlertQueryDefinition("Rogue DNSName", "UE-DNS", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-DNS' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_EndpointDNS WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_EndpointDNS.DNSNameID AND AlertStatus.ObjectType = 'Rogue DNSName'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.DNSNameID AS NetObjectID, o.DNSName AS NetObjectName
					FROM UDT_EndpointDNS AS o WITH(NOLOCK)
					WHERE o.DNSNameID = {0}"),

                queryFactory.CreateAlertQueryDefinition("Moved MAC", "UE-MAC", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-MAC' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_Endpoint WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_Endpoint.EndpointID AND AlertStatus.ObjectType = 'Moved MAC'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.EndpointID AS NetObjectID, o.MACAddress AS NetObjectName
					FROM UDT_Endpoint AS o WITH(NOLOCK)
					WHERE o.EndpointID = {0}"),

                queryFactory.CreateAlertQueryDefinition("New MACAddress", "UE-MAC", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-MAC' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_Endpoint WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_Endpoint.EndpointID AND AlertStatus.ObjectType = 'New MACAddress'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.EndpointID AS NetObjectID, o.MACAddress AS NetObjectName
					FROM UDT_Endpoint AS o WITH(NOLOCK)
					WHERE o.EndpointID = {0}"),

                queryFactory.CreateAlertQueryDefinition("Rogue EmptyDNSName", "UE-IP", @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-IP' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_EndpointIP WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_EndpointIP.IPAddressID AND AlertStatus.ObjectType = 'Rogue EmptyDNSName'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName,  o.IPAddressID AS NetObjectID, ( '[Empty Host Name (' +  o.IPAddress +')]') AS NetObjectName
					FROM UDT_EndpointIP AS o WITH(NOLOCK)
					WHERE o.IPAddressID = {0}"),

                queryFactory.CreateAlertQueryDefinition("New MAC Vendor", string.Empty, @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, '' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					AND AlertStatus.ObjectType = 'New MAC Vendor'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.MACPrefix AS NetObjectID, o.Vendor AS NetObjectName
					FROM UDT_NewMACVendorAlert AS o WITH(NOLOCK)
					WHERE o.MACPrefix =  '{0}'"),

                queryFactory.CreateAlertQueryDefinition("AccessPort", string.Empty, @"SELECT AlertStatus.ActiveObject AS ActiveNetObject, '' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					AND AlertStatus.ObjectType = 'AccessPort'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0"
                    , @"SELECT DISTINCT 0 as NodeID, '' AS NodeName, o.PortID AS NetObjectID, o.Name AS NetObjectName
          FROM UDT_AccessPortEndpointCount AS o WITH(NOLOCK)
          WHERE o.PortID =  '{0}'")
            }.AsReadOnly();
        }

        /// <summary>
        /// Assigned once in the constructor. AsReadOnly wraps the list so callers cannot add or
        /// remove entries through this property.
        /// </summary>
        public override IReadOnlyList<ElementCountQuery> ElementCountQueries { get; }
        /// <summary>
        /// Holds the eight alert definitions in construction order, wrapped the same way as the
        /// count list.
        /// </summary>
        public override IReadOnlyList<AlertQueryDefinition> AlertQueryDefinitions { get; }
    }
}
