/*
 * Loads IP routing table entries for all nodes by joining Nodes with NodeL3RoutingData. The only
 * filter is that the node's IP_Address differs from DynamicIpHelper.InvalidDynamicIP.
 * GetAllRoutingData runs a COUNT over the same join to size the list. It then reads every route
 * row and pairs the node's parsed IP address with a NodeL3RouterEntry whose Ip-prefixed properties
 * take the route columns.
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
    public class NodeRoutingDataDAL
    {
        private const string NodeRoutingSqlQuery = @"SELECT n.IP_Address, r.NextHopAddress, r.RouteDestination, r.RouteIfIndex, r.RouteMask, r.RouteType, r.NodeID FROM Nodes as n WITH (NOLOCK)
INNER JOIN NodeL3RoutingData AS r WITH(NOLOCK) ON n.NodeID = r.NodeID
WHERE n.IP_Address<>@ip";

        /// <summary>
        /// Must keep the same join and WHERE as NodeRoutingSqlQuery so the count it yields matches
        /// the rows read.
        /// </summary>
        private const string CountQuery = @"SELECT COUNT(*) FROM Nodes as n WITH (NOLOCK)
INNER JOIN NodeL3RoutingData AS r WITH(NOLOCK) ON n.NodeID = r.NodeID
WHERE n.IP_Address<>@ip";

        /// <summary>
        /// Method to retrieve ip routing entries of all nodes from database.
        /// </summary>
        /// <returns>List of node IP addresses paired with their routing entries.</returns>
        public IList<Tuple<IPAddress, NodeL3RouterEntry>> GetAllRoutingData()
        {
            int count;
            using (SqlCommand cmd = SqlHelper.GetTextCommand(CountQuery))
            {
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
                
                var result = SqlHelper.ExecuteScalar(cmd);
                
                // SQL Server returns COUNT(*) as an int, matching the unboxing cast; since the two
                // reads are separate and unlocked, the count is only a starting capacity.
                count = (int)result;
            }

            var entries = new List<Tuple<IPAddress, NodeL3RouterEntry>>(count);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(NodeRoutingSqlQuery))
            {
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);

                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        IPAddress address;
                        
                        // Rows whose node IP_Address cannot be parsed are skipped, so the result
                        // can hold fewer entries than the count.
                        if (IPAddress.TryParse(reader.GetString("IP_Address"), out address))
                        {
                            // Route destination, next hop and mask stay strings exactly as stored;
                            // only the node address is parsed.
                            var sqlRouteEntry = new NodeL3RouterEntry
                                                                             {
                                                                                 IpRouteNextHop = reader.GetString("NextHopAddress"),
                                                                                 IpRouteDest = reader.GetString("RouteDestination"),
                                                                                 IpRouteIfIndex = reader.GetInt32("RouteIfIndex"),
                                                                                 IpRouteMask = reader.GetString("RouteMask"),
                                                                                 IpRouteType = reader.GetInt32("RouteType"),
                                                                                 NodeID = reader.GetInt32("NodeID")
                                                                             };

                            entries.Add(new Tuple<IPAddress, NodeL3RouterEntry>(address, sqlRouteEntry));
                        }
                    }
                }
            }

            return entries;
        }
    }
}
