/*
 * Reads, replaces and inserts rows of the TopologyData table, working per data-source node.
 * UpdateTopologyData groups the incoming rows by DataSourceNodeID, deletes each node's stored rows
 * and passes the group to the bulk Insert. That Insert first tries one bulk copy through
 * InsertPure. If the bulk copy raises SQL error 2627, which the code logs as a primary-key
 * failure, it inserts the same rows one at a time. Each single-row insert logs and skips its own
 * 2627 failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Data;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class TopologyDataDAL
    {
        /// <summary>
        /// Shared by all instances; it only records the duplicate-key failures that the insert
        /// paths swallow.
        /// </summary>
        private static readonly Log _log = new Log();

        public IList<TopologyData> GetAllTopologyData()
        {
            // Returns every row in the table with no filter; the hydrator maps each column onto
            // the TopologyData property of the same name.
            return EntityHydrator.PopulateCollectionFromSql<TopologyData>(@"SELECT * FROM [dbo].[TopologyData]");
        }

        public IList<TopologyData> GetTopologyDataForDataSourceNode(int nodeId)
        {
            using (var cmd = new SqlCommand(@"SELECT * FROM [dbo].[TopologyData] WHERE DataSourceNodeID = @nodeId"))
            {
                cmd.Parameters.AddWithValue("nodeId", nodeId);

                return EntityHydrator.PopulateCollectionFromSqlCommand<TopologyData>(cmd);
            }
        }

        /// <summary>
        /// Removes every row reported by this node; UpdateTopologyData calls it before writing that
        /// node's new rows.
        /// </summary>
        public void DeleteTopologyDataForDataSourceNode(int nodeId)
        {
            using (var cmd = new SqlCommand(@"DELETE [dbo].[TopologyData] WHERE DataSourceNodeID = @nodeId"))
            {
                cmd.Parameters.AddWithValue("nodeId", nodeId);

                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Example: rows for nodes 5, 5, 7 give the nodes 5 and 7. Node 5's stored rows are deleted
        /// and its two new rows inserted, then node 7 is handled the same way. Nodes absent from
        /// the list keep their rows.
        /// </summary>
        public void UpdateTopologyData(List<TopologyData> list)
        {
            var nodes = list.Select(l => l.DataSourceNodeID).Distinct();

            foreach (int node in nodes)
            {
                // Where is lazy, so the filter runs when Insert enumerates the chunk, and again if
                // Insert falls back to single-row inserts.
                IEnumerable<TopologyData> chunk = list.Where(l => l.DataSourceNodeID == node);
                // Deleting first means the node's stored set is replaced, not merged, by the
                // chunk.
                DeleteTopologyDataForDataSourceNode(node);
                Insert(chunk);
            }
        }

        public void Insert(TopologyData topologyData)
        {
            // A null item is ignored rather than raising an error.
            if (topologyData != null)
            {
                var sql = @"INSERT INTO [dbo].[Topologydata] VALUES (@DiscoveryProfileID, @SourceNodeID, @SourceInterfaceID, @MappedNodeID, @MappedInterfaceID, @SrcType, @DestType, @DataSourceNodeID, @LastUpdateUtc)";

                using (var command = SqlHelper.GetTextCommand(sql))
                {
                    // Boxing a nullable int with no value gives null, so ?? sends DBNull and the
                    // column is stored as NULL.
                    command.Parameters.Add("@DiscoveryProfileID", SqlDbType.Int).Value = (object)topologyData.DiscoveryProfileID ?? DBNull.Value;
                    command.Parameters.Add("@SourceNodeID", SqlDbType.Int).Value = topologyData.SourceNodeID;
                    command.Parameters.Add("@SourceInterfaceID", SqlDbType.Int).Value = (object)topologyData.SourceInterfaceID ?? DBNull.Value;
                    command.Parameters.Add("@MappedNodeID", SqlDbType.Int).Value = topologyData.MappedNodeID;
                    command.Parameters.Add("@MappedInterfaceID", SqlDbType.Int).Value = (object)topologyData.MappedInterfaceID ?? DBNull.Value;
                    command.Parameters.Add("@SrcType", SqlDbType.NVarChar).Value = topologyData.SrcType;
                    command.Parameters.Add("@DestType", SqlDbType.NVarChar).Value = topologyData.DestType;
                    command.Parameters.Add("@DataSourceNodeID", SqlDbType.Int).Value = topologyData.DataSourceNodeID;
                    // Each single-row insert takes its own timestamp, unlike InsertPure, which
                    // shares one value across the batch.
                    command.Parameters.Add("@LastUpdateUtc", SqlDbType.DateTime).Value = DateTime.UtcNow;

                    try
                    {
                        SqlHelper.ExecuteNonQuery(command);
                    }
                    catch (SqlException ex)
                    {
                        // Only error 2627 is absorbed; every other SQL error propagates to the
                        // caller.
                        if (ex.Number != 2627) throw;

                        _log.ErrorFormat("Skipping record because of duplicity: {0}", Serializer.ToXmlString(topologyData));
                    }
                }
            }
        }

        /// <summary>
        /// When the bulk copy hits a duplicate key, every item is inserted one by one. Duplicates
        /// are then logged and skipped individually, so the other rows are still written.
        /// </summary>
        public void Insert(IEnumerable<TopologyData> items)
        {
            bool clearOnInsert = false;

            try
            {
                InsertPure(items);
            }
            catch (SqlException ex)
            {
                if (ex.Number == 2627)
                {
                    clearOnInsert = true;
                    _log.Error("Bulk insert failed on PRIMARY_KEY check");
                }
                else throw;
            }

            if (clearOnInsert)
                foreach (var topologyData in items)
                {
                    Insert(topologyData);
                }
        }

        public void InsertPure(IEnumerable<TopologyData> items)
        {
            // Captured once, so every row in this bulk copy gets the same LastUpdateUtc.
            var now = DateTime.UtcNow;

            using (var dr = new EnumerableDataReader<TopologyData>(new SinglePropertyAccessor<TopologyData>()
                .AddColumn("DiscoveryProfileID", n => n.DiscoveryProfileID)
                .AddColumn("SourceNodeID", n => n.SourceNodeID)
                .AddColumn("SourceInterfaceID", n => n.SourceInterfaceID.HasValue ? n.SourceInterfaceID.Value : null)
                .AddColumn("MappedNodeID", n => n.MappedNodeID)
                .AddColumn("MappedInterfaceID", n => n.MappedInterfaceID.HasValue ? n.MappedInterfaceID.Value : null)
                .AddColumn("SrcType", n => n.SrcType)
                .AddColumn("DestType", n => n.DestType)
                .AddColumn("DataSourceNodeID", n => n.DataSourceNodeID)
                .AddColumn("LastUpdateUtc", new SinglePropertyAccessor<TopologyData>.SinglePropertyAcccessorConvert(n => now))
                ,items))
            {
                // CheckConstraints makes the bulk copy enforce table constraints, so a duplicate
                // key raises the SqlException that Insert catches.
                SqlHelper.ExecuteBulkCopy("TopologyData", dr, SqlBulkCopyOptions.CheckConstraints);
            }
        }
    }
}
