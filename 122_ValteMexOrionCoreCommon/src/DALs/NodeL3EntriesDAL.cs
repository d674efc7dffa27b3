/*
 * Loads ARP-style layer 3 entries for all nodes by joining distinct Nodes rows with filtered
 * NodeL3Entries rows, leaving out nodes whose IP_Address equals DynamicIpHelper.InvalidDynamicIP.
 * GetAllNodeL3Entries runs two statements in order. First a COUNT over exactly the same join and
 * filters sizes the result list, then the row query is read through a data reader. Each row
 * becomes a pair of the node's parsed IP address and a NodeL3Entry.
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
    public class NodeL3EntriesDAL
    {
        /// <summary>
        /// Must keep the same subqueries and WHERE clauses as NodeL3SqlQuery, otherwise the
        /// capacity it yields no longer matches the rows read.
        /// </summary>
        private const string CountQuery = 
			"SELECT COUNT(*) FROM\r\n" +
			"(SELECT DISTINCT NodeID, [SysName], IP_Address FROM [dbo].[Nodes] WITH (NOLOCK) WHERE IP_Address<>@ip) AS nn\r\n" + 
			"INNER JOIN\r\n" +
			"(\r\n" +
			"SELECT * FROM [dbo].[NodeL3Entries] WITH (NOLOCK)\r\n" +
			"WHERE [Type] <> 2\r\n" +
			"    AND [MACAddress] IS NOT NULL AND LEN([MACAddress]) > 0 AND [MACAddress] <> '000000000000'\r\n" +
			"    AND [IfIndex] IS NOT NULL AND [IfIndex] <> 0\r\n" + 
			"    AND [IPAddress] IS NOT NULL AND LEN([IPAddress]) > 0\r\n" + 
			"    ) AS arp \r\n" + 
			"    ON nn.NodeID = arp.NodeID";

        /// <summary>
        /// Keeps only entries whose Type is not 2, whose MACAddress is non-empty and not all zeros,
        /// whose IfIndex is non-zero and whose IPAddress is non-empty; every column read below is
        /// listed in this SELECT.
        /// </summary>
        private const string NodeL3SqlQuery = 
			"\r\nSELECT nn.IP_Address, arp.IPAddress, arp.IfIndex, arp.MACAddress, arp.Type, nn.NodeID FROM\r\n" + 
			"(SELECT DISTINCT NodeID, [SysName], IP_Address FROM [dbo].[Nodes] WITH (NOLOCK) WHERE IP_Address<>@ip) AS nn\r\n" +
			"INNER JOIN\r\n" +
			"(\r\n" +
			"SELECT * FROM [dbo].[NodeL3Entries] WITH (NOLOCK)\r\n" +
			"WHERE [Type] <> 2\r\n" +
			"    AND [MACAddress] IS NOT NULL AND LEN([MACAddress]) > 0 AND [MACAddress] <> '000000000000'\r\n" +
			"    AND [IfIndex] IS NOT NULL AND [IfIndex] <> 0\r\n" + 
			"    AND [IPAddress] IS NOT NULL AND LEN([IPAddress]) > 0\r\n" + 
			"    ) AS arp \r\n" + 
			"    ON nn.NodeID = arp.NodeID";

        /// <summary>
        /// Method to retrieve ARP (L3) entries of all nodes from database.
        /// </summary>
        /// <returns>List of node IP addresses paired with their L3 entries.</returns>
        public IList<Tuple<IPAddress, NodeL3Entry>> GetAllNodeL3Entries()
        {
            int count;
            using (SqlCommand cmd = SqlHelper.GetTextCommand(CountQuery))
            {
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

                var result = SqlHelper.ExecuteScalar(cmd);
                
                // SQL Server returns COUNT(*) as an int, so the unboxing cast matches; the two
                // queries run separately without locks, so rows may change in between and the
                // count acts only as a capacity hint.
                count = (int)result;
            }

            var res = new List<Tuple<IPAddress, NodeL3Entry>>(count);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(NodeL3SqlQuery))
            {
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        IPAddress address;
                        // Rows whose node IP_Address does not parse as an IPv4 or IPv6 address are
                        // skipped without logging, so the list can be shorter than the count.
                        if (IPAddress.TryParse(reader.GetString("IP_Address"), out address))
                        {
                            var s = new NodeL3Entry
                                                               {
                                                                   IfIndex = reader.GetInt32("IfIndex"),
                                                                   MACAddress = reader.GetString("MACAddress"),
                                                                   Type = reader.GetInt32("Type"),
                                                                   IPAddress = reader.GetString("IPAddress"),
                                                                   NodeID = reader.GetInt32("NodeID")
                                                               };
                            res.Add(new Tuple<IPAddress, NodeL3Entry>(address, s));
                        }
                    }
                }
            }

            return res;
        }
    }
}
