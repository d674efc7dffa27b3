/*
 * Reads and writes rows of the NodeL3Entries table, and maps each row to or from a Layer3Entry
 * holding a node id, interface index, IP address, MAC address and type. Every public method calls
 * InitValidator first and then runs SQL through the inherited sqlHelper, using parameters built by
 * the inherited provider. Storing sends all entries through one insert call, with one shared
 * parameter set and one value list per entry. Removal works either for one node or for the whole
 * table. GetArpCacheTable returns a raw DataTable joined against DiscoveredInterfaces and filtered
 * by entry type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Data.DAL.Topology
{
    /// <summary>
    /// Handles node mac address related to all operations
    /// </summary>
    public class NodeL3EntriesDAL : DirectDatabaseAccessorBase, IArpCacheDataAccessor
    {
        /// <summary>
        /// The column order here is not the order of the parameter and value lists in
        /// StoreConnections, where Type comes before the MAC and IP values.
        /// </summary>
        private const string InsertQuery = @"INSERT INTO [NodeL3Entries]
            (NodeID, IfIndex, MACAddress, IPAddress, Type)
            VALUES
            (@NodeId, @IfIndex, @MacAddress, @IpAddress, @Type)";

        private const string DeleteQuery = "DELETE FROM NodeL3Entries WHERE NodeId = @nodeId";

        /// <summary>
        /// The inner join keeps only entries whose ifIndex matches a DiscoveredInterfaces row of
        /// the same node. The text ends inside a WHERE clause so that GetArpCacheTable can append
        /// more conditions that start with AND. Columns are aliased, so for example ifIndex comes
        /// back as InterfaceIndex.
        /// </summary>
        private const string ArpQueryBase = @"SELECT l3.NodeId AS NodeId, l3.ifIndex AS InterfaceIndex, l3.IPAddress AS IPAddress, l3.MACaddress AS MACAddress, l3.Type AS Type FROM NOdeL3Entries AS l3
JOIN DiscoveredInterfaces AS interfaces ON interfaces.interfaceIndex = l3.ifIndex AND interfaces.DiscoveredNodeID = l3.NodeId WHERE l3.NodeId = @nodeId";

        /// <summary>
        /// Only GetAllNodeL3Entries uses this, and it leaves out rows with a null or empty
        /// MACAddress. FetchAllByNodeIds applies no such filter.
        /// </summary>
        private const string SelectWithoutIncorrect
            = @"SELECT * FROM [NodeL3Entries] WHERE [MACAddress] IS NOT NULL AND length([MACAddress]) > 0";

        /// <summary>
        /// Getting all node L3 entries that were already discovered
        /// </summary>
        /// <returns>List of node L3 entries</returns>
        public List<Layer3Entry> GetAllNodeL3Entries()
        {
            this.InitValidator();
            // Field<int> throws on a database null, so NodeID, IfIndex and Type must be set in
            // every selected row. A null string column comes back as null.
            return this.sqlHelper.ExecuteDataTable(SelectWithoutIncorrect).AsEnumerable()
                .Select(t => new Layer3Entry(t.Field<int>("NodeID"), t.Field<int>("IfIndex"), t.Field<string>("IPAddress"), t.Field<string>("MACAddress"), t.Field<int>("Type"))).ToList();
        }

        /// <summary>
        /// Storation of node mac address
        /// </summary>
        /// <param name="items">Values to store</param>
        public void StoreConnections(List<Layer3Entry> items)
        {
            this.InitValidator();
            // A null list is an error, whereas an empty list returns below without touching the
            // database.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (items.Count == 0)
            {
                return;
            }

            // The parameters are created without values, because each row's values come from its
            // ArrayList. The two string parameters are sized at 255.
            DbParameter nodeIdParameter = this.provider.ProvideDbParameter("NodeId", DbType.Int32);
            DbParameter ifIndexParameter = this.provider.ProvideDbParameter("IfIndex", DbType.Int32);
            DbParameter typeParameter = this.provider.ProvideDbParameter("Type", DbType.Int32);
            DbParameter macAddressParameter = this.provider.ProvideNoValueDbParameter("MacAddress", DbType.String, 255);
            DbParameter ipAddressParameter = this.provider.ProvideNoValueDbParameter("IpAddress", DbType.String, 255);

            // Each ArrayList holds one row's values in the same order as the parameter list passed
            // below: node id, interface index, type, MAC, IP. Keep the two orders matched when
            // adding a column. Unlike the LLDP store, the strings are passed as they are, without
            // GetValueOrDBNull.
            List<ArrayList> parameters = items.Select(layer3Entry => new ArrayList
            {
             layer3Entry.NodeId, layer3Entry.InterfaceIndex , layer3Entry.Type , layer3Entry.MacAddress
                , layer3Entry.IpAddress
            }).ToList();

            // The first argument is null, and every entry goes through this single call with the
            // shared parameters.
            this.sqlHelper.ExecuteNonQuery(
                null,
                InsertQuery,
                new List<DbParameter>
                {
                    nodeIdParameter,
                    ifIndexParameter,
                    typeParameter,
                    macAddressParameter,
                    ipAddressParameter
                },
                parameters);
        }

        /// <summary>
        /// Fetch all mac addresses by nodes
        /// </summary>
        /// <param name="ids">Node Ids</param>
        /// <returns>Detected mac addresses for Ids</returns>
        public List<Layer3Entry> FetchAllByNodeIds(int[] ids)
        {
            this.InitValidator();

            List<Layer3Entry> items = new List<Layer3Entry>();
            // This check is needed before the IN clause is built, because Remove(0, 2) on an empty
            // aggregate would throw.
            if (ids == null || ids.Length == 0)
            {
                return items;
            }

            // For example, ids {3, 7} aggregate to ", 3, 7". Removing the first two characters
            // leaves "3, 7", so the query ends with NodeId in (3, 7). The ids are written into the
            // SQL text itself.
            string sqlInClause
                = ids.Aggregate(string.Empty, (current, id) => current + string.Format(", {0}", id));

            string query = string.Format("SELECT * FROM [NodeL3Entries] WHERE NodeId in ({0})", sqlInClause.Remove(0, 2));
            DataTable data = this.sqlHelper.ExecuteDataTable(query);

            // The direct (int) casts throw if NodeId, IfIndex or Type is a database null, while
            // Field<string> turns a null string column into null.
            items.AddRange(data.Rows.Cast<DataRow>()
                .Select(
                    row =>
                        new Layer3Entry((int)row["NodeId"], (int)row["IfIndex"], row.Field<string>("IPAddress"),
                            row.Field<string>("MacAddress"), (int)row["Type"])));

            return items;
        }

        /// <summary>
        /// Delete at node id
        /// </summary>
        /// <param name="nodeId">Node id</param>
        public void DeleteByNodeId(int nodeId)
        {
            this.InitValidator();
            // The parameter name "@nodeId" matches the query placeholder, and every L3 entry of
            // that node is removed.
            this.sqlHelper.ExecuteNonQuery(null, DeleteQuery, this.provider.ProvideDbParameter("@nodeId", DbType.Int32,
            nodeId));
        }

        /// <summary>
        /// Clear all node mac addresses
        /// </summary>
        public void Clear()
        {
            this.InitValidator();
            // Deletes every row of the table in one statement with no parameters.
            this.sqlHelper.ExecuteNonQuery("DELETE FROM [NodeL3Entries]");
        }

        /// <summary>
        /// Get ARP cache data with options
        /// </summary>
        /// <param name="nodeId">NodeId to get data of.</param>
        /// <param name="includeInvalid">Include invalid MAC addresess entries.</param>
        /// <param name="includeLoopBack">Include loopback entries.</param>
        /// <returns>DataTable with ARP cache data.</returns>
        public DataTable GetArpCacheTable(int nodeId, bool includeInvalid, bool includeLoopBack)
        {
            this.InitValidator();

            StringBuilder commandBuilder = new StringBuilder(ArpQueryBase);

            // When includeInvalid is false, rows whose Type is 2 are excluded.
            if (!includeInvalid)
            {
                commandBuilder.Append(" AND l3.Type <> 2");
            }

            // When includeLoopBack is false, rows whose Type is 24 are excluded. With both flags
            // false, the query gains " AND l3.Type <> 2 AND l3.Type <> 24".
            if (!includeLoopBack)
            {
                commandBuilder.AppendFormat(" AND l3.Type <> {0}", 24);
            }

            // Only the node id is bound as a parameter, and the type filters stay literal SQL
            // text.
            DataTable arpDataTable = this.sqlHelper.ExecuteDataTable(commandBuilder.ToString(), new List<DbParameter>
                        {this.provider.ProvideDbParameter("@nodeId", DbType.Int32, nodeId)});

            // The returned table is named ARPCache.
            arpDataTable.TableName = "ARPCache";

            return arpDataTable;
        }
    }
}
