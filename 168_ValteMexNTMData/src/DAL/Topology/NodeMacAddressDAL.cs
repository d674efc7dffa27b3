/*
 * Reads and writes rows of the NodeMACAddresses table, and maps each row to or from a
 * NodeMACAddress holding a node id, a MAC string and a DateTime. Every public method calls
 * InitValidator before using the inherited sqlHelper and provider. Storing first drops repeated
 * node and MAC pairs from the input, then inserts the remaining entries in one call with a shared
 * parameter set. Reading covers either the whole table or a set of node ids, and removal works per
 * node or for the whole table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Data.DAL.Topology
{
    /// <summary>
    /// Handles node mac address related to all operations
    /// </summary>
    public class NodeMacAddressDAL : DirectDatabaseAccessorBase, IMacDataAccessor
    {
        /// <summary>
        /// Getting all node mac addresses that were already discovered
        /// </summary>
        /// <returns>List of node mac addresses</returns>
        public List<NodeMACAddress> GetAllNodeMacAddresses()
        {
            this.InitValidator();
            // Only the three mapped columns are selected. Field<int> and Field<DateTime> throw on
            // a database null, while a null MAC becomes null.
            return
                this.sqlHelper.ExecuteDataTable("SELECT NodeID,MAC,DateTime FROM [NodeMACAddresses]").AsEnumerable()
                    .Select(
                        t =>
                            new NodeMACAddress(t.Field<int>("NodeID"), t.Field<string>("MAC"),
                                t.Field<DateTime>("DateTime"))).ToList();
        }

        /// <summary>
        /// Storation of node mac address
        /// </summary>
        /// <param name="items">Values to store</param>
        public void StoreMACAddresses(List<NodeMACAddress> items)
        {
            this.InitValidator();
            // A null list throws, while an empty list returns without touching the database.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (items.Count == 0)
            {
                return;
            }

            DbParameter nodeIdParameter = this.provider.ProvideDbParameter("NodeId", DbType.Int32);
            // The MAC parameter is sized at 100, smaller than the 255 used for strings in the L3
            // and LLDP stores.
            DbParameter macParameter = this.provider.ProvideNoValueDbParameter("MAC", DbType.String, 100);
            DbParameter dateTimeParameter = this.provider.ProvideDbParameter("DateTime", DbType.DateTime);

            // Keeps the first entry for each NodeId and MAC pair, comparing MACs with
            // case-sensitive string equality, and drops later repeats together with their
            // DateTime. For example, (1, "AA", t1), (1, "AA", t2), (2, "AA", t3) store only (1,
            // "AA", t1) and (2, "AA", t3). Only the input list is checked, not rows already in the
            // table.
            var uniqueItems = new List<NodeMACAddress>();
            foreach (var nodeMACAddress in items)
            {
                if (!uniqueItems.Any(address => address.NodeId == nodeMACAddress.NodeId && address.MAC == nodeMACAddress.MAC))
                {
                    uniqueItems.Add(nodeMACAddress);
                }
            }

            // The values follow the parameter list order: node id, MAC, DateTime.
            List<ArrayList> parameters = uniqueItems.Select(nodeMACAddress => new ArrayList
            {
             nodeMACAddress.NodeId, nodeMACAddress.MAC , nodeMACAddress.DateTime
            }).ToList();

            this.sqlHelper.ExecuteNonQuery(
                null,
                @"INSERT INTO [NodeMACAddresses]
            (NodeID, MAC , DateTime)
            VALUES
            (@NodeId, @MAC, @DateTime)",
                new List<DbParameter>
                {
                    nodeIdParameter,
                    macParameter,
                    dateTimeParameter
                },
                parameters);
        }

        /// <summary>
        /// Delete at node id
        /// </summary>
        /// <param name="nodeId">Node id</param>
        public void DeleteByNodeId(int nodeId)
        {
            this.InitValidator();

            // Removes every MAC row of the given node.
            const string deleteQuery = "DELETE FROM NodeMACAddresses WHERE NodeID = @nodeId";

            this.sqlHelper.ExecuteNonQuery(null, deleteQuery,
                this.provider.ProvideDbParameter("@nodeId", DbType.Int32, nodeId));
        }

        /// <summary>
        /// Fetch all mac addresses by nodes
        /// </summary>
        /// <param name="ids">Node Ids</param>
        /// <returns>Detected mac addresses for Ids</returns>
        public List<NodeMACAddress> FetchAllByNodeIds(int[] ids)
        {
            this.InitValidator();

            List<NodeMACAddress> items = new List<NodeMACAddress>();
            // This guard is needed because Remove(0, 2) on an empty aggregate would throw.
            if (ids == null || ids.Length == 0)
            {
                return items;
            }

            // For example, ids {1, 2, 3} give ", 1, 2, 3", and the query ends with NodeID in (1,
            // 2, 3).
            string sqlInClause
                = ids.Aggregate(string.Empty, (current, id) => current + string.Format(", {0}", id));

            string query = string.Format("SELECT * FROM [NodeMACAddresses] WHERE NodeID in ({0})", sqlInClause.Remove(0, 2));
            DataTable data = this.sqlHelper.ExecuteDataTable(query);

            // All three columns are cast directly, so a null in any of them throws
            // InvalidCastException.
            items.AddRange(data.Rows.Cast<DataRow>()
                .Select(
                    row =>
                        new NodeMACAddress((int) row["NodeID"], (string) row["MAC"],
                            (DateTime) row["DateTime"])));

            return items;
        }

        /// <summary>
        /// Clear all node mac addresses
        /// </summary>
        public void Clear()
        {
            this.InitValidator();

            // Deletes every row of the table in one statement with no parameters.
            this.sqlHelper.ExecuteNonQuery("DELETE FROM [NodeMACAddresses]");
        }
    }
}
