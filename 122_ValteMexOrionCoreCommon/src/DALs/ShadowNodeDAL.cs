/*
 * Reads and writes rows of the ShadowNodes table, keyed by NodeID and mapped to the ShadowNode
 * model. GetNode returns the matching rows hydrated into a list. InsertOrUpdateNode inserts a node
 * when its NodeID is absent and updates it otherwise. DeleteShadowNodes empties the whole table.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Common.Net;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class ShadowNodeDAL
    {
        public static IList<ShadowNode> GetNode(int nodeId)
        {
            using (SqlCommand node = new SqlCommand("SELECT * FROM [dbo].[ShadowNodes] WHERE NodeID = @nodeId"))
            {
                node.Parameters.AddWithValue("nodeId", nodeId);

                // EntityHydrator turns every row matching the NodeID into a ShadowNode, so the
                // caller receives a list rather than a single node.
                return EntityHydrator.PopulateCollectionFromSqlCommand<ShadowNode>(node);
            }
        }

        public static int InsertOrUpdateNode(ShadowNode node)
        {
            // Both branches write the same five columns, so the stored values are the same whether
            // the node was new or already present.
            using (SqlCommand command = SqlHelper.GetTextCommand(@"
            IF NOT EXISTS (SELECT * FROM ShadowNodes WHERE NodeID = @NodeID)
            BEGIN 
                INSERT INTO [ShadowNodes]
                ([NodeId]
                ,[IPAddress]
                ,[NodeName]
                ,[MACAddress]
		        ,[IPAddressGUID]		        
                )
            VALUES
                (@NodeID
                ,@IP_Address
                ,@NodeName
		        ,@MACAddress
		        ,@IPAddressGUID                
                );  
            END
            ELSE
            BEGIN
               UPDATE [ShadowNodes]
               SET [NodeId] = @NodeID
                  ,[IPAddress] = @IP_Address	
                  ,[NodeName] = @NodeName              
                  ,[MACAddress] = @MACAddress
                  ,[IPAddressGUID] = @IPAddressGUID
            WHERE [NodeID] = @NodeID
            END"))
            {
                command.Parameters.Add("@NodeID", SqlDbType.Int).Value = node.ID;
                // The IP address is stored as the string from ToStringIp, while IPAddressIPv6 goes
                // into the uniqueidentifier column.
                command.Parameters.Add("@IP_Address", SqlDbType.NVarChar).Value = node.IpAddress.ToStringIp();
                command.Parameters.Add("@IPAddressGUID", SqlDbType.UniqueIdentifier).Value = node.IPAddressIPv6;
                // A null name or MAC address is stored as an empty string rather than NULL.
                command.Parameters.Add("@NodeName", SqlDbType.NVarChar).Value = node.NodeName ?? string.Empty;
                command.Parameters.Add("@MACAddress", SqlDbType.NVarChar).Value = node.MacAddress ?? string.Empty;

                // Returns whatever count SqlHelper.ExecuteNonQuery reports for the batch.
                return SqlHelper.ExecuteNonQuery(command);
            }
        }

        public static void DeleteShadowNodes()
        {
            // TRUNCATE removes every row in one statement, with no filter on NodeID.
            using (SqlCommand command = SqlHelper.GetTextCommand("Truncate Table ShadowNodes"))
            {
                SqlHelper.ExecuteNonQuery(command);
            }
        }
    }
}
