/*
 * Stores spanning-tree results for nodes in two tables and reads, filters and deletes them again.
 * STPRecords holds one row per bridge entry, and PortItems holds one row per port of that entry.
 * Writing inserts the parent row first, finds its database-assigned Id through a per-row GUID, and
 * then inserts each port row pointing at that Id. The three read methods run the same left join of
 * records to ports, flatten each row, and regroup the rows into StpEntry objects with port lists.
 * Every public method calls InitValidator before touching the database, through the sqlHelper and
 * provider members inherited from the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.Topology.Pollers.Results;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Data.DAL.Topology
{
    /// <summary>
    /// Declares no fields besides the message constant, so every query goes through the inherited
    /// sqlHelper and provider.
    /// </summary>
    public class StpDAL : DirectDatabaseAccessorBase, IStpDataAccessor
    {
        private const string NullStpEntriesList = "Null STP entries list passed into StoreSTPResult method. Throwing argument exception.";

        /// <summary>
        /// Writes each entry as one STPRecords row plus one PortItems row per port. It only inserts
        /// and never removes earlier rows, so storing the same node twice leaves two records for
        /// it.
        /// </summary>
        public void StoreSTPResult(List<StpEntry> items)
        {
            InitValidator();

            // A null list is rejected with ArgumentException, while an empty list returns below
            // without any database call.
            if (items == null)
            {
                throw new ArgumentException(NullStpEntriesList);
            }

            if (items.Count == 0)
            {
                return;
            }

            foreach (var item in items)
            {
                // The GUID is the only handle on the new row. After the insert, the SELECT below
                // finds the database-assigned Id by this value, and the port rows need that Id as
                // their STPRecordID. For example, if the SELECT returns 42, every port of this
                // item is stored with STPRecordID 42.
                var uniqueIdOfRecord = Guid.NewGuid();

                var dbParameters = new[]
                {
                    provider.ProvideDbParameter("@BridgeID", DbType.String, item.BridgeID),
                    provider.ProvideDbParameter("@NodeID", DbType.Int32, item.NodeID),
                    provider.ProvideDbParameter("@Unique_Id", DbType.Guid, uniqueIdOfRecord)
                };

                sqlHelper.ExecuteNonQuery(null,
                @"INSERT INTO STPRecords
                    ([BridgeID], [NodeID],[Unique_Id])
                VALUES
                    (@BridgeID, @NodeID,@Unique_Id)", dbParameters);

                var dbParametersForGettingRecordId = new List<System.Data.Common.DbParameter>
                {
                    provider.ProvideDbParameter("@Unique_Id", DbType.Guid, uniqueIdOfRecord)
                };

                // Convert.ToInt32 turns the scalar object into the int that becomes the foreign
                // key of every port row for this item.
                var stpRecordId =
                    Convert.ToInt32(
                        sqlHelper.ExecuteScalar(
                            "Select Id FROM STPRecords Where Unique_Id=@Unique_Id",
                            dbParametersForGettingRecordId.ToList()));

                // PortItems must not be null here, because a foreach over null throws
                // NullReferenceException.
                foreach (var port in item.PortItems)
                {
                    // The three designated fields are stored as empty strings when null, so this
                    // method never writes NULL into them. The port number, enabled flag and state
                    // go in unchanged.
                    var stpPortParameters = new[]
                    {
                        provider.ProvideDbParameter("@STPRecordID", DbType.Int32, stpRecordId),
                        provider.ProvideDbParameter("@PortID", DbType.Int32, port.Port),
                        provider.ProvideDbParameter("@DesignatedBridge", DbType.String, port.PortDesignatedBridge ?? string.Empty),
                        provider.ProvideDbParameter("@DesignatedPort", DbType.String, port.PortDesignatedPort ?? string.Empty),
                        provider.ProvideDbParameter("@DesignatedRoot", DbType.String, port.PortDesignatedRoot ?? string.Empty),
                        provider.ProvideDbParameter("@IsEnabled", DbType.Boolean, port.PortEnable),
                        provider.ProvideDbParameter("@PortState", DbType.Int32, port.PortState)
                    };

                    sqlHelper.ExecuteNonQuery(null,
                    @"INSERT INTO PortItems
                    ([STPRecordID], [PortID], [DesignatedBridge], [DesignatedPort],
                    [DesignatedRoot], [IsEnabled], [PortState])
                VALUES
                    (@STPRecordID, @PortID, @DesignatedBridge, @DesignatedPort,
                    @DesignatedRoot, @IsEnabled, @PortState)", stpPortParameters);
                }

            }
        }

        /// <summary>
        /// Returns every stored record with its ports. A record without ports still comes back with
        /// an empty port list, because the left join keeps it with NULL port columns and the PortId
        /// filter below drops that row from the port list.
        /// </summary>
        public IEnumerable<StpEntry> GetAllStroredStpEntries()
        {
            InitValidator();

            var dataTable = sqlHelper.ExecuteDataTable(
            @"SELECT
                    s.Id AS Id
                    , s.BridgeId AS BridgeId
                    , s.NodeId AS NodeId
                    , p.STPRecordId AS STPRecordId
                    , p.PortId AS PortId
                    , p.DesignatedBridge AS DesignatedBridge
                    , p.DesignatedPort AS DesignatedPort
                    , p.DesignatedRoot AS DesignatedRoot
                    , p.IsEnabled AS IsEnabled
                    , p.PortState AS PortState
                FROM STPRecords AS s LEFT JOIN PortItems AS p
                    ON p.STPRecordId = s.Id");

            // Id goes through Convert.ToInt32, while BridgeId and NodeId are cast directly, so
            // those columns must hold a string and an int. The port columns stay typed as object
            // and hold DBNull for a record with no ports.
            var stpPorts = dataTable.Rows.Cast<DataRow>().Select(dataRow => new
            {
                ID = Convert.ToInt32(dataRow["Id"]),
                Bridge = (string)dataRow["BridgeId"],
                NodeId = (int)dataRow["NodeId"],
                StpRecordId = dataRow["STPRecordId"] == null ? DBNull.Value : dataRow["STPRecordId"],
                PortId = dataRow["PortId"] == null ? DBNull.Value : dataRow["PortId"],
                DesignatedBridge = dataRow["DesignatedBridge"] == null ? DBNull.Value : dataRow["DesignatedBridge"],
                DesignatedPort = dataRow["DesignatedPort"] == null ? DBNull.Value : dataRow["DesignatedPort"],
                DesignatedRoot = dataRow["DesignatedRoot"] == null ? DBNull.Value : dataRow["DesignatedRoot"],
                IsEnabled = dataRow["IsEnabled"] == null ? DBNull.Value : dataRow["IsEnabled"],
                PortState = dataRow["PortState"] == null ? DBNull.Value : dataRow["PortState"]
            }).ToList();

            // Builds one entry per distinct BridgeID. The first row of each group supplies Id,
            // NodeId and the StpRecordId used to pick ports. Ports come from every row with that
            // StpRecordId and a non-DBNull PortId. For example, record 5 for bridge A with ports 1
            // and 2 gives rows (5,1) and (5,2); group A takes (5,1), both rows match 5, and the
            // entry gets two ports. If record 9 also had bridge A, only the record whose row comes
            // first would be returned.
            var stpEntries = stpPorts.GroupBy(p => p.Bridge)
                        .Select(g => g.First())
                        .ToList()
                        .Select(stp => new
                        {
                            stp,
                            portItems = stpPorts.Where((port) => port.StpRecordId.Equals(stp.StpRecordId) && (port.PortId != DBNull.Value))
                            .Select(port => new SpanningTreePortItem
                            {
                                Port = (int)port.PortId,
                                PortState = (int)port.PortState,
                                PortEnable = (bool)port.IsEnabled,
                                PortDesignatedRoot = (string)port.DesignatedRoot,
                                PortDesignatedBridge = (string)port.DesignatedBridge,
                                PortDesignatedPort = (string)port.DesignatedPort
                            }).ToList()
                        })
                        .Select(c => new StpEntry
                        {
                            ID = c.stp.ID,
                            NodeID = c.stp.NodeId,
                            BridgeID = c.stp.Bridge,
                            PortItems = c.portItems
                        })
                        .ToList();
            return stpEntries;
        }

        /// <summary>
        /// Runs the same join, limited to the given node IDs. A null or empty array returns an
        /// empty list without a query, which also keeps the IN clause from being empty.
        /// </summary>
        public List<StpEntry> FetchAllByNodeIds(int[] ids)
        {
            InitValidator();

            if (ids == null || ids.Length == 0)
            {
                return new List<StpEntry>();
            }

            // Builds the IN list by prefixing each id with ", " and then dropping the first two
            // characters. For example, ids {3, 7} give ", 3, 7" and then "3, 7". The ints are
            // formatted straight into the SQL text.
            string tmp = ids.Aggregate(string.Empty, (current, id) => current + string.Format(", {0}", id));

            string sql = string.Format(
                @"SELECT
                    s.Id AS Id
                    , s.BridgeId AS BridgeId
                    , s.NodeId AS NodeId
                    , p.STPRecordId AS STPRecordId
                    , p.PortId AS PortId
                    , p.DesignatedBridge AS DesignatedBridge
                    , p.DesignatedPort AS DesignatedPort
                    , p.DesignatedRoot AS DesignatedRoot
                    , p.IsEnabled AS IsEnabled
                    , p.PortState AS PortState
                FROM STPRecords AS s LEFT JOIN PortItems AS p
                    ON p.STPRecordId = s.Id 
                WHERE s.NodeId in ({0})", tmp.Remove(0, 2));

            // The row mapping and grouping below repeat those of GetAllStroredStpEntries. A change
            // to the shape of StpEntry or to the selected columns has to be made in all three read
            // methods.
            var dataTable = sqlHelper.ExecuteDataTable(sql);
            var stpPorts = dataTable.Rows.Cast<DataRow>().Select(dataRow => new
            {
                ID = Convert.ToInt32(dataRow["Id"]),
                Bridge = (string)dataRow["BridgeId"],
                NodeId = (int)dataRow["NodeId"],
                StpRecordId = dataRow["STPRecordId"] == null ? DBNull.Value : dataRow["STPRecordId"],
                PortId = dataRow["PortId"] == null ? DBNull.Value : dataRow["PortId"],
                DesignatedBridge = dataRow["DesignatedBridge"] == null ? DBNull.Value : dataRow["DesignatedBridge"],
                DesignatedPort = dataRow["DesignatedPort"] == null ? DBNull.Value : dataRow["DesignatedPort"],
                DesignatedRoot = dataRow["DesignatedRoot"] == null ? DBNull.Value : dataRow["DesignatedRoot"],
                IsEnabled = dataRow["IsEnabled"] == null ? DBNull.Value : dataRow["IsEnabled"],
                PortState = dataRow["PortState"] == null ? DBNull.Value : dataRow["PortState"]
            }).ToList();

            // Grouping is by BridgeID across all requested nodes. Two nodes that report the same
            // bridge ID therefore yield one entry, carrying the node ID of whichever row comes
            // first.
            var stpEntries = stpPorts.GroupBy(p => p.Bridge)
                        .Select(g => g.First())
                        .ToList()
                        .Select(stp => new
                        {
                            stp,
                            portItems = stpPorts.Where((port) => port.StpRecordId.Equals(stp.StpRecordId) && (port.PortId != DBNull.Value))
                            .Select(port => new SpanningTreePortItem
                            {
                                Port = (int)port.PortId,
                                PortState = (int)port.PortState,
                                PortEnable = (bool)port.IsEnabled,
                                PortDesignatedRoot = (string)port.DesignatedRoot,
                                PortDesignatedBridge = (string)port.DesignatedBridge,
                                PortDesignatedPort = (string)port.DesignatedPort
                            }).ToList()
                        })
                        .Select(c => new StpEntry
                        {
                            ID = c.stp.ID,
                            NodeID = c.stp.NodeId,
                            BridgeID = c.stp.Bridge,
                            PortItems = c.portItems
                        })
                        .ToList();

            return stpEntries;
        }

        /// <summary>
        /// Returns one entry for the node, or null when the node has no STPRecords row. If the node
        /// has records with several bridge IDs, only the group built from the first row is
        /// returned.
        /// </summary>
        public StpEntry GetStroredStpEntriesForNode(int nodeId)
        {
            InitValidator();

            var dataTable = sqlHelper.ExecuteDataTable(
            @"SELECT
                    s.Id AS Id
                    , s.BridgeId AS BridgeId
                    , s.NodeId AS NodeId
                    , p.STPRecordId AS STPRecordId
                    , p.PortId AS PortId
                    , p.DesignatedBridge AS DesignatedBridge
                    , p.DesignatedPort AS DesignatedPort
                    , p.DesignatedRoot AS DesignatedRoot
                    , p.IsEnabled AS IsEnabled
                    , p.PortState AS PortState
                FROM STPRecords AS s LEFT JOIN PortItems AS p
                    ON p.STPRecordId = s.Id
                WHERE s.NodeId = @nodeId", new List<System.Data.Common.DbParameter>
                                    {
                                        provider.ProvideDbParameter("@nodeId", nodeId)
                                    });

            var stpPorts = dataTable.Rows.Cast<DataRow>().Select(dataRow => new
            {
                ID = Convert.ToInt32(dataRow["Id"]),
                Bridge = (string)dataRow["BridgeId"],
                NodeId = (int)dataRow["NodeId"],
                StpRecordId = dataRow["STPRecordId"] == null ? DBNull.Value : dataRow["STPRecordId"],
                PortId = dataRow["PortId"] == null ? DBNull.Value : dataRow["PortId"],
                DesignatedBridge = dataRow["DesignatedBridge"] == null ? DBNull.Value : dataRow["DesignatedBridge"],
                DesignatedPort = dataRow["DesignatedPort"] == null ? DBNull.Value : dataRow["DesignatedPort"],
                DesignatedRoot = dataRow["DesignatedRoot"] == null ? DBNull.Value : dataRow["DesignatedRoot"],
                IsEnabled = dataRow["IsEnabled"] == null ? DBNull.Value : dataRow["IsEnabled"],
                PortState = dataRow["PortState"] == null ? DBNull.Value : dataRow["PortState"]
            }).ToList();

            var stpEntries = stpPorts.GroupBy(p => p.Bridge)
                    .Select(g => g.First())
                    .ToList()
                    .Select(stp => new
                    {
                        stp,
                        portItems = stpPorts.Where((port) => port.StpRecordId.Equals(stp.StpRecordId) && (port.PortId != DBNull.Value))
                        .Select(port => new SpanningTreePortItem
                        {
                            Port = (int)port.PortId,
                            PortState = (int)port.PortState,
                            PortEnable = (bool)port.IsEnabled,
                            PortDesignatedRoot = (string)port.DesignatedRoot,
                            PortDesignatedBridge = (string)port.DesignatedBridge,
                            PortDesignatedPort = (string)port.DesignatedPort
                        }).ToList()
                    })
                    .Select(c => new StpEntry
                    {
                        ID = c.stp.ID,
                        NodeID = c.stp.NodeId,
                        BridgeID = c.stp.Bridge,
                        PortItems = c.portItems
                    })
                    .ToList();
            return stpEntries.FirstOrDefault();
        }

        /// <summary>
        /// Removes a node's records and then the port rows that belonged to them.
        /// </summary>
        public void DeleteByNodeId(int nodeId)
        {
            InitValidator();

            // The record IDs must be read before the DELETE below, because once the STPRecords
            // rows are gone nothing links the PortItems rows back to the node.
            var dataTable = sqlHelper.ExecuteDataTable(
                @"SELECT ID FROM STPRecords WHERE NodeId = @nodeId",
                new List<System.Data.Common.DbParameter> { provider.ProvideDbParameter("@nodeId", DbType.Int32, nodeId) })
                .AsEnumerable();

            sqlHelper.ExecuteNonQuery(null,
                @"DELETE FROM STPRecords WHERE NodeId = @nodeId",
                provider.ProvideDbParameter("@nodeId", DbType.Int32, nodeId));

            // Issues one DELETE per collected record ID, and the cast requires the ID column to
            // come back as an int. When the node has no records, the loop does not run.
            foreach (var dataRow in dataTable)
            {
                sqlHelper.ExecuteNonQuery(null,
                    @"DELETE FROM PortItems WHERE STPRecordId = @stpId",
                provider.ProvideDbParameter("@stpId", DbType.Int32, (int)dataRow[0]));
            }
        }

        /// <summary>
        /// Empties both tables and takes the port rows first, so no PortItems row is left referring
        /// to a record that this call has already deleted.
        /// </summary>
        public void Clear()
        {
            InitValidator();

            sqlHelper.ExecuteNonQuery("DELETE FROM PortItems");
            sqlHelper.ExecuteNonQuery("DELETE FROM STPRecords");
        }
    }
}
