/*
 * Holds SQL text for the UDT module: one entity count and, for each endpoint alert type, a pair of
 * queries. Each TriggeredAlerts query lists active alerts of one ObjectType as ActiveNetObject, a
 * net-object prefix and NodeID. The matching ActiveObjectInfo query is a format template whose {0}
 * takes one ActiveNetObject value. It returns NodeID 0, an empty NodeName, and the object's ID and
 * display name. Both halves of each pair use the same column names, so callers can read them the
 * same way.
 */
namespace ValteMex.Orion.Core.Common.ModuleQueries.Queries
{
	public static class UDT
	{
		/// <summary>
		/// Counts ports whose IsMonitored equals the string 'true'; it names the Orion.UDT.Port
		/// entity rather than a plain table, unlike the queries below.
		/// </summary>
		public const string UDTPorts = @"SELECT COUNT(PortID) AS Ports FROM Orion.UDT.Port WHERE IsMonitored = 'true'";

		/// <summary>
		/// The INNER JOIN to UDT_Endpoint keeps only alerts with ObjectType 'Rogue MACAddress'
		/// whose ActiveObject is an existing endpoint ID. The LEFT JOIN to Nodes never drops rows,
		/// and NodeID stays null unless ActiveObject is 0 and a node with ID 0 exists.
		/// </summary>
		public const string RogueMACAddressTriggeredAlerts =
				@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-MAC' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_Endpoint WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_Endpoint.EndpointID AND AlertStatus.ObjectType = 'Rogue MACAddress'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// {0} is inserted unquoted, so the argument must be numeric text; for example, 42 yields
		/// WHERE o.EndpointID = 42. The endpoint's MAC address becomes the display name.
		/// </summary>
		public const string RogueMACAddressActiveObjectInfo =
				@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.EndpointID AS NetObjectID, o.MACAddress AS NetObjectName
					FROM UDT_Endpoint AS o WITH(NOLOCK)
					WHERE o.EndpointID = {0}";

		/// <summary>
		/// Has the same shape as the rogue MAC query, but matches 'Rogue IPAddress' alerts against
		/// UDT_EndpointIP IDs and tags them 'UE-IP'.
		/// </summary>
		public const string RogueIPAddressTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-IP' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_EndpointIP WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_EndpointIP.IPAddressID AND AlertStatus.ObjectType = 'Rogue IPAddress'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// {0} is unquoted here as well, so pass a numeric IP address ID; the IP text is the
		/// display name.
		/// </summary>
		public const string RogueIPAddressActiveObjectInfo =
			@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.IPAddressID AS NetObjectID, o.IPAddress AS NetObjectName
					FROM UDT_EndpointIP AS o WITH(NOLOCK)
					WHERE o.IPAddressID = {0}";

		/// <summary>
		/// Matches 'Rogue DNSName' alerts to UDT_EndpointDNS rows and tags them 'UE-DNS'.
		/// </summary>
		public const string RogueDNSNameTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-DNS' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_EndpointDNS WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_EndpointDNS.DNSNameID AND AlertStatus.ObjectType = 'Rogue DNSName'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		public const string RogueDNSNameActiveObjectInfo =
			@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.DNSNameID AS NetObjectID, o.DNSName AS NetObjectName
					FROM UDT_EndpointDNS AS o WITH(NOLOCK)
					WHERE o.DNSNameID = {0}";

		/// <summary>
		/// Differs from the rogue MAC query only in ObjectType 'Moved MAC'; both use the 'UE-MAC'
		/// prefix and UDT_Endpoint IDs.
		/// </summary>
		public const string MovedMACTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-MAC' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_Endpoint WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_Endpoint.EndpointID AND AlertStatus.ObjectType = 'Moved MAC'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Same text as RogueMACAddressActiveObjectInfo, so both alert types show the endpoint's
		/// MAC address.
		/// </summary>
		public const string MovedMACActiveObjectInfo =
			@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.EndpointID AS NetObjectID, o.MACAddress AS NetObjectName
					FROM UDT_Endpoint AS o WITH(NOLOCK)
					WHERE o.EndpointID = {0}";

		/// <summary>
		/// A third 'UE-MAC' variant, selecting alerts with ObjectType 'New MACAddress'.
		/// </summary>
		public const string NewMACAddressTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-MAC' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_Endpoint WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_Endpoint.EndpointID AND AlertStatus.ObjectType = 'New MACAddress'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		public const string NewMACAddressActiveObjectInfo =
			@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.EndpointID AS NetObjectID, o.MACAddress AS NetObjectName
					FROM UDT_Endpoint AS o WITH(NOLOCK)
					WHERE o.EndpointID = {0}";

		/// <summary>
		/// Uses IP address IDs and the 'UE-IP' prefix, so its ActiveObject values feed the
		/// empty-name info query below rather than the DNS one.
		/// </summary>
		public const string RogueEmptyDNSNameTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'UE-IP' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					INNER JOIN UDT_EndpointIP WITH(NOLOCK) ON AlertStatus.ActiveObject = UDT_EndpointIP.IPAddressID AND AlertStatus.ObjectType = 'Rogue EmptyDNSName'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Builds a label from the IP text: an IPAddress of A gives '[Empty Host Name (A)]'.
		/// </summary>
		public const string RogueEmptyDNSNameActiveObjectInfo =
			@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName,  o.IPAddressID AS NetObjectID, ( '[Empty Host Name (' +  o.IPAddress +')]') AS NetObjectName
					FROM UDT_EndpointIP AS o WITH(NOLOCK)
					WHERE o.IPAddressID = {0}";

		/// <summary>
		/// Joins no UDT table, so every 'New MAC Vendor' alert row comes back whether or not its
		/// object still exists. The ObjectType filter sits in the AlertDefinitions join, and the
		/// prefix is empty.
		/// </summary>
		public const string NewMACVendorTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, '' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					AND AlertStatus.ObjectType = 'New MAC Vendor'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// {0} sits inside quotes because the key is the text column MACPrefix; the vendor becomes
		/// the display name.
		/// </summary>
		public const string NewMACVendorActiveObjectInfo =
			@"SELECT DISTINCT 0 AS NodeID, '' AS NodeName, o.MACPrefix AS NetObjectID, o.Vendor AS NetObjectName
					FROM UDT_NewMACVendorAlert AS o WITH(NOLOCK)
					WHERE o.MACPrefix =  '{0}'";

		/// <summary>
		/// Like the vendor query, it filters only on ObjectType 'AccessPort' and joins no port
		/// table.
		/// </summary>
		public const string AccessPortTriggeredAlerts =
				@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, '' as NetObjectPrefix, Nodes.NodeID AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertDefinitions.AlertDefID = AlertStatus.AlertDefID
					AND AlertStatus.ObjectType = 'AccessPort'
					LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Looks up the port name by a quoted PortID in UDT_AccessPortEndpointCount.
		/// </summary>
		public const string AccessPortActiveObjectInfo =
			@"SELECT DISTINCT 0 as NodeID, '' AS NodeName, o.PortID AS NetObjectID, o.Name AS NetObjectName
          FROM UDT_AccessPortEndpointCount AS o WITH(NOLOCK)
          WHERE o.PortID =  '{0}'";
	}
}
