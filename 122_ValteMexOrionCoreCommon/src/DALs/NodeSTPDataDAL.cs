/*
 * Reads every stored spanning-tree port row, joined to its STP record and owning node, and maps
 * each row to a NodeSpanningTreePortEntry. Nodes whose IP_Address equals
 * DynamicIpHelper.InvalidDynamicIP are excluded. As in the layer-2 reader, a count query with the
 * same joins and filter runs first and only sizes the list. Unlike that reader, no row is dropped
 * after it is read.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.Server;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using System.Data.SqlClient;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class NodeSTPDataDAL
    {
        /// <summary>
        /// Each PortItems row becomes one entry, so a bridge with many ports yields many entries
        /// carrying the same NodeID and BridgeID.
        /// </summary>
        private const string NodeSTPSqlQuery = @"
SELECT stpr.NodeID, stpr.BridgeID, p.[PortID], p.[DesignatedBridge], p.[DesignatedPort], p.[DesignatedRoot], p.[IsEnabled], p.[PortState]
FROM [PortItems] AS p WITH (NOLOCK)
INNER JOIN [STPRecords] AS stpr WITH(NOLOCK) ON p.STPRecordID = stpr.ID
INNER JOIN Nodes as n  WITH(NOLOCK) ON n.NodeID = stpr.NodeID
WHERE n.IP_Address<>@ip";
        /// <summary>
        /// Must keep the same joins and WHERE clause as NodeSTPSqlQuery for the capacity to match
        /// the row count.
        /// </summary>
        private const string CountQuery =
@"SELECT COUNT(*)
FROM [PortItems] AS p WITH (NOLOCK)
INNER JOIN [STPRecords] AS stpr WITH(NOLOCK) ON p.STPRecordID = stpr.ID
INNER JOIN Nodes as n  WITH(NOLOCK) ON n.NodeID = stpr.NodeID
WHERE n.IP_Address<>@ip";
       
       public IList<NodeSpanningTreePortEntry> GetAllStroredStpEntries()
       {
           int count;
           using(SqlCommand cmd = SqlHelper.GetTextCommand(CountQuery))
           {
               cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
               count = (int) SqlHelper.ExecuteScalar(cmd);
           }
           // Capacity hint only; the list still grows if the second query returns more rows than
           // were counted.
           var result = new List<NodeSpanningTreePortEntry>(count);
           using (SqlCommand cmd = SqlHelper.GetTextCommand(NodeSTPSqlQuery))
           {
               cmd.Parameters.AddWithValue("ip", DynamicIpHelper.InvalidDynamicIP);
               using (var reader = SqlHelper.ExecuteReader(cmd))
               {
                   while (reader.Read())
                   {
                       // PortID is stored in Port, and IsEnabled in PortEnable; the designated
                       // bridge, port and root are kept as strings.
                       result.Add(new NodeSpanningTreePortEntry()
                       {
                           NodeID = DatabaseFunctions.GetInt32(reader, "NodeID"),
                           BridgeId = DatabaseFunctions.GetString(reader, "BridgeID"),
                           Port = DatabaseFunctions.GetInt32(reader, "PortID"),
                           PortDesignatedBridge = DatabaseFunctions.GetString(reader, "DesignatedBridge"),
                           PortDesignatedPort = DatabaseFunctions.GetString(reader, "DesignatedPort"),
                           PortDesignatedRoot = DatabaseFunctions.GetString(reader, "DesignatedRoot"),
                           PortEnable = DatabaseFunctions.GetBoolean(reader, "IsEnabled"),
                           PortState = DatabaseFunctions.GetInt32(reader, "PortState"),
                       });
                   }
               }
           }
           return result;
       }
    }
}
