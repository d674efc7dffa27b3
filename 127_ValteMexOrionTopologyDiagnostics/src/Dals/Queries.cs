/*
 * Holds the SQL text for diagnosing topology links between two nodes, one constant per check, with
 * no logic or shared state. Each query reads two node IDs as @P1 and @P2, and the topology
 * freshness check also needs a seconds threshold as @P3, so callers must bind those parameters
 * before running any of them. Most queries return one row per candidate link or data source, often
 * with bit or string flags that show which matching rule succeeded.
 */
namespace ValteMex.Orion.TopologyDiagnostics.Dals
{
    /// <summary>
    /// Every member is a const string, so the text is fixed at compile time and any change must
    /// stay valid SQL with the same parameter names the callers bind.
    /// </summary>
    public class Queries
    {
        /// <summary>
        /// Returns stored topology links in either direction between the two nodes, excluding
        /// self-links. Each node is labelled as its ID followed by its caption. For example, ID 42
        /// with caption core-sw becomes "42 (core-sw)", because LTRIM strips the padding that STR
        /// adds to reach width 10. The label is NULL when no NodesData row matches or the caption
        /// is NULL. WITH(NOLOCK) reads the table without taking shared locks.
        /// </summary>
        public const string TopologyConnectionBetweenNodesQuery = @"SELECT
                (SELECT LTRIM(STR(tc.SourceNodeID, 10)) + ' (' + nd.Caption + ')'
                 FROM NodesData nd
                 WHERE tc.SourceNodeID = nd.NodeID) AS SourceNode,
                tc.SourceInterfaceID,
                (SELECT LTRIM(STR(tc.MappedNodeID, 10)) + ' (' + nd.Caption + ')'
                 FROM NodesData nd
                 WHERE tc.MappedNodeID = nd.NodeID) AS MappedNode,
                tc.MappedInterfaceID,
                Layer_Type as LayerType
              FROM TopologyConnections tc WITH(NOLOCK)
              WHERE tc.SourceNodeID IN (@P1, @P2)
                AND tc.MappedNodeID IN (@P1, @P2)
                AND tc.SourceNodeID <> tc.MappedNodeID";

        /// <summary>
        /// Finds L2 MAC entries recorded on either node whose MAC address equals the physical
        /// address of an interface on a different node. The match is kept only when that other node
        /// is also one of the pair. DISTINCT collapses repeats when several interfaces or entries
        /// produce the same source, MAC and mapped node triple.
        /// </summary>
        public const string NodeL2ConnectionsQuery = @"SELECT DISTINCT
                nlc.NodeID AS SourceNodeId,
                nlc.MACAddress AS MacAddress,
                ii.NodeID AS MappedNodeId
              FROM NodeL2Connections nlc
                LEFT JOIN Interfaces ii
                ON ii.PhysicalAddress = nlc.MACAddress
                 AND nlc.NodeID != ii.NodeID
              WHERE nlc.NodeID IN (@P1, @P2)
                AND ii.NodeID IN (@P1, @P2)";

        public const string TopologyCheckUpdateQuery = @"SELECT
                (CAST(SourceNodeID AS VARCHAR) + '-' + CAST(MappedNodeID AS VARCHAR)) AS SourceMappedNodeIds,
                Layer_Type,
                MAX(LastUpdateUtc) AS LastUpdated,
                (CASE WHEN (DATEDIFF(SECOND, MAX(LastUpdateUtc), GETUTCDATE()) > @P3)
                      THEN 'true' ELSE '' END) AS Outdated
	          FROM TopologyConnections WITH(NOLOCK)
              WHERE SourceNodeID IN (@P1, @P2)
                AND MappedNodeID IN (@P1, @P2)
	          GROUP BY
                (CAST(SourceNodeID AS VARCHAR) + '-' + CAST(MappedNodeID AS VARCHAR)),
                Layer_Type
	          HAVING Layer_Type IN ('l2','l3')";

        /// <summary>
        /// First reads each node's SysName, then finds IP addresses that more than one distinct
        /// DeviceId reports across the whole CDP table. Those IPs are kept only when some entry's
        /// DeviceId and one of the SysNames are prefixes of each other, in either direction. For
        /// example, SysName sw1 matches DeviceId sw1-core. The query then returns every entry with
        /// those IPs, from any node. A NULL SysName never satisfies its LIKE tests, and % or _
        /// inside a name act as wildcards.
        /// </summary>
        public const string NodeCiscoCdpDuplicateEntriesQuery = @"DECLARE @SysName_1 NVARCHAR(255);
              DECLARE @SysName_2 NVARCHAR(255);

              SELECT @SysName_1 = [SysName]
              FROM NodesData
              WHERE NodeID = @P1;

              SELECT @SysName_2 = [SysName]
              FROM NodesData
              WHERE NodeID = @P2;

              SELECT DISTINCT
                ncce.NodeID AS NodeId,
                ncce.IpAddress AS IpAddress,
                ncce.DeviceId AS DeviceId
              FROM NodeCiscoCdpEntries ncce
              INNER JOIN
              (SELECT DISTINCT
                 ncdp.IpAddress AS IpAddress
               FROM NodeCiscoCdpEntries ncdp WITH(NOLOCK)
               INNER JOIN
                 (SELECT IpAddress
                  FROM NodeCiscoCdpEntries WITH(NOLOCK)
                  GROUP BY IpAddress
                  HAVING COUNT(DISTINCT DeviceId) > 1) dups
               ON ncdp.IpAddress = dups.IpAddress
               WHERE (DeviceId LIKE @SysName_1 + '%')
                 OR (@SysName_1 LIKE DeviceId + '%')
                 OR (DeviceId LIKE @SysName_2 + '%')
                 OR (@SysName_2 LIKE DeviceId + '%')) dup
              ON ncce.IpAddress = dup.IpAddress";

        /// <summary>
        /// Returns each CDP entry of either node together with bit flags that show which lookups
        /// found a counterpart. Each LEFT JOIN that excludes the entry's own node must either miss
        /// or land on one of the two nodes, which keeps candidates within the pair. DevicePort is
        /// tried both as an interface name and as an index rendered as text, so "3" matches index
        /// 3. TargetInterfaceType prefers the name match. Several join hits can multiply rows, and
        /// DISTINCT removes only exact duplicates.
        /// </summary>
        public const string GetCdpTopologyDataQuery = @"SELECT DISTINCT
                ncdp.NodeId,
                ncdp.IfIndex,
                ncdp.IpAddress,
                ncdp.DeviceId,
                ncdp.DevicePort,
                intBySourceIndex.InterfaceType AS SourceInterfaceType,
                IIF(intByTargetName.NodeID IS NULL, intByTargetIndex.InterfaceType, intByTargetName.InterfaceType) AS TargetInterfaceType,
                CAST(IIF(tNodesIp.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchByTargetNodeIpAddress,
                CAST(IIF(intByTargetName.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchTargetInterfaceByName,
                CAST(IIF(intByTargetIndex.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchTargetInterfaceByIndex,
                CAST(IIF(intBySourceIndex.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchSourceInterfaceByIndex,
                CAST(IIF(ipAddressTargetNode.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchTargetIpAddress,
                CAST(IIF(intByTargetIpAddressIndex.InterfaceID IS NOT NULL, 1, 0) AS BIT) AS IsMatchInterfaceByTargetIpAddressIndex,
                CAST(IIF(deviceIdByTargetInterface.PhysicalAddress IS NOT NULL, 1, 0) AS BIT) AS IsMatchDeviceIdByTargetPhysicalAddress
            FROM NodeCiscoCdpEntries ncdp
                LEFT JOIN NodesData tNodesIp
                    ON tNodesIp.IP_Address = ncdp.IPAddress
                        AND ncdp.NodeID != tNodesIp.NodeID
                LEFT JOIN Interfaces intByTargetName
                    ON ncdp.DevicePort = intByTargetName.InterfaceName
                        AND ncdp.NodeID != intByTargetName.NodeID
                LEFT JOIN Interfaces intByTargetIndex
                    ON ncdp.DevicePort = CAST(intByTargetIndex.InterfaceIndex AS NVARCHAR)
                        AND ncdp.NodeID != intByTargetIndex.NodeID
                LEFT JOIN Interfaces intBySourceIndex
                    ON ncdp.IfIndex = intBySourceIndex.InterfaceIndex
                        AND ncdp.NodeID = intBySourceIndex.NodeID
                LEFT JOIN NodeIPAddresses ipAddressTargetNode
                    ON ncdp.IpAddress = ipAddressTargetNode.IPAddress
                        AND ncdp.NodeID != ipAddressTargetNode.NodeID
                LEFT JOIN Interfaces intByTargetIpAddressIndex
                    ON ipAddressTargetNode.InterfaceIndex = intByTargetIpAddressIndex.InterfaceIndex
                        AND ipAddressTargetNode.NodeID = intByTargetIpAddressIndex.NodeID
                LEFT JOIN Interfaces deviceIdByTargetInterface
                    ON ncdp.DeviceId = deviceIdByTargetInterface.PhysicalAddress
                        AND ncdp.NodeID != deviceIdByTargetInterface.NodeID
            WHERE ncdp.NodeID IN (@P1, @P2)
                AND (tNodesIp.NodeID IN (@P1, @P2) OR tNodesIp.NodeID IS NULL)
                AND (intByTargetName.NodeID IN (@P1, @P2) OR intByTargetName.NodeID IS NULL)
                AND (intByTargetIndex.NodeID IN (@P1, @P2) OR intByTargetIndex.NodeID IS NULL)
                AND (ipAddressTargetNode.NodeID IN (@P1, @P2) OR ipAddressTargetNode.NodeID IS NULL)
                AND (deviceIdByTargetInterface.NodeID IN (@P1, @P2) OR deviceIdByTargetInterface.NodeID IS NULL)";

        /// <summary>
        /// Lists the layer 2, CDP, LLDP and STP poller rows attached to either node. Enabled is
        /// returned rather than filtered, so disabled pollers still appear for inspection. A node
        /// with none of these poller types yields no rows.
        /// </summary>
        public const string L2TopologyPollersQuery = @"SELECT
               PollerId,
               PollerType,
               NetObjectID,
               Enabled
             FROM Pollers
             WHERE PollerType IN (
               'N.Topology_Layer2.SNMP.Dot1qTpFdb',
               'N.Topology_Layer2.SNMP.Dot1dTpFdb',
               'N.Topology_Layer2.SNMP.Dot1qTpFdbNoVLANs',
               'N.Topology_Layer2.SNMP.Dot1dTpFdbNoVLANs',
               'N.Topology_CDP.SNMP.cdpCacheTable',
               'N.Topology_CDP.REST.Meraki',
               'N.Topology_LLDP.SNMP.lldpRemoteSystemsData',
               'N.Topology_LLDP.REST.Meraki',
               'N.Topology_STP.SNMP.Dot1dStp')
               AND NetObjectID IN (@P1, @P2)";

        /// <summary>
        /// Same shape as the L2 poller check but limited to the three IP routing poller types,
        /// again returning disabled pollers with their Enabled value.
        /// </summary>
        public const string L3TopologyPollersQuery = @"SELECT
               PollerId,
               PollerType,
               NetObjectID,
               Enabled
             FROM Pollers
             WHERE NetObjectID IN (@P1, @P2)
                AND PollerType IN (
                   'N.Topology_Layer3_IpRouting.SNMP.ipForwardRouter',
                   'N.Topology_Layer3_IpRouting.SNMP.ipCidrRouter',
                   'N.Topology_Layer3_IpRouting.SNMP.rolesRouter'
                 )";

        /// <summary>
        /// Returns each LLDP entry of either node with match flags. RemotePortId is tried as an
        /// interface index through TRY_CAST and also as an interface name. A value such as
        /// "Gi1/0/2" casts to NULL and can match only by name, while "12" can match index 12. The
        /// source interface type prefers a direct index match on LocalPortNumber and falls back to
        /// the port-to-interface map. IsRemoteSysNameValid needs a name longer than one character,
        /// so "x" gives 0. The WHERE clause keeps other-node joins within the pair, as in the CDP
        /// query.
        /// </summary>
        public const string LldpConnectionInformationCheckQuery = @"SELECT DISTINCT
                nlldp.NodeId,
                nlldp.LocalPortNumber,
                nlldp.RemotePortId,
                nlldp.RemoteSystemName,
                nlldp.RemoteIpAddress,
	            COALESCE(sourceInterfaceByLocalPort.InterfaceType, sourceNodeInterfaceByPortInterfaceMapIndex.InterfaceType) AS SourceInterfaceType,
	            COALESCE(targetInterfaceByRemotePortId.InterfaceType, targetInterfaceByRemotePortName.InterfaceType) AS TargetInterfaceType,
                CAST(IIF(nlldp.RemoteSystemName IS NOT NULL AND LEN(nlldp.RemoteSystemName) > 1, 1, 0) AS BIT) AS IsRemoteSysNameValid,
                CAST(IIF(targetNodesDataByIp.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchTargetNodeByRemoteIpAddress,
                CAST(IIF(targetNodesDataBySysname.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchTargetNodeBySysName,
                CAST(IIF(targetInterfaceByRemotePortId.NodeID IS NOT NULL OR targetInterfaceByRemotePortName.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchTargetInterfaceByRemotePortId,
                CAST(IIF(sourceInterfaceByLocalPort.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchSourceInterfaceByLocalPort,
                CAST(IIF(sourceNodePortInterfaceMapByLocalPort.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchSourceNodePortInterfaceMapByLocalPort,
                CAST(IIF(sourceNodeInterfaceByPortInterfaceMapIndex.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchSourceNodeInterfaceByPortInterfaceMapIndex,
                CAST(IIF(targetNodeIpAddressesByRemoteIpAddress.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchTargetNodeIpAddressesByRemoteIpAddress,
                CAST(IIF(targetNodeIpAddressesByRemotePort.NodeID IS NOT NULL, 1, 0) AS BIT) AS IsMatchTargetNodeIpAddressesByRemotePort
                FROM NodeLldpEntries nlldp
                LEFT JOIN NodesData targetNodesDataByIp
                ON targetNodesDataByIp.IP_Address = nlldp.RemoteIpAddress
                    AND nlldp.NodeID != targetNodesDataByIp.NodeID
                LEFT JOIN NodesData targetNodesDataBySysName
                ON targetNodesDataBySysName.SysName = nlldp.RemoteSystemName
                    AND nlldp.NodeID != targetNodesDataBySysName.NodeID
                LEFT JOIN Interfaces targetInterfaceByRemotePortId
                ON targetInterfaceByRemotePortId.InterfaceIndex = TRY_CAST(nlldp.RemotePortId AS INT)
                    AND nlldp.NodeID != targetInterfaceByRemotePortId.NodeID
	            LEFT JOIN Interfaces targetInterfaceByRemotePortName
                ON targetInterfaceByRemotePortName.InterfaceName = nlldp.RemotePortId
                    AND nlldp.NodeID != targetInterfaceByRemotePortName.NodeID
                LEFT JOIN Interfaces sourceInterfaceByLocalPort
                ON sourceInterfaceByLocalPort.InterfaceIndex = nlldp.LocalPortNumber
                    AND nlldp.NodeID = sourceInterfaceByLocalPort.NodeID
                LEFT JOIN NodePortInterfaceMap sourceNodePortInterfaceMapByLocalPort
                ON sourceNodePortInterfaceMapByLocalPort.PortID = nlldp.LocalPortNumber
                    AND nlldp.NodeID = sourceNodePortInterfaceMapByLocalPort.NodeID
                LEFT JOIN Interfaces sourceNodeInterfaceByPortInterfaceMapIndex
                ON sourceNodePortInterfaceMapByLocalPort.IfIndex = sourceNodeInterfaceByPortInterfaceMapIndex.InterfaceIndex
                    AND nlldp.NodeID = sourceNodeInterfaceByPortInterfaceMapIndex.NodeID
                LEFT JOIN NodeIPAddresses targetNodeIpAddressesByRemoteIpAddress
                ON targetNodeIpAddressesByRemoteIpAddress.IPAddress = nlldp.RemoteIpAddress
                    AND nlldp.NodeID != targetNodeIpAddressesByRemoteIpAddress.NodeID
                LEFT JOIN NodeIPAddresses targetNodeIpAddressesByRemotePort
                ON targetNodeIpAddressesByRemotePort.InterfaceIndex = TRY_CAST(nlldp.RemotePortId AS INT)
                    AND nlldp.NodeID != targetNodeIpAddressesByRemotePort.NodeID
                WHERE nlldp.NodeID IN (@P1, @P2)
                    AND (targetNodesDataByIp.NodeID IN (@P1, @P2) OR targetNodesDataByIp.NodeID IS NULL)
                    AND (targetInterfaceByRemotePortId.NodeID IN (@P1, @P2) OR targetInterfaceByRemotePortId.NodeID IS NULL)
	                  AND (targetInterfaceByRemotePortName.NodeID IN (@P1, @P2) OR targetInterfaceByRemotePortName.NodeID IS NULL)
                    AND (targetNodesDataBySysName.NodeID IN (@P1, @P2) OR targetNodesDataBySysName.NodeID IS NULL)
                    AND (targetNodeIpAddressesByRemoteIpAddress.NodeID IN (@P1, @P2) OR targetNodeIpAddressesByRemoteIpAddress.NodeID IS NULL)
                    AND (targetNodeIpAddressesByRemotePort.NodeID IN (@P1, @P2) OR targetNodeIpAddressesByRemotePort.NodeID IS NULL)";
    }
}
