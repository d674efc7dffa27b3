/*
 * Reads and writes rows of the NodeLldpEntries table, and maps each row to or from an LldpEntry.
 * An entry holds a node id, a local port number, a remote interface index and four remote strings:
 * port id, port description, system name and IP address. Every public method calls InitValidator
 * before running SQL through the inherited sqlHelper and provider. Storing builds one shared
 * parameter set and one value list per entry for a single insert call, and removal works per node
 * or for the whole table. The two readers differ in which rows they filter out and in how database
 * nulls become strings.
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
    /// Handles node LLDP entries related to all operations
    /// </summary>
    public class NodeLldpEntriesDAL : DirectDatabaseAccessorBase, ILldpDataAccessor
    {
        /// <summary>
        /// Getting all node LLDP connections that were already discovered
        /// </summary>
        /// <returns>List of node lldp entries</returns>
        public List<LldpEntry> GetAllNodeLldpConnections()
        {
            this.InitValidator();
            // Only rows with a non-null, non-zero LocalPortNumber and a non-null, non-empty
            // RemoteSystemName are returned, and FetchAllByNodeIds applies neither filter.
            // Field<int> throws if NodeID, LocalPortNumber or RemoteIfIndex is null, while a null
            // string column maps to null.
            return
                this.sqlHelper.ExecuteDataTable(@"
SELECT * FROM [NodeLldpEntries]
WHERE [LocalPortNumber] IS NOT NULL AND [LocalPortNumber] <> 0
    AND [RemoteSystemName] IS NOT NULL AND length([RemoteSystemName]) > 0").AsEnumerable()
                    .Select(
                        t =>
                            new LldpEntry(t.Field<int>("NodeID"), t.Field<int>("LocalPortNumber"),
                                t.Field<int>("RemoteIfIndex"), t.Field<string>("RemotePortId"),
                                t.Field<string>("RemotePortDescription"),
                                t.Field<string>("RemoteSystemName"), t.Field<string>("RemoteIpAddress"))).ToList();
        }

        /// <summary>
        /// Storation of node lldp addresses
        /// </summary>
        /// <param name="items">Values to store</param>
        public void StoreConnections(List<LldpEntry> items)
        {
            this.InitValidator();
            // A null list throws, while an empty list returns without any database call.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (items.Count == 0)
            {
                return;
            }

            // The parameters carry no values here, and each gets its per-row value from the
            // entry's ArrayList. The four string parameters are sized at 255.
            DbParameter nodeIdParameter = this.provider.ProvideDbParameter("NodeId", DbType.Int32);
            DbParameter localPortNumberParameter = this.provider.ProvideDbParameter("LocalPortNumber", DbType.Int32);
            DbParameter remotePortIdParameter = this.provider.ProvideNoValueDbParameter("RemotePortId", DbType.String, 255);
            DbParameter remotePortDescriptionParameter = this.provider.ProvideNoValueDbParameter("RemotePortDescription", DbType.String, 255);
            DbParameter remoteSystemNameParameter = this.provider.ProvideNoValueDbParameter("RemoteSystemName", DbType.String, 255);
            DbParameter remoteIpAddressParameter = this.provider.ProvideNoValueDbParameter("RemoteIpAddress", DbType.String, 255);
            DbParameter remoteIfIndexParameter = this.provider.ProvideDbParameter("RemoteIfIndex", DbType.Int32);

            // The values follow the order of the parameter list passed below: node id, local port,
            // remote interface index, remote IP, port description, port id, system name. That
            // order differs from the column order in the INSERT text, so keep the value list and
            // the parameter list matched. Only the four strings go through GetValueOrDBNull, and
            // the three integers are passed directly.
            List<ArrayList> parameters = items.Select(lldpEntry => new ArrayList
            {
                lldpEntry.NodeId, lldpEntry.LocalPortNumber, lldpEntry.RemoteIfIndex,GetValueOrDBNull(lldpEntry.RemoteIpAddress),
                    GetValueOrDBNull(lldpEntry.RemotePortDescription), GetValueOrDBNull(lldpEntry.RemotePortId), GetValueOrDBNull(lldpEntry.RemoteSystemName)
            }).ToList();

            // All entries go through this one call, whose first argument is null.
            this.sqlHelper.ExecuteNonQuery(
                null,
                @"INSERT INTO [NodeLldpEntries]
            (NodeID, LocalPortNumber , RemotePortId, RemotePortDescription , RemoteSystemName, RemoteIpAddress, RemoteIfIndex)
            VALUES
            (@NodeId, @LocalPortNumber, @RemotePortId ,@RemotePortDescription, @RemoteSystemName, @RemoteIpAddress, @RemoteIfIndex)",
                new List<DbParameter>
                {
                    nodeIdParameter,
                    localPortNumberParameter,
                    remoteIfIndexParameter,
                    remoteIpAddressParameter,
                    remotePortDescriptionParameter,
                    remotePortIdParameter,
                    remoteSystemNameParameter
                },
                parameters);
        }

        /// <summary>
        /// Fetch all lldp entries by nodes
        /// </summary>
        /// <param name="ids">Node Ids</param>
        /// <returns>Detected lldp entries for Ids</returns>
        public List<LldpEntry> FetchAllByNodeIds(int[] ids)
        {
            this.InitValidator();

            List<LldpEntry> items = new List<LldpEntry>();
            // This guard is needed because Remove(0, 2) on an empty aggregate would throw.
            if (ids == null || ids.Length == 0)
            {
                return items;
            }

            // For ids {5} the aggregate is ", 5", so the query ends with NodeId in (5).
            string sqlInClause
                = ids.Aggregate(string.Empty, (current, id) => current + string.Format(", {0}", id));

            string query = string.Format("SELECT * FROM [NodeLldpEntries] WHERE NodeId in ({0})", sqlInClause.Remove(0, 2));
            // The integer columns of this result are cast directly below, so a null NodeId,
            // LocalPortNumber or RemoteIfIndex in any selected row throws InvalidCastException.
            DataTable data = this.sqlHelper.ExecuteDataTable(query);

            // Only RemoteIpAddress is mapped from a database null to an empty string.
            // The other string columns become null when the database value is null.
            items.AddRange(data.Rows.Cast<DataRow>()
                .Select(row => new LldpEntry((int)row["NodeId"], (int)row["LocalPortNumber"], (int)row["RemoteIfIndex"], row["RemotePortID"] as string,
                    row["RemotePortDescription"] as string, row["RemoteSystemName"] as string, row["RemoteIpAddress"].Equals(DBNull.Value) ? string.Empty : (string)row["RemoteIpAddress"])));

            return items;
        }

        /// <summary>
        /// Delete at node id
        /// </summary>
        /// <param name="nodeId">Node id</param>
        public void DeleteByNodeId(int nodeId)
        {
            this.InitValidator();

            // Removes every LLDP entry of the node, and the parameter name "@nodeId" matches this
            // placeholder.
            const string deleteQuery = "DELETE FROM NodeLldpEntries WHERE NodeId = @nodeId";

            this.sqlHelper.ExecuteNonQuery(null, deleteQuery,
                this.provider.ProvideDbParameter("@nodeId", DbType.Int32, nodeId));
        }

        /// <summary>
        /// Clear all node lldp entries
        /// </summary>
        public void Clear()
        {
            this.InitValidator();

            // Deletes every row of the table in one statement with no parameters.
            this.sqlHelper.ExecuteNonQuery("DELETE FROM [NodeLldpEntries]");
        }
    }
}
