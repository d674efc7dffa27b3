/*
 * Reads and writes rows of the NodeVlans table as NodeVlan models. Both read methods fill models
 * through EntityHydrator: one reads the whole table, and the other joins to Nodes to keep only
 * rows whose node has the given engine ID. Insert replaces a node's VLAN rows in two steps. It
 * first deletes every row with the given node ID, then bulk-copies the supplied items through a
 * column-mapping data reader. The delete and the bulk copy run as separate commands.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.DALs
{

    public class NodeVlanDAL : INodeVlanDAL
    {
        /// <summary>
        /// Insert runs this before the bulk copy, so the node's existing rows are replaced rather
        /// than appended to.
        /// </summary>
        private const string VlanDeleteSql = "DELETE [NodeVlans] WHERE [NodeID]=@NodeID";

        /// <summary>
        /// Implementation of <see cref="ValteMex.Orion.Core.Common.DALs.INodeVlanDAL"/>
        /// </summary>
        public IList<NodeVlan> GetAllNodeVlans()
        {
            return EntityHydrator.PopulateCollectionFromSql<NodeVlan>("SELECT * FROM [dbo].[NodeVlans]");
        }

        /// <summary>
        /// Implementation of <see cref="ValteMex.Orion.Core.Common.DALs.INodeVlanDAL"/>
        /// </summary>
        public IList<NodeVlan> GetNodeVlansByEngine(int engineId)
        {
            // WITH (NOLOCK) reads Nodes without taking shared locks, so the join can see
            // uncommitted node rows.
            using (SqlCommand command = new SqlCommand(
                @"SELECT m.* 
                    FROM [dbo].[NodeVlans] m
                    JOIN [dbo].[Nodes] n WITH (NOLOCK) ON m.NodeID = n.NodeID
                    WHERE n.EngineID = @engineId"))
            {
                command.Parameters.AddWithValue("engineId", engineId);
                return EntityHydrator.PopulateCollectionFromSqlCommand<NodeVlan>(command);
            }
        }

        /// <summary>
        /// Implementation of <see cref="ValteMex.Orion.Core.Common.DALs.INodeVlanDAL"/>
        /// </summary>
        public void Insert(IEnumerable<NodeVlan> items, int nodeId)
        {
            // Checked before the delete, so a null list throws and leaves the node's existing rows
            // in place.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            using (SqlCommand deleteCommand = SqlHelper.GetTextCommand(VlanDeleteSql))
            {
                deleteCommand.Parameters.AddWithValue("NodeID", nodeId);
                SqlHelper.ExecuteNonQuery(deleteCommand);
            }

            // Each column value is read from the item itself, so the NodeID written is each item's
            // NodeId, not the nodeId argument. An empty list leaves the node with no rows once the
            // delete has run.
            using (IDataReader reader = new EnumerableDataReader<NodeVlan>(
                new SinglePropertyAccessor<NodeVlan>()
                    .AddColumn("NodeID", n => n.NodeId)
                    .AddColumn("VlanId", n => n.VlanId)
                    .AddColumn("VlanName", n => n.VlanName)
                    .AddColumn("VlanIfIndex", n => n.VlanIfIndex)
                    .AddColumn("VlanStatus", n => n.VlanStatus)
                    .AddColumn("VlanTag", n => n.VlanTag),
                items))
            {
                SqlHelper.ExecuteBulkCopy("NodeVlans", reader, SqlBulkCopyOptions.Default);
            }
        }
    }
}
