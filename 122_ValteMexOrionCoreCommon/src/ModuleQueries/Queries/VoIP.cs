/*
 * Holds SQL text for the VoIP module: two entity counts and, for six VoIP object types, a pair of
 * alert queries. Each TriggeredAlerts query keeps only active alerts of one ObjectType whose
 * ActiveObject still matches a row in the related table or view. It returns that value with a
 * fixed prefix and a NodeID. The matching ActiveObjectInfo template takes that value in a quoted
 * {0} and returns its name. Unlike the UDT and VIM info queries, these have no DISTINCT.
 */
namespace ValteMex.Orion.Core.Common.ModuleQueries.Queries
{
	public static class VoIP
	{
		/// <summary>
		/// The inner query groups phones by Name and MACAddress, keeping only monitoring entries
		/// that are not deleted and are licensed. The outer COUNT(1) then counts those groups, so a
		/// phone listed under two such entries forms one group and counts once.
		/// </summary>
		public const string VNQMIPPhones =
				@"SELECT COUNT(1) AS [Phones]
					FROM
					(SELECT
					ph.Name,
					ph.MACAddress,
					count(1) as ct
					FROM
					Orion.IpSla.CCMPhones ph
					INNER JOIN Orion.ipsla.ccmmonitoring ccm on ph.CCMMonitoringID = ccm.ID AND ccm.Deleted != 1 and [Licensed]=1
					group by ph.Name, ph.MACAddress)";

		/// <summary>
		/// Counts nodes that have at least one operation; a node with three operations adds 1.
		/// </summary>
		public const string VNQMIPSLASites = @"SELECT COUNT(DISTINCT [NodeId]) as [IpSlaSites] FROM Orion.IpSla.Operations";

		/// <summary>
		/// NodeID comes from the owning gateway: ActiveObject is an endpoint ID, linked to
		/// VoipGatewayEndpoints and then to VoipGateways for NodeId. Either INNER JOIN drops the
		/// alert if its endpoint or gateway row is gone.
		/// </summary>
		public const string VoIPPRITrunkTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VVGT' as NetObjectPrefix, VoipGateways.NodeId AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID
					AND AlertStatus.ObjectType='VoIP PRI Trunk'
					INNER JOIN VoipGatewayEndpoints WITH(NOLOCK) ON VoipGatewayEndpoints.VoipGatewayEndpointID=AlertStatus.ActiveObject
					INNER JOIN VoipGateways WITH(NOLOCK) ON VoipGateways.VoipGatewayID=VoipGatewayEndpoints.VoipGatewayID
                    LEFT JOIN Nodes WITH(NOLOCK) ON VoipGateways.NodeId = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Returns the endpoint's IfName as the display name.
		/// </summary>
		public const string VoIPPRITrunkActiveObjectInfo =
			@"SELECT 0 AS NodeID, '' AS NodeName, o.VoipGatewayEndpointID AS NetObjectID, o.IfName AS NetObjectName
					FROM VoipGatewayEndpoints AS o WITH(NOLOCK)
					WHERE o.VoipGatewayEndpointID = '{0}'";

		/// <summary>
		/// Here ActiveObject is itself a node ID; it is matched to VoipGateways.NodeID and also
		/// returned as NodeID.
		/// </summary>
		public const string VoIPPRIGatewayTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VVG' as NetObjectPrefix, AlertStatus.ActiveObject AS NodeID
					FROM AlertStatus WITH(NOLOCK)
					INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID
					INNER JOIN VoipGateways WITH(NOLOCK) ON VoipGateways.NodeID=AlertStatus.ActiveObject
					AND AlertStatus.ObjectType='VoIP PRI Gateway'
                    LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Reads the gateway caption by a quoted NodeID from VoipGatewayDetails.
		/// </summary>
		public const string VoIPPRIGatewayActiveObjectInfo =
			@"SELECT 0 AS NodeID, '' AS NodeName, o.NodeID AS NetObjectID, o.Caption AS NetObjectName
					FROM VoipGatewayDetails AS o WITH(NOLOCK)
					WHERE o.NodeID = '{0}'";

		/// <summary>
		/// Phone alerts carry NodeID 0 and match VoipCCMPhoneDetails by PhoneID.
		/// </summary>
		public const string VoIPPhoneTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VCCMP' as NetObjectPrefix, 0 AS NodeID
                    FROM AlertStatus WITH(NOLOCK)
                    INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='VoIP Phone'
                    INNER JOIN VoipCCMPhoneDetails WITH(NOLOCK) ON VoipCCMPhoneDetails.PhoneID=AlertStatus.ActiveObject
                    LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Uses PhoneDeviceName as the display name.
		/// </summary>
		public const string VoIPPhoneActiveObjectInfo =
			@"SELECT 0 AS NodeID, '' AS NodeName, o.PhoneID AS NetObjectID, o.PhoneDeviceName AS NetObjectName
                    FROM VoipCCMPhoneDetails AS o WITH(NOLOCK)
                    WHERE o.PhoneID = '{0}'";

		/// <summary>
		/// Call detail alerts match VoipCallDetailsAlert by ID and carry NodeID 0.
		/// </summary>
		public const string VoIPCallDetailsTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VCDS' as NetObjectPrefix, 0 AS NodeID
                    FROM AlertStatus WITH(NOLOCK)
                    INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='VoIP Call Details'
                    INNER JOIN VoipCallDetailsAlert WITH(NOLOCK) ON VoipCallDetailsAlert.ID=AlertStatus.ActiveObject
                    LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		public const string VoIPCallDetailsActiveObjectInfo =
			@"SELECT 0 AS NodeID, '' AS NodeName, o.ID AS NetObjectID, o.Name AS NetObjectName
                    FROM VoipCallDetailsAlert AS o WITH(NOLOCK)
                    WHERE o.ID = '{0}'";

		/// <summary>
		/// 'VoIP Gateway' alerts match VoipCCMGatewayDetails by GatewayID, unlike the PRI gateway
		/// query above, which keys on node IDs.
		/// </summary>
		public const string VoIPGatewayTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VG' as NetObjectPrefix, 0 AS NodeID
                    FROM AlertStatus WITH(NOLOCK)
                    INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='VoIP Gateway'
                    INNER JOIN VoipCCMGatewayDetails WITH(NOLOCK) ON VoipCCMGatewayDetails.GatewayID=AlertStatus.ActiveObject
                    LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		public const string VoIPGatewayActiveObjectInfo =
			@"SELECT 0 AS NodeID, '' AS NodeName, o.GatewayID AS NetObjectID, o.GatewayDeviceName AS NetObjectName
                    FROM VoipCCMGatewayDetails AS o WITH(NOLOCK)
                    WHERE o.GatewayID = '{0}'";

		/// <summary>
		/// Region alerts match rows of VoipRegionQualityAggregate30Mins by RegionID.
		/// </summary>
		public const string VoIPRegionTriggeredAlerts =
			@"SELECT AlertStatus.ActiveObject AS ActiveNetObject, 'VR' as NetObjectPrefix, 0 AS NodeID
              FROM AlertStatus WITH(NOLOCK)
              INNER JOIN AlertDefinitions WITH(NOLOCK) ON AlertStatus.AlertDefID = AlertDefinitions.AlertDefID AND AlertStatus.ObjectType='VoIP Region'
              INNER JOIN VoipRegionQualityAggregate30Mins WITH(NOLOCK) ON VoipRegionQualityAggregate30Mins.RegionID=AlertStatus.ActiveObject
              LEFT JOIN Nodes WITH(NOLOCK) ON AlertStatus.ActiveObject = Nodes.NodeID AND Nodes.NodeID = 0";

		/// <summary>
		/// Reads RegionName for one quoted RegionID.
		/// </summary>
		public const string VoIPRegionActiveObjectInfo =
			@"SELECT 0 AS NodeID, '' AS NodeName, o.RegionID AS NetObjectID, o.RegionName AS NetObjectName
              FROM VoipRegionQualityAggregate30Mins AS o WITH(NOLOCK)
              WHERE o.RegionID = '{0}'";
	}
}
