/*
 * Maps the TopologyData table to TopologyDataEntry objects: it reads rows, inserts, updates and
 * deletes them through the inherited sqlHelper and provider. Every read turns each DataRow into an
 * entry field by field, parsing the BaseCIDR text into a Subnet; every write turns a Subnet back
 * into "ip/prefix" text. Each public method calls InitValidator before it touches sqlHelper or
 * provider. The two early-return methods skip that call when they have nothing to do.
 * RewriteTopologyData combines the delete-by-data-source and bulk insert methods into a
 * per-data-source replace.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.NTM.Data.DAL.Topology
{
    /// <summary>
    /// Implements IConnectionsDataAccessor over the TopologyData table, with database access
    /// inherited from DirectDatabaseAccessorBase.
    /// </summary>
    public class TopologyDataDAL: DirectDatabaseAccessorBase, IConnectionsDataAccessor
    {
        /// <summary>
        /// Returns every row of TopologyData with no filter. An empty table yields an empty list,
        /// not null.
        /// </summary>
        public List<TopologyDataEntry> GetAllTopologyData()
        {
            InitValidator();

            // The column list is explicit here, while the other reads use SELECT *. The row
            // mapping below relies only on these names.
            var rawData = sqlHelper.ExecuteDataTable(
                @"SELECT Id,
	ConnectionType,
	SourceNodeId,
	SourceInterfaceId,
	MappedNodeId,
	MappedInterfaceId,
	DataSourceNodeId,
	LastUpdateUtc,
	PortId,
	MappedMacAddress,
	BaseCIDR,
	MergedStatus,
	EtherchannelId FROM TopologyData");

            List<TopologyDataEntry> data = new List<TopologyDataEntry>();
            foreach (DataRow row in rawData.AsEnumerable())
            {
                // Id goes through Convert.ToInt32 so any integer column type the provider returns
                // is accepted. A NULL MergedStatus is mapped to enum value 0. The nullable
                // interface ids keep NULL as null, while the other int columns are read as
                // non-nullable.
                TopologyDataEntry dataEntry = new TopologyDataEntry
                {
                    Id = Convert.ToInt32(row.Field<object>("Id")),
                    SourceNodeID = row.Field<int>("SourceNodeID"),
                    SourceInterfaceID = row.Field<int?>("SourceInterfaceID"),
                    MappedNodeID = row.Field<int>("MappedNodeID"),
                    MappedInterfaceID = row.Field<int?>("MappedInterfaceID"),
                    DataSourceNodeID = row.Field<int>("DataSourceNodeID"),
                    ConnectionType = row.Field<int>("ConnectionType"),
                    LastUpdateUtc = row.Field<DateTime>("LastUpdateUtc"),
                    PortId = row.Field<int>("PortId"),
                    MappedMacAddress = row.Field<string>("MappedMacAddress"),
                    MergedStatus = (MergedStatus) (row.Field<int?>("MergedStatus") == null ? 0 : row.Field<int>("MergedStatus")),
                    EtherchannelId = row.Field<int>("EtherchannelId")
                };
                string cidr;
                // BaseCIDR may be NULL or text that is not in CIDR form; in both cases BaseSubnet
                // stays unset rather than failing.
                string cidrBase = row.Field<string>("BaseCIDR");

                // IsCidrNotation hands back the string to split through its out parameter, and the
                // split below uses that value rather than the raw column.
                if (cidrBase != null && SubnetHelper.IsCidrNotation(cidrBase, out cidr))
                {
                    var basemask = cidr.Split('/');
                    dataEntry.BaseSubnet = new Subnet(basemask[0], SubnetHelper.CidrToDecimalMask(int.Parse(basemask[1])));
                }

                data.Add(dataEntry);
            }

            return data;
        }

        /// <summary>
        /// Returns the rows whose DataSourceNodeID equals nodeId, mapped the same way as
        /// GetAllTopologyData. A node with no rows gives an empty list.
        /// </summary>
        public List<TopologyDataEntry> GetAllTopologyDataForDataSourceNode(int nodeId)
        {
            InitValidator();

            var sqlParams = new List<DbParameter>
            {
                provider.ProvideDbParameter("nodeId", nodeId)
            };

            // The node id is passed as the @nodeId parameter, not formatted into the SQL text.
            var rawData = sqlHelper.ExecuteDataTable("SELECT DISTINCT * FROM TopologyData WHERE DataSourceNodeID = @nodeId", sqlParams);

            List<TopologyDataEntry> data = new List<TopologyDataEntry>();
            foreach (DataRow row in rawData.AsEnumerable())
            {
                TopologyDataEntry dataEntry = new TopologyDataEntry
                {
                    Id = Convert.ToInt32(row.Field<object>("Id")),
                    SourceNodeID = row.Field<int>("SourceNodeID"),
                    SourceInterfaceID = row.Field<int?>("SourceInterfaceID"),
                    MappedNodeID = row.Field<int>("MappedNodeID"),
                    MappedInterfaceID = row.Field<int?>("MappedInterfaceID"),
                    DataSourceNodeID = row.Field<int>("DataSourceNodeID"),
                    ConnectionType = row.Field<int>("ConnectionType"),
                    LastUpdateUtc = row.Field<DateTime>("LastUpdateUtc"),
                    PortId = row.Field<int>("PortId"),
                    MappedMacAddress = row.Field<string>("MappedMacAddress"),
                    MergedStatus = (MergedStatus) (row.Field<int?>("MergedStatus") == null ? 0 : row.Field<int>("MergedStatus")),
                    EtherchannelId = row.Field<int>("EtherchannelId")
                };
                string cidr;
                string cidrBase = row.Field<string>("BaseCIDR");

                // Same BaseCIDR handling as in GetAllTopologyData: only a non-null value in CIDR
                // form produces a BaseSubnet.
                if (cidrBase != null && SubnetHelper.IsCidrNotation(cidrBase, out cidr))
                {
                    var basemask = cidr.Split('/');
                    dataEntry.BaseSubnet = new Subnet(basemask[0], SubnetHelper.CidrToDecimalMask(int.Parse(basemask[1])));
                }

                data.Add(dataEntry);
            }

            return data;
        }

        /// <summary>
        /// Removes every connection in which the node is either endpoint, whichever data source
        /// node recorded it.
        /// </summary>
        public void DeleteTopologyDataForNode(int nodeId)
        {
            InitValidator();

            var sqlParams = new DbParameter[]
            {
                provider.ProvideDbParameter("nodeId", nodeId)
            };

            // Rows whose DataSourceNodeID is this node but whose endpoints are other nodes are
            // kept; DeleteTopologyDataForDataSourceNode covers that case.
            sqlHelper.ExecuteNonQuery(null, @"DELETE from [TopologyData] WHERE SourceNodeId = @nodeId OR MappedNodeId = @nodeId", sqlParams);
        }

        /// <summary>
        /// Removes all rows recorded by the given data source node. RewriteTopologyData calls it
        /// before re-inserting that node's entries.
        /// </summary>
        public void DeleteTopologyDataForDataSourceNode(int nodeId)
        {
            InitValidator();
            var sqlParams = new DbParameter[]
            {
                provider.ProvideDbParameter("nodeId", nodeId)
            };

            sqlHelper.ExecuteNonQuery(null, @"DELETE from [TopologyData] WHERE DataSourceNodeID = @nodeId", sqlParams);
        }

        /// <summary>
        /// Deletes rows that match the entry's connection type and endpoint ids; Id, interfaces and
        /// the other columns are not compared, so several rows can go at once.
        /// </summary>
        public void DeleteCustomConnection(TopologyDataEntry connection)
        {
            InitValidator();

            string deleteCommand;
            // Every type except 5 matches only the stored direction. For type 5, a stored row 3→7
            // is also deleted when the entry is 7→3.
            if (connection.ConnectionType != 5)
            {
                deleteCommand = @"DELETE from [TopologyData] WHERE ConnectionType = @ConnectionType and SourceNodeId = @SourceNodeId and MappedNodeId = @MappedNodeId";
            }
            else
            {
                deleteCommand = @"DELETE from [TopologyData] WHERE ConnectionType = @ConnectionType and ((SourceNodeId = @SourceNodeId and MappedNodeId = @MappedNodeId) 
                            or (SourceNodeId = @MappedNodeId and MappedNodeId = @SourceNodeId))";
            }

            // The same three parameters serve both queries; the type 5 query reuses @SourceNodeId
            // and @MappedNodeId in swapped positions.
            var sqlParams = new DbParameter[]
            {
                provider.ProvideDbParameter("ConnectionType", connection.ConnectionType),
                provider.ProvideDbParameter("SourceNodeId", connection.SourceNodeID),
                provider.ProvideDbParameter("MappedNodeId", connection.MappedNodeID)
            };

            sqlHelper.ExecuteNonQuery(null, deleteCommand, sqlParams);
        }

        /// <summary>
        /// Empties the whole TopologyData table in a single statement.
        /// </summary>
        public void DeleteAllTopologyData()
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery(@"DELETE from [TopologyData]");
        }

        /// <summary>
        /// Inserts the entries one by one, in enumeration order. Null entries are skipped by the
        /// private Insert, and an empty sequence runs no command.
        /// </summary>
        public void Insert(IEnumerable<TopologyDataEntry> items)
        {
            InitValidator();

            foreach (var item in items)
            {
                // Resolves to the private single-entry overload, which does not call InitValidator
                // itself and relies on the call above.
                Insert(item);
            }
        }

        /// <summary>
        /// Replaces stored rows per data source: for each distinct DataSourceNodeID in the list,
        /// that node's rows are deleted and the list's entries for it are inserted. Data sources
        /// absent from the list keep their rows, and an empty list changes nothing.
        /// </summary>
        public void RewriteTopologyData(List<TopologyDataEntry> list)
        {
            InitValidator();

            foreach (int nodeId in list.Select(l => l.DataSourceNodeID).Distinct())
            {
                // The loop variable is copied into a local that the lambda below captures for this
                // iteration.
                int node = nodeId;
                // The Where is lazy; it is enumerated only inside Insert, after the delete has
                // run.
                var dataForNode = list.Where(l => l.DataSourceNodeID == node);
                // The delete must come first, or the rows inserted next would be removed by it as
                // well.
                DeleteTopologyDataForDataSourceNode(node);
                Insert(dataForNode);
            }
        }

        /// <summary>
        /// Writes one entry as a new row and lets the database assign Id. A null entry is silently
        /// ignored.
        /// </summary>
        private void Insert(TopologyDataEntry topologyData)
        {
            if (topologyData == null)
            {
                return;
            }
            // LastUpdateUtc is always the current UTC time, not the entry's value. BaseSubnet is
            // written as SubnetIP + "/" + prefix length, or NULL when absent. Null interface ids
            // and MAC address become DBNull.
            sqlHelper.ExecuteNonQuery(null, @"INSERT INTO [Topologydata](BaseCIDR, ConnectionType, SourceNodeId, SourceInterfaceId, MappedNodeId, MappedInterfaceId, DataSourceNodeId, LastUpdateUtc, PortId, MappedMacAddress, MergedStatus, EtherchannelId) VALUES 
                (@baseCidr, @ConnectionType, @SourceNodeID, @SourceInterfaceID, @MappedNodeID, @MappedInterfaceID, @DataSourceNodeID, @LastUpdateUtc, @PortId, @MappedMacAddress, @MergedStatus, @EtherchannelId)",
                new[]
                {
                    provider.ProvideDbParameter("@baseCidr", DbType.String,  topologyData.BaseSubnet != null ? $"{topologyData.BaseSubnet.SubnetIP}/{SubnetHelper.SubnetToCIDR(topologyData.BaseSubnet.SubnetMask)}" : DBNull.Value),
                    provider.ProvideDbParameter("@ConnectionType", topologyData.ConnectionType),
                    provider.ProvideDbParameter("@SourceNodeID", topologyData.SourceNodeID),
                    provider.ProvideDbParameter("@SourceInterfaceID", (object)topologyData.SourceInterfaceID ?? DBNull.Value),
                    provider.ProvideDbParameter("@MappedNodeID", topologyData.MappedNodeID),
                    provider.ProvideDbParameter("@MappedInterfaceID", (object)topologyData.MappedInterfaceID ?? DBNull.Value),
                    provider.ProvideDbParameter("@DataSourceNodeID", topologyData.DataSourceNodeID),
                    provider.ProvideDbParameter("@LastUpdateUtc", DateTime.UtcNow),
                    provider.ProvideDbParameter("@PortId", topologyData.PortId),
                    provider.ProvideDbParameter("@MappedMacAddress", topologyData.MappedMacAddress ?? (object)DBNull.Value),
                    provider.ProvideDbParameter("@MergedStatus", topologyData.MergedStatus),
                    provider.ProvideDbParameter("@EtherchannelId", topologyData.EtherchannelId)
                });
        }

        /// <summary>
        /// Inserts an entry keeping its own Id value, for example to restore rows read earlier. A
        /// null entry returns before any command runs.
        /// </summary>
        public void InsertWithId(TopologyDataEntry topologyData)
        {
            if (topologyData == null)
            {
                return;
            }

            InitValidator();

            // SQL Server rejects explicit values in an identity column unless IDENTITY_INSERT is
            // ON for the table, and only one table per session can have it ON.
            sqlHelper.ExecuteNonQuery("SET IDENTITY_INSERT TopologyData ON");
            // The statement matches the private Insert except that Id is included as a column and
            // parameter.
            sqlHelper.ExecuteNonQuery(null, @"INSERT INTO [Topologydata](Id, BaseCIDR, ConnectionType, SourceNodeId, SourceInterfaceId, MappedNodeId, MappedInterfaceId, DataSourceNodeId, LastUpdateUtc, PortId, MappedMacAddress, MergedStatus, EtherchannelId) VALUES 
                (@Id, @baseCidr, @ConnectionType, @SourceNodeID, @SourceInterfaceID, @MappedNodeID, @MappedInterfaceID, @DataSourceNodeID, @LastUpdateUtc, @PortId, @MappedMacAddress, @MergedStatus, @EtherchannelId)",
                new[]
                {
                    provider.ProvideDbParameter("@Id", topologyData.Id),
                    provider.ProvideDbParameter("@baseCidr", DbType.String,  topologyData.BaseSubnet != null ? $"{topologyData.BaseSubnet.SubnetIP}/{SubnetHelper.SubnetToCIDR(topologyData.BaseSubnet.SubnetMask)}" : DBNull.Value),
                    provider.ProvideDbParameter("@ConnectionType", topologyData.ConnectionType),
                    provider.ProvideDbParameter("@SourceNodeID", topologyData.SourceNodeID),
                    provider.ProvideDbParameter("@SourceInterfaceID", (object)topologyData.SourceInterfaceID ?? DBNull.Value),
                    provider.ProvideDbParameter("@MappedNodeID", topologyData.MappedNodeID),
                    provider.ProvideDbParameter("@MappedInterfaceID", (object)topologyData.MappedInterfaceID ?? DBNull.Value),
                    provider.ProvideDbParameter("@DataSourceNodeID", topologyData.DataSourceNodeID),
                    provider.ProvideDbParameter("@LastUpdateUtc", DateTime.UtcNow),
                    provider.ProvideDbParameter("@PortId", topologyData.PortId),
                    provider.ProvideDbParameter("@MappedMacAddress", topologyData.MappedMacAddress ?? (object)DBNull.Value),
                    provider.ProvideDbParameter("@MergedStatus", topologyData.MergedStatus),
                    provider.ProvideDbParameter("@EtherchannelId", topologyData.EtherchannelId)
                });
            // Turned OFF again so later inserts into this or another table get database-assigned
            // Ids.
            sqlHelper.ExecuteNonQuery("SET IDENTITY_INSERT TopologyData OFF");
        }

        /// <summary>
        /// Returns connections with sourcesNodeId at either end whose source or mapped node is in
        /// destinationNodeIds. The database filters on sourcesNodeId and the destination check runs
        /// in memory.
        /// </summary>
        public List<TopologyDataEntry> GetTopologyDataForNode(int sourcesNodeId, List<int> destinationNodeIds)
        {
            InitValidator();

            var sqlParams = new List<DbParameter>
            {
                provider.ProvideDbParameter("nodeId", sourcesNodeId)
            };

            // Only the single node id goes to the database; destinationNodeIds is applied row by
            // row below.
            var rawData = sqlHelper.ExecuteDataTable("SELECT DISTINCT * FROM TopologyData WHERE SourceNodeId = @nodeId or MappedNodeId = @nodeId", sqlParams);

            List<TopologyDataEntry> data = new List<TopologyDataEntry>();
            foreach (DataRow row in rawData.AsEnumerable())
            {
                // A row passes if either endpoint is a destination. With sourcesNodeId 1 and
                // destinations [5], rows 1→5 and 5→1 pass and 1→8 does not.
                if (destinationNodeIds.Contains(row.Field<int>("SourceNodeID")) || destinationNodeIds.Contains(row.Field<int>("MappedNodeId")))
                {
                    // Here Id is read as a long and cast to int, so the column must come back as a
                    // 64-bit integer for Field<long> to succeed.
                    TopologyDataEntry dataEntry = new TopologyDataEntry
                    {
                        Id = (int) row.Field<long>("Id"),
                        SourceNodeID = row.Field<int>("SourceNodeID"),
                        SourceInterfaceID = row.Field<int?>("SourceInterfaceID"),
                        MappedNodeID = row.Field<int>("MappedNodeID"),
                        MappedInterfaceID = row.Field<int?>("MappedInterfaceID"),
                        DataSourceNodeID = row.Field<int>("DataSourceNodeID"),
                        ConnectionType = row.Field<int>("ConnectionType"),
                        LastUpdateUtc = row.Field<DateTime>("LastUpdateUtc"),
                        PortId = row.Field<int>("PortId"),
                        MappedMacAddress = row.Field<string>("MappedMacAddress"),
                        MergedStatus = (MergedStatus) (row.Field<int?>("MergedStatus") == null ? 0 : row.Field<int>("MergedStatus")),
                        EtherchannelId = row.Field<int>("EtherchannelId")
                    };
                    string cidr;
                    string cidrBase = row.Field<string>("BaseCIDR");

                    if (cidrBase != null && SubnetHelper.IsCidrNotation(cidrBase, out cidr))
                    {
                        var basemask = cidr.Split('/');
                        dataEntry.BaseSubnet = new Subnet(basemask[0], SubnetHelper.CidrToDecimalMask(int.Parse(basemask[1])));
                    }
                    
                    data.Add(dataEntry);
                }
            }

            return data;
        }

        /// <summary>
        /// Returns connections that involve at least one new node, where the other end is either an
        /// existing node or also a new node. An empty newNodeIds returns an empty list before any
        /// query.
        /// </summary>
        public List<TopologyDataEntry> GetTopologyDataForNodes(List<int> existingNodeIds, List<int> newNodeIds)
        {
            // Returning here also keeps the builder below from producing an empty "in ()" list.
            if (!newNodeIds.Any())
            {
                return new List<TopologyDataEntry>();
            }

            InitValidator();

            // The IN lists are built as text from the integer ids instead of parameters, so the
            // list length can vary.
            StringBuilder queryBuilder = new StringBuilder(@"SELECT DISTINCT * FROM TopologyData WHERE " +
                                                           " SourceNodeId " + "in ");
            // The capacity is only an initial size hint; the builder grows as needed for
            // multi-digit ids.
            StringBuilder sb = new StringBuilder(newNodeIds.Count * 2);
            sb.Append("(");
            foreach (var id in newNodeIds)
            {
                // Each id is followed by a comma, so [3, 7] gives "(3,7," at this point.
                sb.AppendFormat("{0}{1}", id, ",");
                
            }
            // Overwriting the trailing comma closes the list: "(3,7," becomes "(3,7)".
            sb[sb.Length-1] = ')';
            queryBuilder.Append(sb);
            queryBuilder.Append(" or MappedNodeId in ");
            // The same list is appended twice, giving "SourceNodeId in (3,7) or MappedNodeId in
            // (3,7)".
            queryBuilder.Append(sb);
          
            // The query returns every row touching a new node; rows whose other end is neither
            // existing nor new are dropped below.
            var rawData = sqlHelper.ExecuteDataTable(queryBuilder.ToString());

            var data = new List<TopologyDataEntry>();
            foreach (DataRow row in rawData.AsEnumerable())
            {
                var sourceNodeId = row.Field<int>("SourceNodeID");
                var mappedNodeId = row.Field<int>("MappedNodeId");
                var isSourceNodeExisting = existingNodeIds.Contains(sourceNodeId);
                var isMappedNodeExisting = existingNodeIds.Contains(mappedNodeId);
                var isSourceNodeNew = newNodeIds.Contains(sourceNodeId);
                var isMappedNodeNew = newNodeIds.Contains(mappedNodeId);
                // With existing [1] and new [3], rows 1→3, 3→1 and 3→3 are kept and 3→9 is
                // dropped. Rows between two existing nodes never reach this point, since the query
                // requires a new node.
                if ((isSourceNodeExisting && isMappedNodeNew) || (isMappedNodeExisting && isSourceNodeNew) || (isMappedNodeNew && isSourceNodeNew))
                {
                    // The endpoint ids already read for the filter are reused; the other columns
                    // map as in the other readers.
                    TopologyDataEntry dataEntry = new TopologyDataEntry
                    {
                        Id = (int)row.Field<long>("Id"),
                        SourceNodeID = sourceNodeId,
                        SourceInterfaceID = row.Field<int?>("SourceInterfaceID"),
                        MappedNodeID = mappedNodeId,
                        MappedInterfaceID = row.Field<int?>("MappedInterfaceID"),
                        DataSourceNodeID = row.Field<int>("DataSourceNodeID"),
                        ConnectionType = row.Field<int>("ConnectionType"),
                        LastUpdateUtc = row.Field<DateTime>("LastUpdateUtc"),
                        PortId = row.Field<int>("PortId"),
                        MappedMacAddress = row.Field<string>("MappedMacAddress"),
                        MergedStatus = (MergedStatus) (row.Field<int?>("MergedStatus") == null ? 0 : row.Field<int>("MergedStatus")),
                        EtherchannelId = row.Field<int>("EtherchannelId")
                    };
                    string cidr;
                    string cidrBase = row.Field<string>("BaseCIDR");

                    if (cidrBase != null && SubnetHelper.IsCidrNotation(cidrBase, out cidr))
                    {
                        var basemask = cidr.Split('/');
                        dataEntry.BaseSubnet = new Subnet(basemask[0], SubnetHelper.CidrToDecimalMask(int.Parse(basemask[1])));
                    }
                    
                    data.Add(dataEntry);
                }
            }
            return data;
        }

        /// <summary>
        /// Deletes rows by Id in one statement. An empty sequence runs no command and skips
        /// InitValidator.
        /// </summary>
        public void DeleteConnections(IEnumerable<int> ids)
        {
            // Materialised once so the sequence is enumerated a single time for both the emptiness
            // check and the join.
            var idList = ids.ToList();
            if (idList.Any())
            {
                InitValidator();
                // For ids [4, 9] the command is "DELETE from [TopologyData] WHERE Id in (4,9)".
                string query = string.Format(@"DELETE from [TopologyData] WHERE Id in ({0})", string.Join(",", idList));
                sqlHelper.ExecuteNonQuery(query);
            }
        }

        /// <summary>
        /// Overwrites every column of the row whose Id matches the entry, with the same value
        /// conversions as Insert. A null entry returns without a command, and an Id with no row
        /// updates nothing.
        /// </summary>
        public void Update(TopologyDataEntry topologyData)
        {
            if (topologyData == null)
            {
                return;
            }

            InitValidator();

            // LastUpdateUtc is set to the current UTC time, not copied from the entry, so each
            // update refreshes it.
            sqlHelper.ExecuteNonQuery(null, @"UPDATE [Topologydata] SET 
                    BaseCIDR = @baseCidr, 
                    ConnectionType = @ConnectionType, 
                    SourceNodeId = @SourceNodeID, 
                    SourceInterfaceId = @SourceInterfaceID, 
                    MappedNodeId = @MappedNodeID,
                    MappedInterfaceId = @MappedInterfaceID, 
                    DataSourceNodeId = @DataSourceNodeID, 
                    LastUpdateUtc = @LastUpdateUtc, 
                    PortId = @PortId, 
                    MappedMacAddress = @MappedMacAddress, 
                    MergedStatus = @MergedStatus, 
                    EtherchannelId = @EtherchannelId WHERE Id = @Id",
                new[]
                {
                    provider.ProvideDbParameter("@Id", topologyData.Id),
                    provider.ProvideDbParameter("@baseCidr", DbType.String,  topologyData.BaseSubnet != null ? $"{topologyData.BaseSubnet.SubnetIP}/{SubnetHelper.SubnetToCIDR(topologyData.BaseSubnet.SubnetMask)}" : DBNull.Value),
                    provider.ProvideDbParameter("@ConnectionType", topologyData.ConnectionType),
                    provider.ProvideDbParameter("@SourceNodeID", topologyData.SourceNodeID),
                    provider.ProvideDbParameter("@SourceInterfaceID", (object)topologyData.SourceInterfaceID ?? DBNull.Value),
                    provider.ProvideDbParameter("@MappedNodeID", topologyData.MappedNodeID),
                    provider.ProvideDbParameter("@MappedInterfaceID", (object)topologyData.MappedInterfaceID ?? DBNull.Value),
                    provider.ProvideDbParameter("@DataSourceNodeID", topologyData.DataSourceNodeID),
                    provider.ProvideDbParameter("@LastUpdateUtc", DateTime.UtcNow),
                    provider.ProvideDbParameter("@PortId", topologyData.PortId),
                    provider.ProvideDbParameter("@MappedMacAddress", topologyData.MappedMacAddress ?? (object)DBNull.Value),
                    provider.ProvideDbParameter("@MergedStatus", topologyData.MergedStatus),
                    provider.ProvideDbParameter("@EtherchannelId", topologyData.EtherchannelId)
                });
        }
    }
}
