/*
 * Reads and rewrites rows of the NodeVlans table, one row per VLAN on a node. The two read methods
 * hand SQL to EntityHydrator to build NodeVlan objects, either for every row or for the nodes of
 * one engine. Insert replaces a node's rows by deleting them by node ID and then bulk-copying the
 * new items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Topology.Common.Models;

using Strings = ValteMex.Topology.Common.Strings;

namespace ValteMex.Topology.Common.DAL
{
    public class NodeVlanDAL : INodeVlanDAL
    {
        private const string VlanDeleteSql = @"DELETE [NodeVlans] WHERE [NodeID]=@NodeID";
        
        public IList<NodeVlan> GetAllNodeVlans()
        {
            // Reads the whole table with no filter and no lock hint.
            return EntityHydrator.PopulateCollectionFromSql<NodeVlan>("SELECT * FROM [dbo].[NodeVlans]");
        }

        public IList<NodeVlan> GetNodeVlansByEngine(int engineId)
        {
            // The NOLOCK hint applies only to the Nodes side of the join.
            using (var sqlCommand = new SqlCommand("SELECT m.* FROM [dbo].[NodeVlans] m " +
                                                    "JOIN [dbo].[Nodes] n WITH (NOLOCK) ON m.NodeID = n.NodeID " +
                                                    "WHERE n.EngineID = @engineId"))
            {
                sqlCommand.Parameters.AddWithValue("engineId", engineId);
                return EntityHydrator.PopulateCollectionFromSqlCommand<NodeVlan>(sqlCommand);
            }

        }

        public void Insert(IEnumerable<NodeVlan> items, int nodeId)
        {
            // As in the port map, the null check comes before the delete, and each inserted row
            // takes NodeID from the item's NodeId rather than from nodeId.
            if (items == null)
                throw new ArgumentNullException("items");
            using (SqlCommand cmd = SqlHelper.GetTextCommand(VlanDeleteSql))
            {
                cmd.Parameters.AddWithValue("NodeID", nodeId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
            using (IDataReader dr = new EnumerableDataReader<NodeVlan>(new SinglePropertyAccessor<NodeVlan>()
                .AddColumn("NodeID", n => n.NodeId)
                .AddColumn("VlanId", n => n.VlanId)
                .AddColumn("VlanName", n => n.VlanName)
                .AddColumn("VlanIfIndex", n => n.VlanIfIndex)
                .AddColumn("VlanStatus", n => n.VlanStatus)
                .AddColumn("VlanTag", n => n.VlanTag),
                items))
            {
                SqlHelper.ExecuteBulkCopy("NodeVlans", dr, SqlBulkCopyOptions.Default);
            }
        }
    }
}
