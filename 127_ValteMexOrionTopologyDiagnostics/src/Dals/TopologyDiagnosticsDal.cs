/*
 * Reads topology diagnostic data for a pair of nodes from SQL Server. Each public query method
 * passes the two node IDs, which GetQueryParameters binds as @P1 and @P2, with @P3 added only for
 * the freshness check. GetQueryResults runs the text command, loads the whole reader into a
 * DataTable and turns it into a typed list through a JSON round trip. Result column aliases must
 * match property names on the model type for values to land. Only the last-update query reads the
 * injected topology settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Newtonsoft.Json;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Data.SQL;
using ValteMex.Orion.Common;
using ValteMex.Orion.TopologyDiagnostics.Models;
using ValteMex.Topology.Common;

namespace ValteMex.Orion.TopologyDiagnostics.Dals
{
	public class TopologyDiagnosticsDal: ITopologyDiagnosticsDal
	{
		/// <summary>
		/// Supplies the topology calculation frequency that sets the staleness threshold in
		/// GetLastUpdateTopologyInfo.
		/// </summary>
		private readonly ITopologySettings _topologySettings;

		/// <summary>
		/// Uses the shared TopologySettings.Instance.
		/// </summary>
		public TopologyDiagnosticsDal() :
			this(TopologySettings.Instance)
		{
		}

		/// <summary>
		/// Takes settings from the caller; a null argument throws ArgumentNullException at
		/// construction rather than on the first query.
		/// </summary>
		internal TopologyDiagnosticsDal(ITopologySettings topologySettings)
		{
			_topologySettings = topologySettings ?? throw new ArgumentNullException(nameof(topologySettings));
		}

		/// <summary>
		/// Returns TopologyConnections rows whose source and mapped nodes both belong to the pair
		/// and differ, so both the A-to-B and B-to-A directions come back. Each node column is
		/// rendered as ID plus caption: node 12 captioned core gives 12 (core), and LTRIM removes
		/// the padding that STR with width 10 adds. The crossed-record cases group on these
		/// strings. A node with no NodesData row yields a null name, and NOLOCK reads may include
		/// uncommitted rows.
		/// </summary>
		public IEnumerable<TopologyConnection> GetConnectionBetweenNodes(int node1Id, int node2Id)
		{
			return GetData<TopologyConnection>(node1Id, node2Id,
				@"SELECT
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
                AND tc.SourceNodeID <> tc.MappedNodeID");
		}

		/// <summary>
		/// Returns CDP neighbour entries held by either node, with one bit per lookup. Each bit
		/// says whether the reported IP, port name, port index, source ifIndex, node IP address,
		/// that address's interface, or the device ID read as a physical address matched something
		/// on another node. Target matches must belong to the pair, and the IS NULL branches keep
		/// rows where a join found nothing. The target interface type comes from the name match
		/// when there is one, otherwise from the index match. DISTINCT collapses duplicates
		/// produced when a join matches several records.
		/// </summary>
		public IEnumerable<CdpTopologyDataRecord> GetCdpTopologyData(int node1Id, int node2Id)
		{
			return GetData<CdpTopologyDataRecord>(node1Id, node2Id,
				@"SELECT DISTINCT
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
                AND (deviceIdByTargetInterface.NodeID IN (@P1, @P2) OR deviceIdByTargetInterface.NodeID IS NULL)");
		}

		/// <summary>
		/// Returns MAC addresses in either node's L2 table that equal the physical address of an
		/// interface on the other node of the pair. The WHERE test on ii.NodeID drops MACs with no
		/// such interface, so MappedNodeId is never null in the result.
		/// </summary>
		public IEnumerable<NodeL2Connection> GetNodeL2Connections(int node1Id, int node2Id)
		{
			return GetData<NodeL2Connection>(node1Id, node2Id,
				@"SELECT DISTINCT
                nlc.NodeID AS SourceNodeId,
                nlc.MACAddress AS MacAddress,
                ii.NodeID AS MappedNodeId
              FROM NodeL2Connections nlc
                LEFT JOIN Interfaces ii
                ON ii.PhysicalAddress = nlc.MACAddress
                 AND nlc.NodeID != ii.NodeID
              WHERE nlc.NodeID IN (@P1, @P2)
                AND ii.NodeID IN (@P1, @P2)");
		}

		/// <summary>
		/// Reports, for each direction and layer, the latest LastUpdateUtc of the pair's
		/// connections and whether it is older than one calculation period.
		/// </summary>
		public IEnumerable<MappedNodes> GetLastUpdateTopologyInfo(int node1Id, int node2Id)
		{
			// TotalSeconds is fractional, and it is compared with the whole-second DATEDIFF.
			// Example: a 30-minute frequency gives 1800, so a pair last updated 2000 seconds ago
			// is reported as outdated.
			var calculationFrequency = _topologySettings.TopologyCalculationFrequency.TotalSeconds;
			// Binds P1 and P2 to the node IDs and P3 to the threshold, in argument order.
			IDictionary<string, object> parameters = GetQueryParameters(node1Id, node2Id, calculationFrequency);
			// Keys are direction strings such as 5-7, and the HAVING clause keeps only the l2 and
			// l3 layers. Outdated is a text column holding either true or an empty string. Unlike
			// GetConnectionBetweenNodes, this query does not exclude rows where a node maps to
			// itself.
			List<MappedNodes> nodes = GetQueryResults<MappedNodes>(@"SELECT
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
	          HAVING Layer_Type IN ('l2','l3')", parameters).ToList();

			// With no rows, an empty sequence is returned in place of the empty list.
			if (!nodes.Any())
			{
				return Enumerable.Empty<MappedNodes>();
			}

			return nodes;
		}

		/// <summary>
		/// Finds CDP entries for IP addresses that the whole table reports under more than one
		/// distinct DeviceId. It limits them to addresses where some DeviceId and one of the two
		/// nodes' SysName values are prefixes of each other in either direction: DeviceId sw1 and
		/// SysName sw1-core match in the second form. Every entry for those IPs is returned,
		/// whichever node reported it. A node with no row or a null SysName adds no matches,
		/// because LIKE against NULL is never true.
		/// </summary>
		public IEnumerable<NodesCiscoCdpEntry> GetCdpDuplicatesInNodeCiscoCdpEntriesTable(int node1Id, int node2Id)
		{
			return GetQueryResults<NodesCiscoCdpEntry>(
				@"DECLARE @SysName_1 NVARCHAR(255);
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
              ON ncce.IpAddress = dup.IpAddress", GetQueryParameters(node1Id, node2Id));
		}

		/// <summary>
		/// Returns every poller of the listed L2, CDP, LLDP and STP types attached to either node,
		/// with disabled ones included and carrying their Enabled value. NetObjectID is compared
		/// directly with the node IDs.
		/// </summary>
		public IEnumerable<TopologyPoller> GetL2TopologyPollers(int node1Id, int node2Id)
		{
			return GetData<TopologyPoller>(node1Id, node2Id,
				@"SELECT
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
               AND NetObjectID IN (@P1, @P2)");
		}

		/// <summary>
		/// Same shape as the L2 poller query, restricted to the three IP-routing poller types.
		/// </summary>
		public IEnumerable<TopologyPoller> GetL3TopologyPollers(int node1Id, int node2Id)
		{
			return GetData<TopologyPoller>(node1Id, node2Id,
				@"SELECT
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
                 )");
		}

		/// <summary>
		/// Returns LLDP neighbour entries held by either node, with match flags. The remote port ID
		/// is tried as an interface index and as an interface name; TRY_CAST yields NULL for
		/// non-numeric text, so that index join simply finds nothing. COALESCE builds
		/// TargetInterfaceType from the index match first, then the name match. The source
		/// interface type comes from the local port read as an ifIndex, otherwise through
		/// NodePortInterfaceMap. IsRemoteSysNameValid needs a name longer than one character.
		/// Source-side joins are not filtered by the pair because they already require the
		/// reporting node.
		/// </summary>
		public IEnumerable<LldpTopologyDataRecord> GetLldpConnectionInformation(int node1Id, int node2Id)
		{
			return GetData<LldpTopologyDataRecord>(node1Id, node2Id,
				@"SELECT DISTINCT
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
                    AND (targetNodeIpAddressesByRemotePort.NodeID IN (@P1, @P2) OR targetNodeIpAddressesByRemotePort.NodeID IS NULL)");
		}

		private IEnumerable<T> GetData<T>(int node1Id, int node2Id, string query)
			where T : class, new()
		{
			return GetQueryResults<T>(query, GetQueryParameters(node1Id, node2Id));
		}

		/// <summary>
		/// Names parameters by position, so the values 5, 7 and 1800.0 become P1=5, P2=7 and
		/// P3=1800.0. A null array yields an empty dictionary.
		/// </summary>
		private IDictionary<string, object> GetQueryParameters(params object[] values)
		{
			values = values ?? Array.Empty<object>();
			var parameters = new Dictionary<string, object>();
			// Each name is built from the dictionary's count before its Add, so the first value
			// gets P1; null values are stored as DBNull.Value.
			values.ForEach(p => parameters.Add($"P{parameters.Count + 1}", p ?? DBNull.Value));

			return parameters;
		}

		/// <summary>
		/// Do not use JsonSerializer.DeserializeObject(reader.ToString()) - it can crash with OutOfMemoryException if there are a huge amount of records in queried table
		/// </summary>
		private IEnumerable<T> GetQueryResults<T>(string query, IDictionary<string, object> parameters)
			where T : class, new()
		{
			IEnumerable<T> queryResults = Enumerable.Empty<T>();
			parameters = parameters ?? new Dictionary<string, object>();

			using (SqlCommand command = SqlHelper.GetTextCommand(query))
			{
				// Null values map to DBNull.Value so the parameter is sent as SQL NULL, and
				// SqlParameter infers the SQL type from each value.
				SqlParameter[] queryParameters = parameters.Select(p => new SqlParameter(p.Key, p.Value ?? DBNull.Value)).ToArray();
				command.Parameters.AddRange(queryParameters);

				// The reader is fully read into a list before the two using blocks dispose it and
				// the command, so the returned sequence does not depend on the reader.
				using(IDataReader reader = SqlHelper.ExecuteReader(command))
				{
					queryResults = ToList<T>(reader);
				}
			}

			return queryResults;
		}

		/// <summary>
		/// DataTable.Load pulls every row into memory. Json.NET writes the table as an array of
		/// objects keyed by column name, with DBNull written as null, then reads it back into T by
		/// matching property names case-insensitively. Columns with no matching property are
		/// ignored, and properties with no column keep their defaults.
		/// </summary>
		private IEnumerable<T> ToList<T>(IDataReader reader)
			where T : class, new()
		{
			var tableCdp = new DataTable();
			tableCdp.Load(reader);

			return JsonConvert.DeserializeObject<List<T>>(JsonConvert.SerializeObject(tableCdp));
		}
	}
}
