/*
 * Stores and reads discovered network nodes in the DiscoveredNodes table, together with each
 * node's custom properties, roles and topology connection counts, which live in other tables.
 * Writes go through StoreDiscoveredNodes, which reads every stored node, splits the input into
 * inserts and updates by NodeID, and then runs both batches through ExecuteNonQueryForCollection,
 * which also rewrites custom properties and roles. Reads share ReadNode, which maps columns by
 * position, and then attach roles, custom properties and connection counts from helper accessors.
 * Initialize must run before any other member, because it creates the helper accessors that most
 * methods use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;

using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data.DAL;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Extensions;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.NTM.Data.DAL.Discovery
{
    /// <summary>
    /// Combines raw SQL run through the inherited sqlHelper and provider with three helper
    /// accessors for the data that belongs to each node.
    /// </summary>
    public class DiscoveredNodesDAL : DirectDatabaseAccessorBase, IDiscoveredNodesDataAccessor
    {
        /// <summary>
        /// These three accessors stay null until Initialize runs; reads, stores and deletes all
        /// call into them.
        /// </summary>
        private ICustomPropertiesDataAccessor customPropertiesDataAccessor;
        private INodeRolesDataAccessor rolesDataAccessor;
        private IDiscoveredNodesOriginalDataAccessor originalDataAccessor;

        public override void Initialize(StoreBase storeBase)
        {
            // The base class is initialized first, so sqlHelper and provider exist before the
            // factory is set up with the same store.
            base.Initialize(storeBase);

            // The factory is given the same store, so the helper accessors work against the same
            // data as this accessor.
            DirectDataAccessorsFactory factory = new DirectDataAccessorsFactory();
            factory.Initialize(storeBase);

            rolesDataAccessor = factory.GetDataAccessor<INodeRolesDataAccessor>();
            customPropertiesDataAccessor = factory.GetDataAccessor<ICustomPropertiesDataAccessor>();
            originalDataAccessor = factory.GetDataAccessor<IDiscoveredNodesOriginalDataAccessor>();
        }

        public void StoreDiscoveredNodes(List<DiscoveredNodeEntry> nodes)
        {
            InitValidator();

            // A null list throws, but an empty list returns before any query runs, so nothing is
            // read or written.
            if (nodes == null)
            {
                throw new ArgumentNullException("nodes");
            }

            if (nodes.Count == 0)
            {
                return;
            }

            List<DiscoveredNodeEntry> toInsert, toUpdate;
            // Reads every stored node and splits the input by NodeID: unseen IDs are inserted and
            // known IDs are updated, and only the first entry for any ID is kept.
            GetSqlSubsets(nodes, out toInsert, out toUpdate);

            // The parameters are created without values; ExecuteNonQueryForCollection supplies one
            // value row per node, in the same order as commonParams.
            var nodeIdParam = provider.ProvideDbParameter("NodeID", DbType.Int32);
            var ipAddressParam = provider.ProvideNoValueDbParameter("IPAddress", DbType.String, 50);
            var hostnameParam = provider.ProvideNoValueDbParameter("Hostname", DbType.String, 255);
            var dnsParam = provider.ProvideNoValueDbParameter("DNS", DbType.String, 255);
            var subTypeParam = provider.ProvideNoValueDbParameter("Subtype", DbType.String, 50);
            var snmpVersionParam = provider.ProvideNoValueDbParameter("SnmpVersion", DbType.String, 50);
            var vendorParam = provider.ProvideNoValueDbParameter("Vendor", DbType.String, 255);
            var vendorIconParam = provider.ProvideNoValueDbParameter("VendorIcon", DbType.String, 255);
            var machineTypeParam = provider.ProvideNoValueDbParameter("MachineType", DbType.String, 255);
            var sysObjectIdParam = provider.ProvideNoValueDbParameter("SysObjectId", DbType.String, 255);
            var sysDescriptionParam = provider.ProvideNoValueDbParameter("SysDescription", DbType.String, 255);
            var sysNameParam = provider.ProvideNoValueDbParameter("SysName", DbType.String, 255);
            var sysServicesParam = provider.ProvideDbParameter("SysServices", DbType.Int32);
            var locationParam = provider.ProvideNoValueDbParameter("Location", DbType.String, 255);
            var credentialsIDParam = provider.ProvideDbParameter("CredentialsID", DbType.Int32);
            var profileIdParam = provider.ProvideDbParameter("ProfileId", DbType.Int32);
            var mergingCriteriaParam = provider.ProvideDbParameter("MergingCriteria", DbType.Int32);
            var mergedStatusParam = provider.ProvideDbParameter("MergedStatus", DbType.Int32);
            var lastUpdateUtcParam = provider.ProvideDbParameter("LastUpdateUtc", DbType.DateTime);
            var contactParam = provider.ProvideDbParameter("Contact", DbType.String, 255);
            var displayNameParam = provider.ProvideDbParameter("DisplayName", DbType.String, 255);
            var isEditedByUserParam = provider.ProvideDbParameter("IsEditedByUser", DbType.Boolean);
            var namesHistoryParam = provider.ProvideDbParameter("NamesHistory", DbType.String, 255);
            var serialNumberParam = provider.ProvideDbParameter("SerialNumber", DbType.String, 255);
            DbParameter serviceTagParam = provider.ProvideDbParameter("ServiceTag", DbType.String, 255);

            // The order here must match the order in which ExecuteNonQueryForCollection adds
            // values, so each value lands in the right parameter; SnmpVersion comes before Subtype
            // in both places.
            var commonParams = new List<DbParameter>()
            {
                nodeIdParam, 
                ipAddressParam, 
                hostnameParam, 
                dnsParam, 
                snmpVersionParam,
                subTypeParam,
                vendorParam,
                vendorIconParam,
                machineTypeParam,
                sysObjectIdParam,
                sysDescriptionParam,
                sysNameParam,
                sysServicesParam,
                locationParam,
                credentialsIDParam,
                profileIdParam,
                mergingCriteriaParam,
                mergedStatusParam,
                lastUpdateUtcParam,
                contactParam,
                displayNameParam,
                isEditedByUserParam,
                namesHistoryParam,
                serialNumberParam,
                serviceTagParam,
            };

            // Inserts run before updates. The same parameter list serves both statements, and the
            // UPDATE uses @NodeID only in its WHERE clause.
            ExecuteNonQueryForCollection(@"INSERT INTO [DiscoveredNodes] 
                (
                    NodeID, 
                    IPAddress,
                    Hostname, 
                    DNS, 
                    Subtype, 
                    SnmpVersion, 
                    Vendor, 
                    VendorIcon, 
                    MachineType, 
                    SysObjectID, 
                    SysDescription, 
                    [SysName], 
                    SysServices, 
                    Location, 
                    CredentialsID, 
                    ProfileId, 
                    MergingCriteria, 
                    MergedStatus, 
                    LastUpdateUtc, 
                    Contact, 
                    DisplayName, 
                    IsEditedByUser, 
                    NamesHistory,
                    SerialNumber,
                    ServiceTag
                )
                VALUES
                (
                    @NodeID, 
                    @IPAddress,
                    @Hostname, 
                    @DNS, 
                    @Subtype, 
                    @SnmpVersion, 
                    @Vendor, 
                    @VendorIcon, 
                    @MachineType, 
                    @SysObjectId,
                    @SysDescription, 
                    @SysName, 
                    @SysServices, 
                    @Location, 
                    @CredentialsID, 
                    @ProfileId, 
                    @MergingCriteria, 
                    @MergedStatus, 
                    @LastUpdateUtc, 
                    @Contact, 
                    @DisplayName, 
                    @IsEditedByUser, 
                    @NamesHistory,
                    @SerialNumber,
                    @ServiceTag
                )", toInsert, commonParams);

            // Every column except NodeID is overwritten from the entry, so an update replaces the
            // whole stored row, not just the changed fields.
            ExecuteNonQueryForCollection(@"UPDATE [DiscoveredNodes]
                SET IPAddress = @IPAddress, Hostname = @Hostname, DNS = @DNS, Subtype = @Subtype, SnmpVersion = @SnmpVersion, 
                Vendor = @Vendor, VendorIcon=@VendorIcon, MachineType = @MachineType, SysObjectId = @SysObjectId, SysDescription = @SysDescription,SysName = @SysName, SysServices = @SysServices,
                Location = @Location, CredentialsID = @CredentialsID, ProfileId = @ProfileId, MergingCriteria = @MergingCriteria, MergedStatus = @MergedStatus, LastUpdateUtc = @LastUpdateUtc, Contact = @Contact, DisplayName = @DisplayName, 
                IsEditedByUser = @IsEditedByUser, NamesHistory = @NamesHistory, SerialNumber = @SerialNumber, ServiceTag = @ServiceTag 
                WHERE NodeID = @NodeID", toUpdate, commonParams);
        }

        public List<DiscoveredNodeEntry> GetAllNodes()
        {
            InitValidator();

            // Roles, custom properties and connection counts are each loaded once for all nodes
            // and then matched in memory, so the query count does not grow with the number of
            // nodes.
            var allroles = rolesDataAccessor.GetNodeRolesWithPrimaryFlag();
            List<CustomProperty> customProperties = customPropertiesDataAccessor.GetCustomProperties();
            Dictionary<int, int> nodeConnections = GetConnectionCountsForNodes();

            // The column order of this SELECT is the order ReadNode expects, because it reads
            // fields by ordinal.
            return sqlHelper.ExecuteReader(null, @"SELECT NodeId,
	IPAddress,		
	Hostname,
	DNS,	
	Subtype,
	SnmpVersion,
	Vendor,
	VendorIcon,
	MachineType,
	SysObjectID,
	SysDescription,
	[SysName],
	SysServices,
	Location,
	CredentialsId,
	ProfileId,
	MergingCriteria,
	MergedStatus,
	LastUpdateUtc,
	Contact,
	DisplayName,
	IsEditedByUser,
	NamesHistory,
	SerialNumber,
	ServiceTag FROM [DiscoveredNodes]",
                reader =>
                {
                    List<DiscoveredNodeEntry> nodes = new List<DiscoveredNodeEntry>();
                    while (reader.Read())
                    {
                        var node = ReadNode(reader);
                        // Each role entry pairs a role (Item1) with a primary flag (Item2); the
                        // first flagged entry becomes the primary role, and a node with no flagged
                        // role gets a null PrimaryRole.
                        var primaryRole = allroles.ContainsKey(node.NodeID) ? allroles[node.NodeID].FirstOrDefault(r => r.Item2 == true) : null;

                        node.CustomProperties =
                            customProperties.Where(x => x.NetObjectId == node.NodeID).ToList();
                        // A node with no entry in the roles dictionary gets an empty list, not
                        // null.
                        node.Roles = allroles.ContainsKey(node.NodeID) ? allroles[node.NodeID].Select(x => x.Item1).ToList() : new List<NodeRole>();
                        node.PrimaryRole = primaryRole?.Item1;
                        
                        // Nodes that never appear in TopologyData keep whatever
                        // InvolvedConnectionsCount the entry already holds.
                        if (nodeConnections.ContainsKey(node.NodeID))
                        {
                            node.InvolvedConnectionsCount = nodeConnections[node.NodeID];
                        }

                        nodes.Add(node);
                    }

                    return nodes;
                });
        }

        /// <summary>
        /// For example, alias "n" and a clause "X x ON x.NodeId = n.NodeId WHERE ..." give "SELECT
        /// distinct n.* FROM [DiscoveredNodes] n INNER JOIN X x ON ...". Both strings go into the
        /// SQL text as written.
        /// </summary>
        public List<DiscoveredNodeEntry> GetNodesByIdUsingJoinClause(string mainTblAlis, string joinAndWhereClause)
        {
            InitValidator();

            // Selecting alias.* hands ReadNode the table's own column order, so that order must
            // match the ordinals ReadNode reads.
            string sqlQueery = string.Format(@"SELECT distinct {0}.* FROM [DiscoveredNodes] {0} INNER JOIN {1} ",
                                mainTblAlis, joinAndWhereClause);

            var allroles = rolesDataAccessor.GetNodeRolesWithPrimaryFlag();
            List<CustomProperty> customProperties = customPropertiesDataAccessor.GetCustomProperties();
            Dictionary<int, int> nodeConnections = GetConnectionCountsForNodes();

            return sqlHelper.ExecuteReader(null, sqlQueery, reader =>
            {
                List<DiscoveredNodeEntry> nodes = new List<DiscoveredNodeEntry>();
                while (reader.Read())
                {
                    var node = ReadNode(reader);
                    var primaryRole = allroles.ContainsKey(node.NodeID) ? allroles[node.NodeID].FirstOrDefault(r => r.Item2 == true) : null;

                    node.CustomProperties =
                        customProperties.Where(x => x.NetObjectId == node.NodeID).ToList();
                    node.Roles = allroles.ContainsKey(node.NodeID) ? allroles[node.NodeID].Select(x => x.Item1).ToList() : new List<NodeRole>();
                    node.PrimaryRole = primaryRole?.Item1;

                    if (nodeConnections.ContainsKey(node.NodeID))
                    {
                        node.InvolvedConnectionsCount = nodeConnections[node.NodeID];
                    }

                    nodes.Add(node);
                }

                return nodes;
            });
        }

        private Dictionary<int, int> GetConnectionCountsForNodes()
        {
            // Each TopologyData row contributes its source node and its mapped node separately. A
            // row with source 5 and mapped 7 adds one to each, and a row where both are 5 adds two
            // to node 5.
            const string sqlQuery = @"SELECT NodeId, COUNT(NodeId) AS Count FROM 
(select SourceNodeId as NodeId from TopologyData
Union all
select MappedNodeId as NodeId from TopologyData) as A
GROUP BY NodeId
HAVING COUNT(*) > 0";
            var table = sqlHelper.ExecuteDataTable(sqlQuery);
            // The count is passed through Convert.ToInt32 instead of Field<int>, so an Int64 count
            // from the provider still converts. A null NodeId in the topology data would make
            // Field<int> throw.
            return table.AsEnumerable().ToDictionary(row => row.Field<int>(0), row => Convert.ToInt32(row.Field<object>(1)));
        }


        /// <summary>
        /// Counts matching TopologyData rows, not endpoints, so a row whose source and mapped node
        /// are both nodeId counts once here.
        /// </summary>
        public int GetConnectionCountsForNode(int nodeId)
        {
            const string sqlQuery = @"SELECT COUNT(*) FROM TopologyData
Where SourceNodeId = @nodeId or MappedNodeId = @nodeId";
            var param = new List<DbParameter>
            {
                provider.ProvideDbParameter("@nodeId",
                    DbType.Int32, nodeId),
            };

            return Convert.ToInt32(sqlHelper.ExecuteScalar(sqlQuery, param.ToList()));
        }

        public DiscoveredNodeEntry GetNodeById(int id)
        {
            InitValidator();

            // SELECT * depends on the table's column order matching the ordinals used in ReadNode.
            const string query = "SELECT * FROM DiscoveredNodes WHERE NodeId = @nodeId";
            var parameters = new DbParameter[]
            {
                provider.ProvideDbParameter("@nodeId",
                    DbType.Int32, id),
            };

            return sqlHelper.ExecuteReader(null, query, reader =>
            {
                // Stays null when no row matches, so callers get null for an unknown ID.
                DiscoveredNodeEntry node = null;

                while (reader.Read())
                {
                    node = ReadNode(reader);

                    // Unlike the bulk reads, each matched node runs its own role, custom property
                    // and connection count queries.
                    var roles = rolesDataAccessor.GetNodeRolesWithPrimaryFlag(node.NodeID).ToList();
                    var primaryRole = roles.FirstOrDefault(r => r.Item2 == true);

                    node.CustomProperties = customPropertiesDataAccessor.GetCustomProperties(node.NodeID);
                    node.Roles = roles.Select(r => r.Item1).ToList();
                    node.PrimaryRole = primaryRole?.Item1;
                    node.InvolvedConnectionsCount = GetConnectionCountsForNode(id);
                }

                return node;
            }, parameters);
        }

        public int? GetNodeIdByIPAddress(System.Net.IPAddress ip)
        {
            // A null address returns null before InitValidator runs or any query is sent.
            if(ip == null)
            {
                return null;
            }

            InitValidator();

            const string queryFindOnly = "SELECT NodeId FROM DiscoveredNodes WHERE IPAddress = @IPAddress";
            const string querySearchedAddreses = "SELECT NodeId FROM NodeIPAddresses WHERE IPAddress = @IPAddress";
            
            int? nodeId = null;

            // The address is compared as the text from IPAddress.ToString, which must match how
            // addresses were written in ExecuteNonQueryForCollection.
            DbParameter[] parameters = new DbParameter[]
            {
                provider.ProvideDbParameter("IPAddress", DbType.String, ip.ToString()),
            };

            // The primary address table is checked first; if several rows match, the last one read
            // wins.
            sqlHelper.ExecuteReader(null, queryFindOnly, reader =>
            {
                while (reader.Read())
                {
                    nodeId = reader.GetInt32(0);
                }

                return 0;
            }, parameters);

            // Only when no node has this as its primary address is NodeIPAddresses searched, and
            // there the first matching row wins.
            if(nodeId.HasValue == false)
            {
                sqlHelper.ExecuteReader(null, querySearchedAddreses, reader =>
                {
                    while (reader.Read())
                    {
                        nodeId = reader.GetInt32(0);
                        break;
                    }

                    return 0;
                }, parameters);
            }

            return nodeId;
        }

        public void DeleteAllDiscoveredNodes()
        {
            InitValidator();

            const string query = "DELETE FROM [DiscoveredNodes]";

            // Node rows are deleted first, and then all custom properties, node roles and original
            // node data are cleared through the helper accessors.
            sqlHelper.ExecuteNonQuery(query);

            customPropertiesDataAccessor.RemoveCustomProperties();

            rolesDataAccessor.RemoveNodeRoles();

            originalDataAccessor.ClearData();
        }

        public void RemoveNodeById(int nodeId)
        {
            InitValidator();

            const string query = "DELETE FROM [DiscoveredNodes] WHERE NodeId = @nodeId";

            // Only this node's row is deleted here; its custom property values, roles and original
            // data are removed next by ID.
            sqlHelper.ExecuteNonQuery(null, query, new DbParameter[]
            {
                provider.ProvideDbParameter("nodeId", DbType.Int32, nodeId), 
            });

            customPropertiesDataAccessor.RemovePropertyValuesForNetObject(nodeId);
            rolesDataAccessor.RemoveNodeRoles(nodeId);
            originalDataAccessor.RemoveNodeDataById(nodeId);
        }

        /// <summary>
        /// Updates only the named columns of one node. Parameter names come from each SqlProperty's
        /// Name, so the names must be real DiscoveredNodes column names.
        /// </summary>
        public void StoreNodeProperty(int nodeId, params SqlProperty[] nodeProperties)
        {
            string updatingPropertyStr = GetUpdatingPropertiesSqlString(nodeProperties);
            string query = string.Format("UPDATE [DiscoveredNodes] SET {0} WHERE NodeID = @NodeID", updatingPropertyStr);
            var nodeIdParam = provider.ProvideDbParameter("NodeID", DbType.Int32);

            var parameters = new List<DbParameter>(){ nodeIdParam };
            // Values are positional: nodeId comes first to match nodeIdParam, followed by the
            // property values in the same order as their parameters.
            var values = new ArrayList(){nodeId};

            parameters.AddRange(GetDbParameterList(nodeProperties));
            values.AddRange(GetDbValueList(nodeProperties));

            // A single value row is sent, so the UPDATE runs once.
            var valueArray = new List<ArrayList>() {values};

            sqlHelper.ExecuteNonQuery(null, query, parameters, valueArray);
        }

        private string GetUpdatingPropertiesSqlString(params SqlProperty[] nodeProperties)
        {
            var propertyNames = new string[nodeProperties.Length];

            for (int i = 0; i < propertyNames.Length; i++)
            {
                // For properties Vendor and Location the result is "Vendor = @Vendor,Location =
                // @Location".
                propertyNames[i] = string.Format("{0} = @{0}", nodeProperties[i].Name);
            }

            return string.Join(",", propertyNames);
        }

        private List<DbParameter> GetDbParameterList(params SqlProperty[] nodeProperties)
        {
            // The parameters follow the order of nodeProperties, which GetDbValueList and the SET
            // clause also follow.
            List<DbParameter> paramerList = new List<DbParameter>(nodeProperties.Length);

            foreach (var property in nodeProperties)
            {
                paramerList.Add(GetDbParameter(property));
            }

            return paramerList;
        }

        private List<object> GetDbValueList(params SqlProperty[] nodeProperties)
        {
            List<object> values = new List<object>(nodeProperties.Length);

            foreach (var property in nodeProperties)
            {
                values.Add(property.Value);
            }

            return values;
        }

        private DbParameter GetDbParameter(SqlProperty property)
        {
            return GetDbParameter(property.Name, property.Value, property.Length);
        }

        /// <summary>
        /// Only string values use propertyLength; int and bool parameters ignore it.
        /// </summary>
        private DbParameter GetDbParameter(string propertyName, object value, int propertyLength)
        {
            if (value is string)
            {
                return provider.ProvideDbParameter(propertyName, DbType.String, propertyLength);
            }

            if (value is int)
            {
                return provider.ProvideDbParameter(propertyName, DbType.Int32);
            }

            if (value is bool)
            {
                return provider.ProvideDbParameter(propertyName, DbType.Boolean);
            }

            // Values of any other type, including null, throw NotImplementedException, so
            // StoreNodeProperty can only write strings, ints and bools.
            throw new NotImplementedException();
        }

        private void GetSqlSubsets(IEnumerable<DiscoveredNodeEntry> nodes, out List<DiscoveredNodeEntry> toInsert, out List<DiscoveredNodeEntry> toUpdate)
        {
            toInsert = new List<DiscoveredNodeEntry>();
            toUpdate = new List<DiscoveredNodeEntry>();

            // Compares against all stored nodes, which also loads their roles, custom properties
            // and connection counts.
            List<DiscoveredNodeEntry> stored = GetAllNodes();

            foreach (var node in nodes)
            {
                // For example, with NodeID 3 stored and input IDs [1, 1, 3, 3], the first 1 is
                // inserted, the first 3 is updated, and the repeated entries are dropped.
                var condition = stored.All(x => x.NodeID != node.NodeID) && toInsert.All(x => x.NodeID != node.NodeID);

                if (condition)
                {
                    toInsert.Add(node);
                }
                else if (stored.Any(x => x.NodeID == node.NodeID) && toUpdate.All(x => x.NodeID != node.NodeID))
                {
                    toUpdate.Add(node);
                }
            }
        }

        private DiscoveredNodeEntry ReadNode(DbDataReader reader)
        {
            DiscoveredNodeEntry node;
            int nodeId;
            string ip;
            string hostname;
            string dns;
            string subType;
            string snmpVersion;
            string vendor;
            string vendorIcon;
            string machineType;
            string sysObjectId;
            string sysName;
            int? credentialsId;
            string sysDescription;
            int sysServices;
            string location;
            int? profileId;
            int mergingCriteria;
            int mergedStatus;
            DateTime lastUpdateUtc;
            string contact;
            bool isEditedByUser;
            string nodeCustomName;

            // Fields are read by ordinal 0 to 24 in the order of the GetAllNodes SELECT. NodeId
            // and LastUpdateUtc are read directly, so a null in either throws.
            nodeId = reader.GetInt32(0);
            ip = ValueOrDefault<string>(reader, 1);
            hostname = ValueOrDefault<string>(reader, 2);
            dns = ValueOrDefault<string>(reader, 3);
            // A null Subtype or SnmpVersion defaults to "None" before Enum.Parse; any text that is
            // not an enum member name makes Enum.Parse throw.
            subType = ValueOrDefault<string>(reader, 4, "None");
            snmpVersion = ValueOrDefault<string>(reader, 5, "None");
            vendor = ValueOrDefault<string>(reader, 6, "Unknown");
            vendorIcon = ValueOrDefault<string>(reader, 7, "Unknown.gif");
            machineType = ValueOrDefault<string>(reader, 8, "Unknown");
            sysObjectId = ValueOrDefault<string>(reader, 9);
            sysDescription = ValueOrDefault<string>(reader, 10);
            sysName = ValueOrDefault<string>(reader, 11);
            sysServices = ValueOrDefault<int>(reader, 12);
            // Location defaults to an empty string, while the other string columns without a
            // default stay null.
            location = ValueOrDefault<string>(reader, 13, string.Empty);
            credentialsId = ValueOrDefault<int?>(reader, 14);
            profileId = ValueOrDefault<int>(reader, 15);
            mergingCriteria = ValueOrDefault<int>(reader, 16);
            mergedStatus = ValueOrDefault<int>(reader, 17);
            lastUpdateUtc = reader.GetDateTime(18);
            contact = ValueOrDefault<string>(reader, 19);
            nodeCustomName = ValueOrDefault<string>(reader, 20);
            isEditedByUser = ValueOrDefault<bool>(reader, 21);
            // The last three columns are read with GetFieldIfExists instead of ValueOrDefault.
            var namesHistory = reader.GetFieldIfExists<string>(22);
            var serialNumber = reader.GetFieldIfExists<string>(23);
            var serviceTag = reader.GetFieldIfExists<string>(24);

            node = new DiscoveredNodeEntry()
            {
                NodeID = nodeId,
                IPAddress = string.IsNullOrWhiteSpace(ip) ? null : System.Net.IPAddress.Parse(ip),
                HostName = hostname,
                DNS = dns,
                SubType = (DiscoveredNodeSubType)Enum.Parse(typeof(DiscoveredNodeSubType), subType),
                SnmpVersion = (Orion.Core.Models.Credentials.SNMPVersion)Enum.Parse(typeof(Orion.Core.Models.Credentials.SNMPVersion), snmpVersion),
                Contact = contact,
                CredentialId = credentialsId,
                Vendor = vendor,
                VendorIcon = vendorIcon,
                MachineType = machineType,
                SysObjectId = sysObjectId,
                SysName = sysName,
                SysDescription = sysDescription,
                SysServices = sysServices,
                Location = location,
                ProfileID = profileId,
                MergedStatus = (MergedStatus)mergedStatus,
                MergingCriteria = mergingCriteria,
                LastUpdateUtc = lastUpdateUtc,
                CustomName = nodeCustomName,
                IsEditedByUser = isEditedByUser,
                NamesHistory = namesHistory,
                SerialNumber = serialNumber,
                ServiceTag = serviceTag,
            };
            return node;
        }

        private void ExecuteNonQueryForCollection(string query, List<DiscoveredNodeEntry> collection, List<DbParameter> sqlParameters)
        {
            // Builds one positional value row per entry, in the order of commonParams in
            // StoreDiscoveredNodes.
            var valuesTable = collection.Select(entry =>
            {
                var valuesLine = new ArrayList();

                valuesLine.Add(entry.NodeID);
                valuesLine.Add(GetValueOrDBNull(entry.IPAddress == null ? null : entry.IPAddress.ToString()));
                valuesLine.Add(
                    GetValueOrDBNull(string.IsNullOrEmpty(entry.HostName)
                        ? (entry.IPAddress == null ? null : entry.IPAddress.ToString())
                        : entry.HostName));
                valuesLine.Add(GetValueOrDBNull(entry.DNS));
                // The enums are stored by name, which ReadNode later turns back into values with
                // Enum.Parse.
                valuesLine.Add(entry.SnmpVersion.ToString());
                valuesLine.Add(entry.SubType.ToString());
                valuesLine.Add((object)entry.Vendor ?? DBNull.Value);
                valuesLine.Add((object)entry.VendorIcon ?? DBNull.Value);
                valuesLine.Add((object)entry.MachineType ?? DBNull.Value);
                valuesLine.Add((object)entry.SysObjectId ?? DBNull.Value);
                valuesLine.Add((object)entry.SysDescription ?? DBNull.Value);
                valuesLine.Add((object)entry.SysName ?? DBNull.Value);
                valuesLine.Add(entry.SysServices);
                valuesLine.Add((object)entry.Location ?? DBNull.Value);
                valuesLine.Add((object)entry.CredentialId ?? DBNull.Value);
                valuesLine.Add((object)entry.ProfileID ?? DBNull.Value);
                valuesLine.Add((object)entry.MergingCriteria ?? DBNull.Value);
                // A null MergedStatus is stored as the enum's default value, not as DBNull.
                valuesLine.Add(entry.MergedStatus.GetValueOrDefault());
                // The current UTC time is stored here as the time of this write.
                // Whatever the entry holds for that field is ignored.
                valuesLine.Add(DateTime.UtcNow);
                valuesLine.Add((object)entry.Contact ?? DBNull.Value);
                valuesLine.Add((object)entry.CustomName ?? DBNull.Value);
                valuesLine.Add(entry.IsEditedByUser);
                valuesLine.Add((object)entry.NamesHistory ?? DBNull.Value);
                valuesLine.Add((object)entry.SerialNumber ?? DBNull.Value);
                valuesLine.Add((object)entry.ServiceTag ?? DBNull.Value);
                return valuesLine;
            }).ToList();

            // All rows go through one ExecuteNonQuery call, with the same parameter objects filled
            // from each value row.
            sqlHelper.ExecuteNonQuery(null, query, sqlParameters, valuesTable);

            foreach (var node in collection)
            {
                if (node.CustomProperties != null)
                {
                    foreach (var customProperty in node.CustomProperties)
                    {
                        // Setting NetObjectId changes the caller's CustomProperty objects, so each
                        // one is linked to its node before it is stored.
                        customProperty.NetObjectId = node.NodeID;
                        customPropertiesDataAccessor.StoreCustomProperty(customProperty);
                    }
                }
            }

            foreach (var node in collection)
            {
                // Existing roles are always removed first, so a node whose Roles is null ends up
                // with no roles at all.
                rolesDataAccessor.RemoveNodeRoles(node.NodeID);

                if (node.Roles != null)
                {
                    foreach (var node_Role in node.Roles)
                    {
                        // A role is primary only when it equals the node's PrimaryRole.
                        var isPrimary = node_Role == node.PrimaryRole;

                        // An OT_PLC role on a node whose MachineType contains "Server" is never
                        // primary. It also adds a PORT role with a final argument of true, while
                        // every other AddNodeRole call here passes false.
                        if (node_Role == NodeRole.OT_PLC && node.MachineType != null && node.MachineType.Contains("Server"))
                        {
                            isPrimary = false;
                            rolesDataAccessor.AddNodeRole(node.NodeID, NodeRole.PORT, false, true);
                        }

                        rolesDataAccessor.AddNodeRole(node.NodeID, node_Role, isPrimary, false);
                    }
                }
            }
        }
    }
}
