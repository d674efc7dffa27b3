/*
 * Loads LLDP neighbour entries for all nodes by joining Nodes with NodeLLDPEntries. It keeps rows
 * with a non-zero LocalPortNumber and a non-empty RemoteSystemName and drops nodes whose
 * IP_Address equals DynamicIpHelper.InvalidDynamicIP. GetAllNodeLldpConnections first runs a COUNT
 * with the same join and filter to size the list. It then reads the rows and pairs each node's
 * parsed IP address with a NodeLldpEntry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class NodeLldpEntriesDAL
    {
        private const string NodeLldpSqlQuery = @"
SELECT n.IP_Address, lldp.LocalPortNumber, lldp.RemotePortId, lldp.RemotePortDescription, lldp.RemoteSystemName, lldp.RemoteIpAddress, lldp.RemoteIfIndex, lldp.NodeID FROM Nodes AS n WITH(NOLOCK)
INNER JOIN NodeLLDPEntries as lldp WITH (NOLOCK) ON n.NodeID = lldp.NodeID
WHERE [LocalPortNumber] IS NOT NULL AND [LocalPortNumber] <> 0 AND [RemoteSystemName] IS NOT NULL AND LEN([RemoteSystemName]) > 0 AND n.IP_Address<>@ip";

        /// <summary>
        /// Shares its FROM and WHERE text with NodeLldpSqlQuery; both must change together for the
        /// count to match the rows read.
        /// </summary>
        private const string CountQuery = @"
SELECT COUNT(*) FROM Nodes AS n WITH(NOLOCK)
INNER JOIN NodeLLDPEntries as lldp WITH (NOLOCK) ON n.NodeID = lldp.NodeID
WHERE [LocalPortNumber] IS NOT NULL AND [LocalPortNumber] <> 0 AND [RemoteSystemName] IS NOT NULL AND LEN([RemoteSystemName]) > 0 AND n.IP_Address<>@ip";

        /// <summary>
        /// Method to retrieve LLDP connections of all nodes from database.
        /// </summary>
        /// <returns>List of node IP addresses paired with their LLDP entries.</returns>
        public IList<Tuple<IPAddress, NodeLldpEntry>> GetAllNodeLldpConnections()
        {
            int count;
            using (SqlCommand cmd = SqlHelper.GetTextCommand(CountQuery))
            {
                // The same parameter name and value go to both statements so that they filter the
                // same nodes.
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

                var result = SqlHelper.ExecuteScalar(cmd);

                // COUNT(*) is an int in SQL Server, which the unboxing cast relies on; the count
                // only sets the initial capacity, since rows can change between the two unlocked
                // reads.
                count = (int)result;
            }

            var entries = new List<Tuple<IPAddress, NodeLldpEntry>>(count);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(NodeLldpSqlQuery))
            {
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        IPAddress address;
                        
                        // A node IP_Address that fails to parse drops the row without logging, so
                        // fewer entries than the count can come back.
                        if (IPAddress.TryParse(reader.GetString("IP_Address"), out address))
                        {
                            // Only LocalPortNumber and RemoteSystemName are constrained by the
                            // query; the other remote columns are read as they are stored.
                            var sqlRouteEntry = new NodeLldpEntry
                                                                           {
                                                                               LocalPortNumber = reader.GetInt32("LocalPortNumber"),
                                                                               RemotePortId = reader.GetString("RemotePortId"),
                                                                               RemotePortDescription = reader.GetString("RemotePortDescription"),
                                                                               RemoteSystemName = reader.GetString("RemoteSystemName"),
                                                                               RemoteIpAddress = reader.GetString("RemoteIpAddress"),
                                                                               RemoteIfIndex = reader.GetInt32("RemoteIfIndex"),
                                                                               NodeID = reader.GetInt32("NodeID")
                                                                           };

                            entries.Add(new Tuple<IPAddress, NodeLldpEntry>(address, sqlRouteEntry));
                        }
                    }
                }
            }

            return entries;
        }
    }
}
