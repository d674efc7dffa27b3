/*
 * Reads and rewrites rows of the NodePortInterfaceMap table, which tie a node's port ID to an
 * interface index, VLAN and port type. The topology read first counts matching rows to size its
 * list, then streams the joined node and map rows, keeping only rows whose IP address parses.
 * Insert deletes the node's existing rows before bulk-copying the new set, so it replaces rather
 * than appends. Every read query drops rows whose PortID or IfIndex is null or zero, and the
 * topology queries also exclude nodes whose address equals DynamicIpHelper.InvalidDynamicIP.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;

using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    [Obsolete("Topology componetization cleanup, moved to Topology package")]
    public class NodePortInterfaceMapDAL : INodePortInterfaceMapDAL
    {
        private const string PortmapDeleteSql = "DELETE [NodePortInterfaceMap] WHERE [NodeID]=@NodeID";
		
        /// <summary>
        /// WITH (NOLOCK) reads without taking shared locks, so results may include uncommitted
        /// rows.
        /// </summary>
        private const string PortSqlQuery = @"
SELECT * FROM [dbo].[NodePortInterfaceMap] WITH (NOLOCK)
WHERE [PortID] IS NOT NULL AND [PortID] <> 0
    AND [IfIndex] IS NOT NULL AND [IfIndex] <> 0";
		
        private const string PortsSqlQueryByEngineId = @"
SELECT m.* FROM [dbo].[NodePortInterfaceMap] m WITH (NOLOCK)
    JOIN [dbo].[Nodes] n WITH (NOLOCK) ON m.NodeID = n.NodeID 
WHERE n.EngineID = @engineId
    AND [PortID] IS NOT NULL AND [PortID] <> 0
    AND [IfIndex] IS NOT NULL AND [IfIndex] <> 0";
		
        private const string TopologyPortToInterfaceQuery = @"SELECT n.IP_Address, p2i.IfIndex, p2i.PortID, p2i.PortType, p2i.VlanId, p2i.NodeID FROM Nodes AS n WITH(NOLOCK)
INNER JOIN NodePortInterfaceMap AS p2i WITH (NOLOCK) ON p2i.NodeID = n.NodeID
WHERE [PortID] IS NOT NULL AND [PortID] <> 0 AND [IfIndex] IS NOT NULL AND [IfIndex] <> 0 AND n.IP_Address<>@ip";
		
        /// <summary>
        /// Applies the same join and filters as TopologyPortToInterfaceQuery, so its count matches
        /// that query's row count when the data has not changed in between.
        /// </summary>
        private const string CountQuery = @"
SELECT COUNT(*) FROM Nodes AS n WITH(NOLOCK)
INNER JOIN NodePortInterfaceMap AS p2i WITH (NOLOCK) ON p2i.NodeID = n.NodeID
WHERE [PortID] IS NOT NULL AND [PortID] <> 0 AND [IfIndex] IS NOT NULL AND [IfIndex] <> 0 AND [IfIndex] <> 0 AND n.IP_Address<>@ip";

        public IList<Tuple<IPAddress, NodePortInterfaceMap>> GetAllNodePortToInterfaceForTopology()
        {
            int count;
            using (var command = SqlHelper.GetTextCommand(CountQuery))
            {
                command.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
                // The count only sets the list's initial capacity, so a change in rows between the
                // two queries affects sizing, not the result.
                count = (int)SqlHelper.ExecuteScalar(command);
            }

            var items = new List<Tuple<IPAddress, NodePortInterfaceMap>>(count);
            using (var command = SqlHelper.GetTextCommand(TopologyPortToInterfaceQuery))
            {
                command.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
                using (var reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        IPAddress IP;
                        // Rows whose IP_Address does not parse are skipped without error, so the
                        // list can end up with fewer items than count.
                        if (IPAddress.TryParse(DatabaseFunctions.GetString(reader, "IP_Address"), out IP))
                        {
                            items.Add(new Tuple<IPAddress, NodePortInterfaceMap>(
                                 IP,
                                 new NodePortInterfaceMap
                                 {
                                     IfIndex = DatabaseFunctions.GetInt32(reader, "IfIndex"),
                                     PortID = DatabaseFunctions.GetInt32(reader, "PortID"),
                                     PortType = (ValteMex.Orion.Core.Models.Enums.VlanPortType)DatabaseFunctions.GetByte(reader, "PortType"),
                                     VlanId = DatabaseFunctions.GetNullableInt32(reader, "VlanId"),
                                     NodeID = DatabaseFunctions.GetInt32(reader, "NodeID")
                                 }
                            ));
                        }
                    }
                }
            }
            return items;
        }

        [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
        public IList<NodePortInterfaceMap> GetAllNodePortInterfaceMaps()
        {
            return EntityHydrator.PopulateCollectionFromSql<NodePortInterfaceMap>(PortSqlQuery);
        }

        [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
        public IList<NodePortInterfaceMap> GetNodePortInterfaceMapsByEngine(int engineId)
        {
            using (var cmd = new SqlCommand(PortsSqlQueryByEngineId))
            {
                cmd.Parameters.AddWithValue("engineId", engineId);
                return EntityHydrator.PopulateCollectionFromSqlCommand<NodePortInterfaceMap>(cmd);
            }
        }

        public void Insert(IEnumerable<NodePortInterfaceMap> items, int nodeId)
        {
            // The null check runs before the delete, so a null argument leaves the node's existing
            // rows untouched; an empty sequence still deletes them and inserts nothing.
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // The delete must run before the bulk copy; otherwise the node's old rows would remain
            // alongside the new ones.
            using (var cmd = SqlHelper.GetTextCommand(PortmapDeleteSql))
            {
                cmd.Parameters.AddWithValue("NodeID", nodeId);
                SqlHelper.ExecuteNonQuery(cmd);
            }

            // Maps model properties to destination columns by name; the NodeID written comes from
            // each item, not from the nodeId argument.
            var accessor = new SinglePropertyAccessor<NodePortInterfaceMap>()
                .AddColumn("NodeID", n => n.NodeID)
                .AddColumn("PortID", n => n.PortID)
                .AddColumn("IfIndex", n => n.IfIndex)
                .AddColumn("VlanId", n => n.VlanId)
                .AddColumn("PortType", n => n.PortType);

            // The reader pulls items from the sequence as the bulk copy consumes rows.
            using (var reader = new EnumerableDataReader<NodePortInterfaceMap>(accessor, items))
            {
                SqlHelper.ExecuteBulkCopy("NodePortInterfaceMap", reader, SqlBulkCopyOptions.Default);
            }
        }
    }
}
