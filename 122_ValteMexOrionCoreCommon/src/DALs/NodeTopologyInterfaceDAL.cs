/*
 * Reads network-interface rows for topology from SQL Server, but only when the "Orion.Interfaces"
 * package is installed. GetAllNodeInterfaces runs a count query to size its list, then reads
 * joined interface, node and port-map rows by hand and pairs each with its node's parsed IP
 * address. The other three methods hand a command to EntityHydrator, which maps the selected
 * columns onto NodeTopologyInterface. The by-engine method runs a second query that totals each
 * interface's L2, CDP and LLDP neighbours and adds those totals to the matching interfaces. When
 * the package is absent, GetAllNodeInterfaces and GetNodeInterfacesByEngine return empty lists,
 * while GetNodeInterfaces and GetAllInterfaces return null.
 */
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.PackageManager;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class NodeTopologyInterfaceDAL
    {
        const string InterfaceSelect = @"
SELECT DISTINCT i.NodeID, n.[SysName], n.IP_Address, i.InterfaceID, pMap.PortID, i.InterfaceIndex, i.InterfaceName, i.IfName,
	i.InterfaceAlias, i.PhysicalAddress, i.InterfaceType
FROM [dbo].[Interfaces] i  WITH (NOLOCK)
LEFT OUTER JOIN [dbo].[NodePortInterfaceMap] pMap ON pMap.IfIndex = i.InterfaceIndex AND pMap.NodeID = i.NodeID
JOIN [dbo].[Nodes] n WITH (NOLOCK) ON i.NodeID = n.NodeID 
WHERE n.IP_Address<>@ip";

        /// <summary>
        /// This query selects constant columns, '' for SysName and 0 for PortID, in place of
        /// joining Nodes and the port map, so hydrated objects carry those fixed values.
        /// </summary>
        const string NodeInterfacesSelect = @"
SELECT DISTINCT i.NodeID, '' as [SysName], i.InterfaceID, 0 AS PortID, i.InterfaceIndex, i.InterfaceName, i.IfName,
	i.InterfaceAlias, i.PhysicalAddress, i.InterfaceType
FROM [dbo].[Interfaces] i  WITH (NOLOCK)
    Where i.NodeID=@nodeId";
        
        const string AllInterfacesSelect = @"
SELECT DISTINCT i.NodeID, '' as [SysName], i.InterfaceID, 0 AS PortID, i.InterfaceIndex, i.InterfaceName, i.IfName,
	i.InterfaceAlias, i.PhysicalAddress, i.InterfaceType
FROM [dbo].[Interfaces] i  WITH (NOLOCK)";

        /// <summary>
        /// The GROUP BY lists every selected column, so it removes the same duplicates as DISTINCT.
        /// An interface mapped to several PortIDs still yields one row per PortID.
        /// </summary>
        const string InterfaceSelectByEngine = @"
SELECT DISTINCT i.NodeID, n.[SysName], i.InterfaceID, pMap.PortID, i.InterfaceIndex, i.InterfaceName, i.IfName,
	i.InterfaceAlias, i.PhysicalAddress, i.InterfaceType
FROM [dbo].[Interfaces] i WITH (NOLOCK)
    LEFT OUTER JOIN [dbo].[NodePortInterfaceMap] pMap ON pMap.IfIndex = i.InterfaceIndex AND pMap.NodeID = i.NodeID
    JOIN [dbo].[Nodes] n WITH (NOLOCK) ON i.NodeID = n.NodeID
WHERE n.EngineID = @engineId
GROUP BY i.NodeID, n.[SysName], i.InterfaceID, pMap.PortID, i.InterfaceIndex, i.InterfaceName, i.IfName,
	i.InterfaceAlias, i.PhysicalAddress, i.InterfaceType";

        /// <summary>
        /// This query has the same joins and filter as InterfaceSelect but counts joined rows
        /// before any DISTINCT. Its result is used only as the list's initial capacity, so it may
        /// differ from the number of rows read.
        /// </summary>
        const string CountQuery = @"SELECT DISTINCT Count(*) FROM [dbo].[Interfaces] i  WITH (NOLOCK)
LEFT OUTER JOIN [dbo].[NodePortInterfaceMap] pMap ON pMap.IfIndex = i.InterfaceIndex AND pMap.NodeID = i.NodeID
JOIN [dbo].[Nodes] n WITH (NOLOCK) ON i.NodeID = n.NodeID 
WHERE n.IP_Address<>@ip";

        /// <summary>
        /// Each branch counts distinct neighbours per interface from one source: MAC addresses seen
        /// on the mapped L2 port, CDP DeviceId+DevicePort pairs, and LLDP
        /// RemoteSystemName+RemotePortId pairs. UNION ALL keeps all three rows, and the outer SUM
        /// adds them. For example, 3 MACs, 1 CDP entry and 1 LLDP entry give 5. Inner joins mean an
        /// interface with no neighbours gets no row at all.
        /// </summary>
        const string InterfaceConnectionCountSqlByEngine = @"SELECT a.InterfaceID, SUM(a.ConnectionCount) AS ConnectionCount FROM
(
SELECT DISTINCT i.InterfaceID, 
	 COUNT(DISTINCT l2.MACAddress) AS ConnectionCount 
FROM [dbo].[Interfaces] i WITH (NOLOCK)
    JOIN [dbo].[NodePortInterfaceMap] pMap ON pMap.IfIndex = i.InterfaceIndex AND pMap.NodeID = i.NodeID
    JOIN [dbo].[NodeL2Connections] l2 ON i.NodeID = l2.NodeID AND l2.PortID = pMap.PortID
    JOIN [dbo].[Nodes] n  WITH (NOLOCK)ON i.NodeID = n.NodeID
WHERE n.EngineID = @engineId
GROUP BY i.InterfaceID
UNION ALL
SELECT DISTINCT i.InterfaceID,
	COUNT(DISTINCT cdp.DeviceId + cdp.DevicePort) AS ConnectionCount 
FROM [dbo].[Interfaces] i WITH (NOLOCK) 
    JOIN [dbo].[NodeCiscoCdpEntries] cdp ON i.NodeID = cdp.NodeID AND cdp.IfIndex = i.InterfaceIndex
    JOIN [dbo].[Nodes] n  WITH (NOLOCK)ON i.NodeID = n.NodeID
WHERE n.EngineID = @engineId
GROUP BY i.InterfaceID
UNION ALL
SELECT DISTINCT i.InterfaceID,
	 COUNT(DISTINCT lldp.RemoteSystemName + lldp.RemotePortId) AS ConnectionCount 
FROM [dbo].[Interfaces] i WITH (NOLOCK) 
    JOIN [dbo].[NodePortInterfaceMap] pMap ON pMap.IfIndex = i.InterfaceIndex AND pMap.NodeID = i.NodeID
    JOIN [dbo].[NodeLldpEntries] lldp ON i.NodeID = lldp.NodeID AND lldp.LocalPortNumber = pMap.PortID
    JOIN [dbo].[Nodes] n  WITH (NOLOCK)ON i.NodeID = n.NodeID
WHERE n.EngineID = @engineId
GROUP BY i.InterfaceID
) a
GROUP BY a.InterfaceID";

        public IList<Tuple<IPAddress, NodeTopologyInterface>> GetAllNodeInterfaces()
        {
            if (PackageManager.PackageManager.InstanceWithCache.IsPackageInstalled("Orion.Interfaces"))
            {
                int count;
                using (var cmd = SqlHelper.GetTextCommand(CountQuery))
                {
                    cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
                    // COUNT(*) comes back as a SQL int, so the boxed scalar unboxes directly to
                    // int.
                    count = (int)SqlHelper.ExecuteScalar(cmd);
                }

                var interfaces = new List<Tuple<IPAddress, NodeTopologyInterface>>(count);
                using (var cmd = SqlHelper.GetTextCommand(InterfaceSelect))
                {
                    cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
                    using (var reader = SqlHelper.ExecuteReader(cmd))
                    {
                        while (reader.Read())
                        {
                            IPAddress ip;
                            // A row is skipped when its IP_Address does not parse as an IPAddress,
                            // so the list can end up shorter than count.
                            if (IPAddress.TryParse(DatabaseFunctions.GetString(reader, "IP_Address"), out ip))
                            {
                                interfaces.Add(new Tuple<IPAddress, NodeTopologyInterface>(ip,
                                    new NodeTopologyInterface()
                                    {
                                        IfName = DatabaseFunctions.GetString(reader, "IfName"),
                                        InterfaceAlias = DatabaseFunctions.GetString(reader, "InterfaceAlias"),
                                        InterfaceID = DatabaseFunctions.GetInt32(reader, "InterfaceID"),
                                        InterfaceIndex = DatabaseFunctions.GetInt32(reader, "InterfaceIndex"),
                                        InterfaceName = DatabaseFunctions.GetString(reader, "InterfaceName"),
                                        InterfaceType = DatabaseFunctions.GetInt32(reader, "InterfaceType"),
                                        PhysicalAddress = DatabaseFunctions.GetString(reader, "PhysicalAddress"),
                                        PortID = DatabaseFunctions.GetInt32(reader, "PortID"),
                                        SysName = DatabaseFunctions.GetString(reader, "SysName"),
                                        NodeID = DatabaseFunctions.GetInt32(reader, "NodeID")
                                    }));
                            }
                        }
                    }
                }

                return interfaces;
            }
            // Without the package, the caller gets an empty list rather than null.
            return new List<Tuple<IPAddress, NodeTopologyInterface>>();
        }

        /// <summary>
        /// Unlike GetAllNodeInterfaces, this returns null when the package is missing, so callers
        /// must check for null.
        /// </summary>
        public IList<NodeTopologyInterface> GetNodeInterfaces(int nodeId)
        {
            if (PackageManager.PackageManager.InstanceWithCache.IsPackageInstalled("Orion.Interfaces"))
            {
                IList<NodeTopologyInterface> interfaces;
                using (var cmd = new SqlCommand(NodeInterfacesSelect))
                {
                    cmd.Parameters.AddWithValue("nodeId", nodeId);
                    interfaces = EntityHydrator.PopulateCollectionFromSqlCommand<NodeTopologyInterface>(cmd);
                }
                return interfaces;
            }
            return null;
        }
        
        public IList<NodeTopologyInterface> GetAllInterfaces()
        {
            if (PackageManager.PackageManager.InstanceWithCache.IsPackageInstalled("Orion.Interfaces"))
            {
                IList<NodeTopologyInterface> interfaces;
                using (var cmd = new SqlCommand(AllInterfacesSelect))
                {
                    interfaces = EntityHydrator.PopulateCollectionFromSqlCommand<NodeTopologyInterface>(cmd);
                }
                return interfaces;
            }
            return null;
        }

        public IList<NodeTopologyInterface> GetNodeInterfacesByEngine(int engineId)
        {
            if (PackageManager.PackageManager.InstanceWithCache.IsPackageInstalled("Orion.Interfaces"))
            {
                IList<NodeTopologyInterface> interfaces;
                using (var cmd = new SqlCommand(InterfaceSelectByEngine))
                {
                    cmd.Parameters.AddWithValue("engineId", engineId);
                    interfaces = EntityHydrator.PopulateCollectionFromSqlCommand<NodeTopologyInterface>(cmd);
                }

                Dictionary<int, int> interfaceConnectionCounts;
                using (var cmd = new SqlCommand(InterfaceConnectionCountSqlByEngine))
                {
                    cmd.Parameters.AddWithValue("engineId", engineId);
                    // ToDictionary throws on a duplicate key, and the outer GROUP BY a.InterfaceID
                    // guarantees one row per interface.
                    interfaceConnectionCounts = EntityHydrator.PopulateCollectionFromSqlCommand<InterfaceConnectionCount>(cmd).ToDictionary(i => i.InterfaceID, i => i.ConnectionCount);
                }

                int count;
                // Interfaces with no dictionary entry keep their hydrated ConnectionCount. If the
                // main query returned one interface on several rows, each of those objects
                // receives the full count.
                foreach (var iface in interfaces)
                {
                    if (interfaceConnectionCounts.TryGetValue(iface.InterfaceID, out count))
                    {
                        iface.ConnectionCount += count;
                    }
                }

                return interfaces;
            }
            return new List<NodeTopologyInterface>();
        }
    }
}
