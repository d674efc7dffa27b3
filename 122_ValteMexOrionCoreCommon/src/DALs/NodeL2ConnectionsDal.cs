/*
 * Loads layer-2 connection rows together with the IP address of the node that owns them. It skips
 * rows whose Status is 2, rows whose MACAddress is null, empty or the literal '000000000000', and
 * nodes whose IP_Address equals DynamicIpHelper.InvalidDynamicIP. A count query runs first only to
 * size the result list. The row query with the same filter then fills it.
 */
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using ValteMex.Orion.Core.Common.Models;
using System;
namespace ValteMex.Orion.Core.Common.DALs
{
    public class NodeL2ConnectionsDal
    {
        /// <summary>
        /// The WHERE clause must stay identical to CountQuery, because that query's result is used
        /// as the list capacity for these rows.
        /// </summary>
        private const string NodeL2SqlQuery = @"SELECT n.IP_Address, l2.MACAddress, l2.PortID, l2.[Status], l2.VlanId, l2.NodeID FROM Nodes AS n WITH (NOLOCK)
INNER JOIN NodeL2Connections AS l2 WITH (NOLOCK) ON l2.NodeID = n.NodeID
WHERE l2.[Status] <> 2 AND l2.[MACAddress] IS NOT NULL AND LEN(l2.[MACAddress]) > 0 AND l2.[MACAddress] <> '000000000000' AND n.IP_Address<>@ip";
        /// <summary>
        /// Same joins and filter as NodeL2SqlQuery, returning only the number of matching rows.
        /// </summary>
        private const string CountQuery = @"SELECT count(*) FROM Nodes AS n WITH (NOLOCK)
INNER JOIN NodeL2Connections AS l2 WITH (NOLOCK) ON l2.NodeID = n.NodeID
WHERE l2.[Status] <> 2 AND l2.[MACAddress] IS NOT NULL AND LEN(l2.[MACAddress]) > 0 AND l2.[MACAddress] <> '000000000000' AND n.IP_Address<>@ip";

        /// <summary>
        /// Pairs each parsed node IP with a NodeL2Connection built from one row, keeping the
        /// database's row order; returns an empty list when nothing matches.
        /// </summary>
        public IList<Tuple<IPAddress, NodeL2Connection>> GetAllNodeL2Connections()
        {
            int count;
            using (SqlCommand cmd = SqlHelper.GetTextCommand(CountQuery))
            {
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
                // COUNT(*) yields an SQL int, so the boxed scalar unboxes directly to int.
                count = (int)SqlHelper.ExecuteScalar(cmd);
            }

            // The count is only an initial capacity, so rows added or removed between the two
            // reads do not limit or pad the result.
            var result = new List<Tuple<IPAddress, NodeL2Connection>>(count);
            using (SqlCommand cmd = SqlHelper.GetTextCommand(NodeL2SqlQuery))
            {
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        IPAddress ipAddress;
                        if (IPAddress.TryParse(DatabaseFunctions.GetString(reader, "IP_Address"), out ipAddress))
                        {
                            result.Add(new Tuple<IPAddress, NodeL2Connection>(ipAddress, new NodeL2Connection()
                            {
                                MACAddress = DatabaseFunctions.GetString(reader, "MACAddress"),
                                PortID = DatabaseFunctions.GetInt32(reader, "PortID"),
                                Status = DatabaseFunctions.GetInt32(reader, "Status"),
                                VlanId = DatabaseFunctions.GetInt32(reader, "VlanId"),
                                NodeID = DatabaseFunctions.GetInt32(reader, "NodeID")
                            }));
                        }
                    }
                }
            }
            return result;
        }
    }
}
