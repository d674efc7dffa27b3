/*
 * Reads and rewrites rows of the NodePortInterfaceMap table, which ties a node's ports to
 * interface indexes, VLAN IDs and port types. GetAllNodePortToInterfaceForTopology first counts
 * matching rows to size its list. It then reads the same join of Nodes and mappings and pairs each
 * row with its node's parsed IP address. Insert replaces a node's rows: it deletes them by node ID
 * and then bulk-copies the new items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Topology.Common.Models;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Topology.Common.Models.Enums;

using Strings = ValteMex.Topology.Common.Strings;

namespace ValteMex.Topology.Common.DAL
{
    public class NodePortInterfaceMapDAL : INodePortInterfaceMapDAL
    {
        private const string PortmapDeleteSql = @"DELETE [NodePortInterfaceMap] WHERE [NodeID]=@NodeID";

        private const string PortSqlQuery =
            @"
SELECT * FROM [dbo].[NodePortInterfaceMap] WITH (NOLOCK)
WHERE [PortID] IS NOT NULL AND [PortID] <> 0
    AND [IfIndex] IS NOT NULL AND [IfIndex] <> 0";

        private const string PortsSqlQueryByEngineId =
            @"
SELECT m.* FROM [dbo].[NodePortInterfaceMap] m WITH (NOLOCK)
    JOIN [dbo].[Nodes] n WITH (NOLOCK) ON m.NodeID = n.NodeID 
WHERE n.EngineID = @engineId
    AND [PortID] IS NOT NULL AND [PortID] <> 0
    AND [IfIndex] IS NOT NULL AND [IfIndex] <> 0";

        private const string TopologyPortToInterfaceQuery =
            @"SELECT n.IP_Address, p2i.IfIndex, p2i.PortID, p2i.PortType, p2i.VlanId, p2i.NodeID FROM Nodes AS n WITH(NOLOCK)
INNER JOIN NodePortInterfaceMap AS p2i WITH (NOLOCK) ON p2i.NodeID = n.NodeID
WHERE [PortID] IS NOT NULL AND [PortID] <> 0 AND [IfIndex] IS NOT NULL AND [IfIndex] <> 0 AND n.IP_Address<>@ip";

        /// <summary>
        /// Uses the same join and filters as TopologyPortToInterfaceQuery, so it counts the rows
        /// that query would return at that moment.
        /// </summary>
        private const string CountQuery =
            @"
SELECT COUNT(*) FROM Nodes AS n WITH(NOLOCK)
INNER JOIN NodePortInterfaceMap AS p2i WITH (NOLOCK) ON p2i.NodeID = n.NodeID
WHERE [PortID] IS NOT NULL AND [PortID] <> 0 AND [IfIndex] IS NOT NULL AND [IfIndex] <> 0 AND [IfIndex] <> 0 AND n.IP_Address<>@ip";

        public IList<Tuple<IPAddress, NodePortInterfaceMap>> GetAllNodePortToInterfaceForTopology()
        {
            int totalRows;
            using (SqlCommand cmd = SqlHelper.GetTextCommand(CountQuery))
            {
                // Both commands bind the same invalid dynamic IP marker, so nodes whose address
                // equals it are left out of both the count and the read.
                cmd.Parameters.AddWithValue("ip", global::ValteMex.Orion.Core.Common.DALs.DynamicIpHelper.InvalidDynamicIP);
                totalRows = (int)SqlHelper.ExecuteScalar(cmd);
            }

            // The count only sets the list's starting capacity. Rows whose IP fails to parse are
            // counted but not added, and the list still grows if rows appear between the two
            // queries. For example, 120 counted rows with 3 unparseable addresses give capacity
            // 120 and 117 entries.
            var result = new List<Tuple<IPAddress, NodePortInterfaceMap>>(totalRows);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(TopologyPortToInterfaceQuery))
            {
                cmd.Parameters.AddWithValue("ip", global::ValteMex.Orion.Core.Common.DALs.DynamicIpHelper.InvalidDynamicIP);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        IPAddress ipAddress;
                        // Rows whose IP_Address text does not parse as an IPv4 or IPv6 address are
                        // skipped without error.
                        if (IPAddress.TryParse(reader.GetString("IP_Address"), out ipAddress))
                        {
                            // PortType is read as a byte and cast to VlanPortType, so a stored 2
                            // becomes Trunk. VlanId is read as a nullable value.
                            result.Add(new Tuple<IPAddress, NodePortInterfaceMap>(ipAddress,
                                new NodePortInterfaceMap
                                {
                                    IfIndex = reader.GetInt32("IfIndex"),
                                    PortID = reader.GetInt32("PortID"),
                                    PortType = (VlanPortType) reader.GetByte("PortType"),
                                    VlanId = reader.GetNullableInt32("VlanId"),
                                    NodeID = reader.GetInt32("NodeID")
                                }));
                        }
                    }
                }
            }
            return result;
        }

        public void Insert(IEnumerable<NodePortInterfaceMap> items, int nodeId)
        {
            // The null check runs before the delete, so a null argument leaves the node's existing
            // rows in place.
            if (items == null)
                throw new ArgumentNullException("items");
            // Removing all of the node's rows first makes Insert a replacement, not an append. An
            // empty sequence still runs this delete.
            using (SqlCommand cmd = SqlHelper.GetTextCommand(PortmapDeleteSql))
            {
                cmd.Parameters.AddWithValue("NodeID", nodeId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
            // Every column value comes from the item, including NodeID, so the delete only covers
            // earlier rows for nodeId, whatever NodeID the new items hold.
            using (IDataReader dr = new EnumerableDataReader<NodePortInterfaceMap>(new SinglePropertyAccessor<NodePortInterfaceMap>()
                .AddColumn("NodeID", n => n.NodeID)
                .AddColumn("PortID", n => n.PortID)
                .AddColumn("IfIndex", n => n.IfIndex)
                .AddColumn("VlanId", n => n.VlanId)
                .AddColumn("PortType", n => n.PortType),
                items))
            {
                SqlHelper.ExecuteBulkCopy("NodePortInterfaceMap", dr, SqlBulkCopyOptions.Default);
            }
        }
    }
}
