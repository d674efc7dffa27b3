/*
 * Reads CDP neighbor entries joined to the Nodes rows that own them, and pairs each entry with
 * that node's parsed IP_Address. A count query runs first to size the result list, then the row
 * query is read to the end. Both queries drop entries with a null or zero IfIndex or an empty
 * DeviceId or DevicePort. They also drop nodes whose address equals
 * DynamicIpHelper.InvalidDynamicIP, which is passed as @ip. Rows whose node address does not parse
 * are skipped, so the list can hold fewer items than the count.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Collections.Generic;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.DALs
{
    /// <summary>
    /// DO NOT DELETE THIS CLASS!!
    /// THIS CLASS IS NEEDED WHEN NODE IS REMOVED ON INVENTORY TASK AND WE NEED IP_ADDRESS OF THEIR NEIGHBORS.
    /// </summary>
    public class NodeCiscoCdpEntriesDAL
    {
        /// <summary>
        /// The NOLOCK hints let the read see uncommitted rows, and the address returned first is
        /// the one from the Nodes table, not the CDP entry's own IpAddress column.
        /// </summary>
        private const string NodeCdpSqlQuery = @"
SELECT n.IP_Address, cdp.IfIndex, cdp.CacheAddressType, cdp.DeviceId, cdp.DevicePort,cdp.NodeID,cdp.IpAddress FROM Nodes AS n WITH (NOLOCK)
INNER JOIN NodeCiscoCDPEntries AS cdp WITH (NOLOCK) ON n.NodeID = cdp.NodeID
WHERE [IfIndex] IS NOT NULL AND [IfIndex] <> 0 AND [DeviceId] IS NOT NULL AND LEN([DeviceId]) > 0 AND [DevicePort] IS NOT NULL AND LEN([DevicePort]) > 0 AND n.IP_Address<>@ip";

        /// <summary>
        /// Keep this WHERE clause identical to NodeCdpSqlQuery so the count matches the rows read;
        /// the count is only used as initial capacity, so a mismatch costs reallocation, not wrong
        /// results.
        /// </summary>
        private const string CountQuery = @"SELECT COUNT(*) FROM Nodes AS n WITH (NOLOCK)
INNER JOIN NodeCiscoCDPEntries AS cdp WITH (NOLOCK) ON n.NodeID = cdp.NodeID
WHERE [IfIndex] IS NOT NULL AND [IfIndex] <> 0 AND [DeviceId] IS NOT NULL AND LEN([DeviceId]) > 0 AND [DevicePort] IS NOT NULL AND LEN([DevicePort]) > 0 AND n.IP_Address<>@ip";

        /// <summary>
        /// Should be used wit Task: Remove Node After Loss of Response
        /// Returns IPAddress of neighbor and NodeCdpEntry
        /// </summary>
        public IList<Tuple<IPAddress, NodeCiscoCdpEntry>> GetAllNodeCdpEntries()
        {
            // The two commands run separately, so rows added or removed between them only make the
            // capacity inexact.
            int count;
            using (SqlCommand cmd = SqlHelper.GetTextCommand(CountQuery))
            {
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
                // The cast relies on COUNT(*) coming back as a SQL int, which maps to Int32.
                count = (int)SqlHelper.ExecuteScalar(cmd);
            }

            List<Tuple<IPAddress, NodeCiscoCdpEntry>> nodeCdpEntries
                = new List<Tuple<IPAddress, NodeCiscoCdpEntry>>(count);

            using (SqlCommand cmd = SqlHelper.GetTextCommand(NodeCdpSqlQuery))
            {
                cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        IPAddress address;

                        // IPAddress.TryParse accepts IPv4 and IPv6 text; a row with any other
                        // value is skipped without logging.
                        if (IPAddress.TryParse(reader.GetString("IP_Address"), out address))
                        {
                            nodeCdpEntries.Add(
                                new Tuple<IPAddress, NodeCiscoCdpEntry>(
                                    address,
                                    new NodeCiscoCdpEntry
                                        {
                                            IfIndex = reader.GetInt32("IfIndex"),
                                            CacheAddressType = reader.GetInt32("CacheAddressType"),
                                            DeviceId = reader.GetString("DeviceId"),
                                            DevicePort = reader.GetString("DevicePort"),
                                            NodeID = reader.GetInt32("NodeID"),
                                            IpAddress = reader.GetString("IpAddress")
                                        })
                                );
                        }
                    }
                }
            }

            return nodeCdpEntries;
        }
    }
}
