/*
 * Reads and writes rows of the NodeIPAddresses table and maps each row to a NodeIPAddress. Every
 * method calls the inherited InitValidator before it uses the inherited provider or sqlHelper, so
 * that call must stay first. A write builds one parameterized INSERT and hands it to sqlHelper
 * together with one value row per item. Deletes remove either one node's rows or the whole table.
 * Reads load a DataTable and turn each row into a model object, with the mask and the interface
 * index allowed to be missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Data.DAL.Topology
{
    public class NodeIPAddressesDAL : DirectDatabaseAccessorBase, IIpAddressesDataAccessor
    {
        public void StoreIPAddresses(List<NodeIPAddress> items)
        {
            InitValidator();

            // A null list throws. An empty list returns before any parameter or command is built,
            // so no database call is made.
            if (items == null) throw new ArgumentNullException("items");
            if (items.Count == 0) { return; }

            // These parameters are created without values. The values sit in instanceTypeRows, one
            // ArrayList per item.
            var nodeIdAsDbParameter = this.provider.ProvideDbParameter("NodeId", System.Data.DbType.Int32);
            var ipAddressAsDbParameter = this.provider.ProvideNoValueDbParameter("IPAddress", System.Data.DbType.String, 255);
            var maskAsDbParameter = this.provider.ProvideNoValueDbParameter("Mask", System.Data.DbType.String, 255);
            var indexAsDbParameter = this.provider.ProvideDbParameter("Index", System.Data.DbType.Int32);
            var ipAddressNAsDbParameter = this.provider.ProvideDbParameter("IPAddressN", System.Data.DbType.Guid);

            // Each row lists NodeId, IPAddress, SubnetMask, InterfaceIndex and NIPAddress in the
            // same order as the parameter list passed below. The two orders should be changed
            // together.
            List<ArrayList> instanceTypeRows = items
                .Select(nodeIPAddresses => new ArrayList()
                {
                    nodeIPAddresses.NodeId,
                    nodeIPAddresses.IPAddress,
                    nodeIPAddresses.SubnetMask,
                    nodeIPAddresses.InterfaceIndex,
                    nodeIPAddresses.NIPAddress,
                })
                .ToList();

            const string insertCommand =
            @"INSERT INTO [NodeIPAddresses]
            (NodeID, IPAddress , SubnetMask, IfIndex, IPAddressN)
            VALUES
            (@NodeId, @IPAddress, @Mask, @Index, @IPAddressN)";

            // The one INSERT text, the five parameters and all value rows go to sqlHelper in a
            // single call.
            sqlHelper.ExecuteNonQuery(
                null,
                insertCommand,
                new List<DbParameter>()
                { nodeIdAsDbParameter,
                    ipAddressAsDbParameter,
                    maskAsDbParameter,
                    indexAsDbParameter,
                    ipAddressNAsDbParameter,
                },
                instanceTypeRows);
        }

        public IEnumerable<NodeIPAddress> FetchAll()
        {
            InitValidator();
            var fetchAll = new List<NodeIPAddress>();
            var table = sqlHelper.ExecuteDataTable("SELECT * FROM [NodeIPAddresses]");
            // NodeID, IPAddress and IPAddressN are cast directly, so a DBNull in any of them
            // throws InvalidCastException. SubnetMask and IfIndex turn DBNull into null.
            fetchAll.AddRange(table.Rows.Cast<System.Data.DataRow>().Select(row =>
            new NodeIPAddress(
                (int)row["NodeID"],
                (string)row["IPAddress"],
                (row["SubnetMask"] == DBNull.Value ? null : (string)row["SubnetMask"]),
                (row["IfIndex"] != DBNull.Value ? (int?)row["IfIndex"] : default(int?)),
                (Guid)row["IPAddressN"])));
            return fetchAll;
        }

        public List<NodeIPAddress> FetchAllByNodeIds(int[] ids)
        {
            InitValidator();
            var fetchAllByNodeIds = new List<NodeIPAddress>();

            // Null or empty ids return an empty list without a query, so the IN clause below is
            // never empty.
            if (ids == null || ids.Length == 0)
            {
                return fetchAllByNodeIds;
            }

            // Each id is appended after a ", " separator: ids {3, 7} give ", 3, 7", and Remove(0,
            // 2) strips the leading separator to leave "3, 7" inside IN (...).
            var idsString = ids.Aggregate(string.Empty, (current, id) => current + $", {id}");
            var request = $"SELECT * FROM [NodeIPAddresses] WHERE NodeId in ({idsString.Remove(0, 2)})";
            var table = sqlHelper.ExecuteDataTable(request);

            // Uses the same row mapping and null handling as FetchAll.
            fetchAllByNodeIds.AddRange(table.Rows.Cast<System.Data.DataRow>().Select(row =>
                new NodeIPAddress(
                (int)row["NodeID"],
                (string)row["IPAddress"],
                (row["SubnetMask"] == DBNull.Value ? null : (string)row["SubnetMask"]),
                (row["IfIndex"] != DBNull.Value ? (int?)row["IfIndex"] : default(int?)),
                (Guid)row["IPAddressN"])));
            return fetchAllByNodeIds;
        }

        public void DeleteByNodeId(int nodeId)
        {
            InitValidator();
            // The node id is passed as a parameter, and every address row of that node is removed.
            var parameters = new[]
            {
                provider.ProvideDbParameter(@"@nodeId", System.Data.DbType.Int32, nodeId),
            };
            sqlHelper.ExecuteNonQuery(null, "DELETE FROM NodeIPAddresses WHERE NodeId = @nodeId", parameters);
        }

        public void Clear()
        {
            InitValidator();
            // Deletes every row of the table, with no filter.
            sqlHelper.ExecuteNonQuery(@"DELETE FROM [NodeIPAddresses]");
        }
    }
}
