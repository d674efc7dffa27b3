/*
 * Stores and reads discovered virtualization nodes in the VIMDiscoveredNodes table, along with
 * each node's guest IP addresses in VirtualizationGuestMap. The save methods choose between insert
 * and update by matching NodeId against rows already in the table. They then assign a node role
 * through the roles accessor obtained in Initialize and rewrite the node's guest map. The read
 * methods that return node objects load the node rows first, then run one guest-address query per
 * node. The delete methods remove node rows before guest map rows, and Initialize must run before
 * any save because it supplies the roles accessor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.VIM.Data;
using ValteMex.VIM.Common;

namespace ValteMex.NTM.Data.DAL.Discovery
{
    public class VimDiscoveryDAL : DirectDatabaseAccessorBase, IVimDataAccessor, IVimDiscoveryDAL
    {
        /// <summary>
        /// The column list and parameter names here match those of UpdateQuery, so the bulk save
        /// can reuse one parameter list for both statements.
        /// </summary>
        private const string InsertQuery = @"INSERT INTO VIMDiscoveredNodes 
                                           (
                                                NodeID, VMwareESX, CredentialId, ServiceUriId, ParentVCenterIp, ProductVersion, ProductName, PlatformId
                                           )
                                           VALUES(@NodeId, @VMwareESX, @CredentialId , @ServiceUriId, @ParentVCenterIp, @ProductVersion, @ProductName, @PlatformId)";

        /// <summary>
        /// Rows are matched on NodeID only, so NodeId is treated as the unique key of a discovered
        /// node.
        /// </summary>
        private const string UpdateQuery = @"UPDATE VIMDiscoveredNodes 
                                            SET
                                                VMwareESX = @VMwareESX, CredentialID = @CredentialId, ServiceUriID = @ServiceUriId, ParentVCenterIp = @ParentVCenterIp,
                                                ProductVersion = @ProductVersion, ProductName = @ProductName, PlatformId = @PlatformId   
                                            WHERE NodeID = @NodeId";
        
        private const string deleteOldGuestMapQuery = "DELETE FROM VirtualizationGuestMap WHERE NodeId = @id";
        private const string addGuestMapQuery       = @"INSERT INTO VirtualizationGuestMap (NodeId, GuestIp) VALUES (@id, @guestIp)";
        private const string getGuestsMapQuery      = @"SELECT GuestIp FROM VirtualizationGuestMap WHERE NodeId = @id";
        /// <summary>
        /// Stays null until Initialize runs, so either save method called before Initialize would
        /// fail when it assigns a role.
        /// </summary>
        private INodeRolesDataAccessor rolesDataAccessor;
        
        public override void Initialize(StoreBase storeBase)
        {
            base.Initialize(storeBase);
            var dapFactory = new DirectDataAccessorsFactory();
            dapFactory.Initialize(storeBase);
            // The roles accessor is built from the same store as this accessor, so role rows and
            // node rows go to the same database.
            rolesDataAccessor = dapFactory.GetDataAccessor<INodeRolesDataAccessor>();
        }

        public void SaveVimDiscoveryPluginNode(VimDiscoveryPluginNode node)
        {
            InitValidator();
            
            // The existing rows for the node's platform are loaded only to decide, below, whether
            // this NodeId already has a row.
            var vimDiscoveryPluginNodes = GetVimDiscoveryPluginNodes(node.ProfileId, (VirtualizationPlatform)node.Platform);

            var parameters = new[]
            {
                provider.ProvideDbParameter("@NodeId", DbType.Int32, node.NodeId),
                provider.ProvideDbParameter("@VMwareESX", DbType.Boolean, (node.IsVMWareEsx == true ? 1 : 0)),
                provider.ProvideDbParameter("@CredentialId", DbType.Int32, node.CredentialId.HasValue ? node.CredentialId.Value : DBNull.Value),
                provider.ProvideDbParameter("@ServiceUriId", DbType.Int32, node.ServiceUriId),
                provider.ProvideDbParameter("@ParentVCenterIp", DbType.String, 50, node.ParentVCenterIp ?? (object)DBNull.Value),
                provider.ProvideDbParameter("@ProductVersion", DbType.String, 50, node.ProductVersion ?? (object)DBNull.Value),
                provider.ProvideDbParameter("@ProductName", DbType.String, 50, node.ProductName ?? (object)DBNull.Value),
                provider.ProvideDbParameter("@PlatformId", DbType.Int32, node.Platform)
            };

            // Example: if the platform already holds NodeIds 3 and 8, saving NodeId 8 runs
            // UpdateQuery and saving NodeId 9 runs InsertQuery.
            sqlHelper.ExecuteNonQuery(null, vimDiscoveryPluginNodes.All(record => record.NodeId != node.NodeId) ? InsertQuery : UpdateQuery,parameters);

            //In case of KVM the role will always be KVM Host
            if (node.Platform == (int)VirtualizationPlatform.Kvm)
            {
                rolesDataAccessor.AddNodeRole(node.NodeId, NodeRole.KvmHost);
            }
            else if (node.IsVMWareEsx != null)
            {
                // The role is chosen only when the ESX flag is known: true gives VSANHost and
                // false gives VSANNode. A null flag on a non-KVM node adds no role.
                rolesDataAccessor.AddNodeRole(node.NodeId, node.IsVMWareEsx == true ? NodeRole.VSANHost : NodeRole.VSANNode);
            }

            // store mapping between virt node and its guests
            HandleGuestsInfo(node);
        }

        /// <summary>
        /// Replaces the stored guest list for one node. Nodes that are not
        /// NtmVimDiscoveryPluginNode carry no guest addresses and leave the map untouched.
        /// </summary>
        private void HandleGuestsInfo(VimDiscoveryPluginNode node)
        {
            if (!(node is NtmVimDiscoveryPluginNode ntmNode))
                return;
            
            // The old rows are deleted first so that the inserts below leave exactly the current
            // guest list. Without this, guests that have gone would stay mapped and repeated saves
            // would add duplicates.
            sqlHelper.ExecuteNonQuery(null, deleteOldGuestMapQuery, provider.ProvideDbParameter("@id", DbType.Int32, node.NodeId));
            foreach (var guestIp in ntmNode.GuestAddresses)
            {
                sqlHelper.ExecuteNonQuery(null, addGuestMapQuery, provider.ProvideDbParameter("@id", DbType.Int32, node.NodeId),
                    provider.ProvideDbParameter("@guestIp", guestIp));
            }
        }
     
        public List<VimDiscoveryPluginNode> FetchAll()
        {
            InitValidator();

            var table = sqlHelper.ExecuteDataTable("SELECT * FROM VIMDiscoveredNodes");
            
       
            var list = new List<VimDiscoveryPluginNode>();
            // Every row is turned into an NtmVimDiscoveryPluginNode, which is why the loop below
            // can cast each list item to that type to set its guest addresses.
            list.AddRange(table.AsEnumerable().Select(t => new NtmVimDiscoveryPluginNode
            {
                CredentialId = t.Field<int?>("CredentialId") != null ? t.Field<int>("CredentialId") : null,
                Id = Convert.ToInt32(t.Field<long>("Id")), 
                IsVMWareEsx = t.Field<bool?>("VMwareESX"),
                NodeId = t.Field<int>("NodeID"),
                ParentVCenterIp = t.Field<string>("ParentVCenterIp"),
                ServiceUriId = t.Field<int>("ServiceUriId"),
                ProductVersion = t.Field<string>("ProductVersion"),
                ProductName = t.Field<string>("ProductName"),
                Platform = t.Field<int>("PlatformId")
            }));
            foreach (NtmVimDiscoveryPluginNode vm in list)
            {
                // One extra query runs per node, so the cost grows with the number of discovered
                // nodes.
                vm.GuestAddresses = sqlHelper.ExecuteReader(null, getGuestsMapQuery, reader =>
                {
                    var guests = new List<string>();
                    while (reader.Read())
                    {
                        guests.Add(reader.GetString(0));
                    }

                    return guests;
                }, provider.ProvideDbParameter("@id", DbType.Int32, vm.NodeId));
            }

            return list;
        }

        /// <summary>
        /// Returns the NodeIds of rows that are not ESX and have no parent vCenter IP, excluding
        /// PlatformId 2. Rows whose VMwareESX is NULL are also left out, because in SQL a NULL
        /// compared with 0 is not true.
        /// </summary>
        public IEnumerable<int> GetAllParentDCNodeIds()
        {
            InitValidator();
            return sqlHelper.ExecuteDataTable("SELECT NodeId FROM VIMDiscoveredNodes where " +
                                              " (VMwareESX = 0) AND (ParentVCenterIp IS NULL) AND (PlatformId <> 2)") 
                .AsEnumerable()
                .Select(t => t.Field<int>("NodeID")).ToList();
        }

        public List<VimDiscoveryPluginNode> FetchAllByNodeIds(int[] ids)
        {
            InitValidator();

            // The early return is needed because the list built below would be empty, and
            // Remove(0, 2) on an empty string throws ArgumentOutOfRangeException.
            if (ids == null || ids.Length == 0) 
                return new List<VimDiscoveryPluginNode>();
            
            // Example: ids {4, 9, 12} aggregate to ", 4, 9, 12". Removing the first two characters
            // gives "4, 9, 12" for the IN clause.
            var where = ids.Aggregate(string.Empty, (current, id) => current + $", {id}");
            var query = $"SELECT * FROM VIMDiscoveredNodes WHERE NodeId in ({where.Remove(0, 2)})";
          
            var table = sqlHelper.ExecuteDataTable(query);

            var list = new List<VimDiscoveryPluginNode>();
            list.AddRange(table.AsEnumerable().Select(t => new NtmVimDiscoveryPluginNode
            {
                CredentialId = t.Field<int?>("CredentialId") != null ? t.Field<int>("CredentialId") : null,
                Id = Convert.ToInt32(t.Field<long>("Id")),
                IsVMWareEsx = t.Field<bool?>("VMwareESX"),
                NodeId = t.Field<int>("NodeID"),
                ParentVCenterIp = t.Field<string>("ParentVCenterIp"),
                ServiceUriId = t.Field<int>("ServiceUriId"),
                ProductVersion = t.Field<string>("ProductVersion"),
                ProductName = t.Field<string>("ProductName"),
                Platform = t.Field<int>("PlatformId")
            }));
            foreach (NtmVimDiscoveryPluginNode vm in list)
            {
                vm.GuestAddresses = sqlHelper.ExecuteReader(null, getGuestsMapQuery, reader =>
                {
                    var guests = new List<string>();
                    while (reader.Read())
                    {
                        guests.Add(reader.GetString(0));
                    }

                    return guests;
                }, provider.ProvideDbParameter("@id", DbType.Int32, vm.NodeId));
            }

            return list;
        }

        /// <summary>
        /// Returns nodes of one platform with their guest addresses filled in. Columns are read by
        /// position, so the reader depends on the column order of VIMDiscoveredNodes: Id, NodeID,
        /// VMwareESX, CredentialId, ServiceUriId, ParentVCenterIp, ProductVersion, ProductName.
        /// </summary>
        public IEnumerable<VimDiscoveryPluginNode> GetVimDiscoveryPluginNodes(int profileId, VirtualizationPlatform platform)
        {
            InitValidator();

            const string query = @"SELECT * FROM VIMDiscoveredNodes WHERE PlatformId = @PlatformId";

            var nodes = sqlHelper.ExecuteReader(null, query, reader =>
            {
                var recs = new List<NtmVimDiscoveryPluginNode>();
                while (reader.Read())
                {
                    var id = reader.GetInt32(0);
                    var nodeId = reader.GetInt32(1);
                    var serviceUriId = reader.GetInt32(4);
                    var parentVCenterIp = reader.IsDBNull(5) ? null : reader.GetString(5);
                    var productVersion = reader.IsDBNull(6) ? null : reader.GetString(6);
                    var productName = reader.IsDBNull(7) ? null : reader.GetString(7);
                    recs.Add(
                        new NtmVimDiscoveryPluginNode
                        {
                            CredentialId = reader.IsDBNull(3) ? (int?)null : reader.GetInt32(3),
                            Id = id,
                            IsVMWareEsx = reader.IsDBNull(2) ? null : reader.GetBoolean(2),
                            NodeId = nodeId,
                            ParentVCenterIp = parentVCenterIp,
                            ServiceUriId = serviceUriId,
                            ProductVersion = productVersion,
                            ProductName = productName,
                            Platform = (int)platform,
                        });
                }
                return recs;
            },
            provider.ProvideDbParameter("@PlatformId", (int)platform));

            // The loop changes the objects in the list the reader built, so the returned sequence
            // already carries the guest addresses.
            foreach (NtmVimDiscoveryPluginNode node in nodes)
            {
                node.GuestAddresses = sqlHelper.ExecuteReader(null, getGuestsMapQuery, reader =>
                {
                    var guests = new List<string>();
                    while (reader.Read())
                    {
                        guests.Add(reader.GetString(0));
                    }

                    return guests;
                }, provider.ProvideDbParameter("@id", DbType.Int32, node.NodeId));
            }
            return nodes;
        }

        public void DeleteVimDiscoveryPluginNodes()
        {
            InitValidator();

            sqlHelper.ExecuteNonQuery(@"DELETE FROM VIMDiscoveredNodes");

            // Both tables are cleared, so no guest rows remain for nodes that no longer exist.
            sqlHelper.ExecuteNonQuery("DELETE FROM VirtualizationGuestMap");
        }

        public void DeleteVimDiscoveryPluginNodes(int profileId, VirtualizationPlatform platform)
        {
            InitValidator();

            const string query = @"DELETE FROM VIMDiscoveredNodes WHERE PlatformId = @PlatformId";
            sqlHelper.ExecuteNonQuery(null, query, provider.ProvideDbParameter("@PlatformId", (int)platform));

            // This runs after the node delete so that guest rows of the nodes just removed are
            // orphans and get deleted. It also removes orphaned guest rows belonging to any other
            // platform.
            sqlHelper.ExecuteNonQuery(null, "DELETE FROM VirtualizationGuestMap WHERE NodeId NOT IN (SELECT NodeId FROM VimDiscoveredNodes)");
        }
        
        public void SaveVimDiscoveryPluginNodes(IEnumerable<VimDiscoveryPluginNode> vimDiscoveryPluginNodes)
        {
            InitValidator();

            // The input is materialized once because it is walked twice: by GetSqlSubsets and by
            // the role loop below.
            var vimDiscoveryPluginNodesList = vimDiscoveryPluginNodes.ToList();
            List<VimDiscoveryPluginNode> toInsert;
            List<VimDiscoveryPluginNode> toUpdate;
            GetSqlSubsets(vimDiscoveryPluginNodesList, out toInsert, out toUpdate);

            // Each ArrayList holds one row's values in the same order as the parameters declared
            // below, so the two lists must stay aligned when a column is added or moved.
            var insertRows = toInsert.Select(node => new ArrayList {
                node.NodeId,
                node.IsVMWareEsx == true ? 1 : 0,
                node.CredentialId.HasValue ? node.CredentialId.Value : DBNull.Value,
                node.ServiceUriId,
                node.ParentVCenterIp ?? (object)DBNull.Value,
                node.ProductVersion ?? (object)DBNull.Value,
                node.ProductName ?? (object)DBNull.Value,
                node.Platform
            }).ToList();

            var nodesToUpdate = toUpdate.Select(node => new ArrayList
            {
                node.NodeId,
                node.IsVMWareEsx == true ? 1 : 0,
                node.CredentialId.HasValue ? node.CredentialId.Value : DBNull.Value,
                node.ServiceUriId,
                node.ParentVCenterIp ?? (object)DBNull.Value,
                node.ProductVersion ?? (object)DBNull.Value,
                node.ProductName ?? (object)DBNull.Value,
                node.Platform
            }).ToList();

            // The parameters are created without values and shared by the insert and the update
            // call, with the values coming from the row lists.
            var parameters = new List<DbParameter> {
                provider.ProvideDbParameter("@NodeId", DbType.Int32),
                provider.ProvideDbParameter("@VMwareESX", DbType.Boolean),
                provider.ProvideDbParameter("@CredentialId", DbType.Int32),
                provider.ProvideDbParameter("@ServiceUriId", DbType.Int32),
                provider.ProvideNoValueDbParameter("@ParentVCenterIp", DbType.String, 50),
                provider.ProvideNoValueDbParameter("@ProductVersion", DbType.String, 50),
                provider.ProvideNoValueDbParameter("@ProductName", DbType.String, 50),
                provider.ProvideDbParameter("@PlatformId", DbType.Int32)
            };

            sqlHelper.ExecuteNonQuery(null, InsertQuery, parameters, insertRows);
            sqlHelper.ExecuteNonQuery(null, UpdateQuery, parameters, nodesToUpdate);

            //Adding role to Discovered nodes
            foreach (var node in vimDiscoveryPluginNodesList)
            {
                //In case of KVM the role will always be KVM Host
                if (node.Platform == (int)VirtualizationPlatform.Kvm)
                {
                    rolesDataAccessor.AddNodeRole(node.NodeId, NodeRole.KvmHost);
                }
                else if (node.IsVMWareEsx != null)
                {
                    rolesDataAccessor.AddNodeRole(node.NodeId, node.IsVMWareEsx == true ? NodeRole.VSANHost : NodeRole.VSANNode);
                }
                
                // store mapping between virt node and its guests
                HandleGuestsInfo(node);
            }
        }
        
        public void RemoveByNodeId(int nodeId)
        {
            InitValidator();
            
            // The guest map rows are deleted after the node row, so both tables lose every trace
            // of the node.
            sqlHelper.ExecuteNonQuery(null, "DELETE FROM [VIMDiscoveredNodes] WHERE NodeId = @nodeId", provider.ProvideDbParameter("nodeId", DbType.Int32, nodeId));
            sqlHelper.ExecuteNonQuery(null, deleteOldGuestMapQuery, provider.ProvideDbParameter("@id", DbType.Int32, nodeId));
        }

        /// <summary>
        ///  return two subsets of nodes splitted by presence of the record in the database
        /// </summary>
        private void GetSqlSubsets(IEnumerable<VimDiscoveryPluginNode> vimDiscoveryPluginNodes, out List<VimDiscoveryPluginNode> toInsert, out List<VimDiscoveryPluginNode> toUpdate)
        {
            var existingRecordsInSqlLite = new List<VimDiscoveryPluginNode>();
            // Only the VMWare, XenServer and Kvm platforms are loaded, so a row stored under any
            // other PlatformId does not count as existing. Each call also loads guest addresses,
            // which this method does not use.
            existingRecordsInSqlLite.AddRange(GetVimDiscoveryPluginNodes(0, VirtualizationPlatform.VMWare));
            existingRecordsInSqlLite.AddRange(GetVimDiscoveryPluginNodes(0, VirtualizationPlatform.XenServer));
            existingRecordsInSqlLite.AddRange(GetVimDiscoveryPluginNodes(0, VirtualizationPlatform.Kvm));

            toInsert = new List<VimDiscoveryPluginNode>();
            toUpdate = new List<VimDiscoveryPluginNode>();
            foreach (var vimDiscoveryPluginNode in vimDiscoveryPluginNodes)
            {
                if (existingRecordsInSqlLite.All(node => node.NodeId != vimDiscoveryPluginNode.NodeId) &&
                    toInsert.All(node => node.NodeId != vimDiscoveryPluginNode.NodeId))
                {
                    toInsert.Add(vimDiscoveryPluginNode);
                }
                else if (existingRecordsInSqlLite.Any(node => node.NodeId == vimDiscoveryPluginNode.NodeId) &&
                         toUpdate.All(node => node.NodeId != vimDiscoveryPluginNode.NodeId))
                {
                    toUpdate.Add(vimDiscoveryPluginNode);
                }
            }
        }
    }
}
