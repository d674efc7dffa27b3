/*
 * Stores and reads port-to-interface entries in the NodePortInterfaceMap table. Each entry pairs a
 * node, a port and an interface index with an optional VLAN id. Every method calls the inherited
 * InitValidator first, then runs its SQL through sqlHelper. Inserts send per-item value rows with
 * one parameterized statement. Reads load a DataTable and project each row with Field<T>, where
 * only VlanId may be NULL. Lookups can go by a list of node ids, by node and interface, or through
 * a join text supplied by the caller.
 */
using System.Collections.Generic;
using System;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology;
using System.Collections;
using System.Data;
using System.Linq;
using System.Data.Common;

namespace ValteMex.NTM.Data.DAL.Topology
{
    public class PortToInterfaceMapDAL : DirectDatabaseAccessorBase, IPortToInterfaceMapDataAccessor
    {
        public void StorePortToInterfaceMap(List<PortInterfaceMapEntry> items)
        {
            InitValidator();

            // A null list throws. An empty list returns before any parameter or command is built,
            // so nothing is written.
            if (items == null) throw new ArgumentNullException("items");
            if (items.Count == 0) { return; }

            // The parameter order is NodeId, IfIndex, PortID, VlanId, and each value row below
            // follows it. The INSERT lists PortID before IfIndex, but it refers to the parameters
            // by name.
            var nodeIdAsDbParameter = provider.ProvideDbParameter("NodeId", System.Data.DbType.Int32);
            var ifIndexAsDbParameter = provider.ProvideDbParameter("IfIndex", System.Data.DbType.Int32);
            var portIdAsDbParameter = provider.ProvideDbParameter("PortID", System.Data.DbType.Int32);
            var vlanIdAsDbParameter = provider.ProvideDbParameter("VlanId", System.Data.DbType.Int32);

            List<ArrayList> instanceTypeRows = items.Select(portInterfaceMapEntry =>
                {
                    var arrayList = new ArrayList()
                    {
                        portInterfaceMapEntry.NodeId,
                        portInterfaceMapEntry.IfIndex,
                        portInterfaceMapEntry.PortID,
                    };

                    var vlanId = portInterfaceMapEntry.VlanID;

                    // A missing VlanID is added as DBNull.Value so the column gets NULL. A set
                    // value such as 12 is added as the int 12.
                    arrayList.Add(vlanId.HasValue ? vlanId.GetValueOrDefault() : DBNull.Value);

                    return arrayList;
                }).ToList();

            const string insertCommand =
                @"INSERT INTO [NodePortInterfaceMap] (NodeID, PortID, IfIndex , VlanId) VALUES (@NodeId, @PortID, @IfIndex, @VlanId)";

            sqlHelper.ExecuteNonQuery(
                null,
                insertCommand,
                new List<DbParameter>()
                    {
                        nodeIdAsDbParameter, 
                        ifIndexAsDbParameter,
                        portIdAsDbParameter,
                        vlanIdAsDbParameter,
                    },
            instanceTypeRows);
        }

        public List<PortInterfaceMapEntry> FetchAll()
        {
            InitValidator();
            var fetchAll = sqlHelper.ExecuteDataTable("SELECT * FROM [NodePortInterfaceMap]").AsEnumerable();

            // Field<int> throws if NodeId, PortID or IfIndex holds NULL. Field<int?> returns null
            // for a NULL VlanId.
            return fetchAll.Select(t => new PortInterfaceMapEntry(t.Field<int>("NodeId"), t.Field<int>("PortID"), t.Field<int>("IfIndex"), t.Field<int?>("VlanId"))).ToList();
        }

        public List<PortInterfaceMapEntry> FetchAllByNodeIds(int[] ids)
        {
            InitValidator();

            // Null or empty ids return an empty list without a query, so the IN clause is never
            // empty.
            if (ids == null || ids.Length == 0)
            {
                return new List<PortInterfaceMapEntry>();
            }


            // A single id such as {5} gives ", 5", and Remove(0, 2) leaves "5" for IN (5).
            var idsString = ids.Aggregate(string.Empty, (current, id) => current + $", {id}");
            var request = $"SELECT * FROM [NodePortInterfaceMap] WHERE NodeId in ({idsString.Remove(0, 2)})";
            var fetchAll = sqlHelper.ExecuteDataTable(request).AsEnumerable();

            return fetchAll.Select(t => new PortInterfaceMapEntry(t.Field<int>("NodeId"), t.Field<int>("PortID"), t.Field<int>("IfIndex"), t.Field<int?>("VlanId"))).ToList();
        }


        /// <summary>
        /// mainTblAlis is used as the alias of NodePortInterfaceMap. joinAndWhereClause is placed
        /// right after INNER JOIN, so it must name the joined table and its ON condition and may
        /// add a WHERE. Both strings go into the SQL text as they are given.
        /// </summary>
        public List<PortInterfaceMapEntry> FetchAllByNodeIdsUsingJoin(string mainTblAlis, string joinAndWhereClause)
        {
            InitValidator();

            // The join can repeat a map row once per matching joined row. The GROUP BY over all
            // four selected columns keeps one copy of each distinct entry.
            var request = $@"SELECT {mainTblAlis}.NodeId, {mainTblAlis}.PortID, {mainTblAlis}.IfIndex, {mainTblAlis}.VlanId FROM [NodePortInterfaceMap] {mainTblAlis} INNER JOIN {joinAndWhereClause} 
                                        GROUP BY {mainTblAlis}.NodeId, {mainTblAlis}.PortID, {mainTblAlis}.IfIndex, {mainTblAlis}.VlanId";
            var fetchAll = sqlHelper.ExecuteDataTable(request).AsEnumerable();

            return fetchAll.Select(t => new PortInterfaceMapEntry(t.Field<int>("NodeId"), t.Field<int>("PortID"), t.Field<int>("IfIndex"), t.Field<int?>("VlanId"))).ToList();
        }

        public List<PortInterfaceMapEntry> FetchAllByNodeAndInterface(int nodeId, int interfaceIndex)
        {
            InitValidator();
            // Both values are passed as parameters. The result is every port entry of one node on
            // one interface, which may be none or several.
            var parameters = new List<DbParameter>()
            {
                provider.ProvideDbParameter(@"@NodeId", System.Data.DbType.Int32, nodeId),
                provider.ProvideDbParameter(@"@IfIndex", System.Data.DbType.Int32, interfaceIndex),
            };

            var fetchAll =
                sqlHelper.ExecuteDataTable(@"SELECT * FROM [NodePortInterfaceMap] where NodeId = @NodeId and IfIndex = @IfIndex",
                    parameters).AsEnumerable();

            return fetchAll.Select(t => new PortInterfaceMapEntry(t.Field<int>("NodeId"), t.Field<int>("PortID"), t.Field<int>("IfIndex"), t.Field<int?>("VlanId"))).ToList();
        }

        public void DeleteByNodeId(int nodeId)
        {
            InitValidator();
            // The node id is passed as a parameter, and every map row of that node is deleted.
            var parameters = new[]
                {
                    provider.ProvideDbParameter(@"@nodeId", System.Data.DbType.Int32, nodeId),
                };
            sqlHelper.ExecuteNonQuery(null, "DELETE FROM NodePortInterfaceMap WHERE NodeId = @nodeId", parameters);
        }

        public void Clear()
        {
            InitValidator();
            // Deletes every row of the table, with no filter.
            sqlHelper.ExecuteNonQuery(@"DELETE FROM [NodePortInterfaceMap]");
        }
    }
}
