/*
 * Merges a fresh discovery result held in one map database (the "new" connection) into the
 * previous result held in another (the "old" connection), and writes the combined result back into
 * the old one. The constructor loads everything up front: per-node data such as CDP, ARP, LLDP,
 * VLAN and routing entries, plus credentials, comes from the new store, while previous nodes,
 * interfaces, topology, original node data, job profiles and maps come from the old store.
 * MergeMapFiles must run first. It pairs old nodes and interfaces with new ones and records
 * old-to-new ID remappings in two dictionaries. It then rewrites old references through those
 * dictionaries and already stores the rewritten maps. After that, ApplyManualMergingResults can
 * drop rejected new nodes or keep rejected removals, CancelManualMergingResults restores maps from
 * a backup taken before the rewrite, and SaveResults clears and rewrites the result tables in the
 * old store.
 */
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.DAL;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Credentials.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Models.Topology.Etherchannel;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.VIM.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DataCredentials = ValteMex.NTM.Data.Credentials;
using CoreCredentials = ValteMex.Orion.Core.Models.Credentials;
using IVimDiscoveryDAL = ValteMex.VIM.Data.IVimDiscoveryDAL;
using OrionTopology = ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults
{
    /// <summary>
    /// The merge mutates the loaded objects and the ID dictionaries in place, so an instance's
    /// state reflects one pass over data that the constructor loaded once.
    /// </summary>
    public class MergingDiscoveryResults
    {
        private static readonly Log Log = new Log();
        /// <summary>
        /// Maps an old node ID to its ID in the merged result: the matching new node's ID, or a
        /// fresh ID for an old node kept as Removed. Filled by MergeDiscoveredNodes and read by
        /// every later step that rewrites node references, including the map rewrite and the manual
        /// merge handling.
        /// </summary>
        private readonly Dictionary<int, int> changedOldNodeIds = new Dictionary<int, int>();
        /// <summary>
        /// Maps an old interface ID to the matching new interface's ID, or to the fresh ID given to
        /// an unmatched old interface; used to rewrite interface IDs in old topology entries.
        /// </summary>
        private readonly Dictionary<int, int> changedOldInterfaceIds = new Dictionary<int, int>();
        /// <summary>
        /// Previous discovery result; every write done by SaveResults, the map rewrite and
        /// CancelManualMergingResults goes to this store.
        /// </summary>
        private readonly StoreBase oldStorage;
        private readonly DataAccessorsFactoryBase oldFactory;
        /// <summary>
        /// Fresh discovery result; only read, apart from CopyHistory deleting its history.
        /// </summary>
        private readonly StoreBase newStorage;
        private readonly DataAccessorsFactoryBase newFactory;
        /// <summary>
        /// The lst...Result lists hold the output SaveResults writes; the node, interface and
        /// topology results stay null until MergeMapFiles runs, and most of the rest start as data
        /// loaded from the new store by FillLists.
        /// </summary>
        private List<StoredDiscoveredInterface> lstDInterfacesResult;
        private List<DiscoveredNodeEntry> lstDNodesResult;
        /// <summary>
        /// Original-data entries to persist under merged IDs; starts empty and is filled only by
        /// CancelNodeRemoving and CopyCustomEditedNodes.
        /// </summary>
        private List<DiscoveredNodeEntry> lstDNodesOriginalDataResult;
        private List<VimDiscoveryPluginNode> lstDpNodesVimResult;
        private List<StoredDiscoveredPoller> lstDPollersResult;
        private List<StoredDiscoveredVolume> lstDVolumesResult;
        private List<ServiceUri> lstServiceUriResult;
        private List<OrionTopology.CdpEntry> lstNodeCiscoCdpResult;
        private List<NodeIPAddress> lstNodeIPAddressResult;
        private List<Layer2Entry> lstNodeL2Result;
        private List<Dot3adAggTableEntry> lstDot3adAggTable;
        private List<Dot3adAggPortTableEntry> lstDot3adAggPortTable;
        private List<PagpProtocolConfigEntry> lstPagpProtocolConfig;
        private List<PagpEtherChannelEntry> lstPagpEtherChannel;
        private List<Layer3Entry> lstNodeL3Result;
        private List<EtherchannelEntry> lstEtherchannel;
        private List<OrionTopology.LldpEntry> lstNodeLldpResult;
        private List<NodeMACAddress> lstNodeMacAddressResult;
        private List<PortInterfaceMapEntry> lstNodePortInterfaceMapsResult;
        private List<OrionTopology.StpEntry> lstStpEntriesResult;
        private List<TopologyDataEntry> lstTopologyResult;
        private List<DataCredentials.UsernameCredentials> lstUsernameCredentialsResult;
        private List<CoreCredentials.SnmpCredentialsV2> lstSnmpCredentialsV2Result;
        private List<CoreCredentials.SnmpCredentialsV3> lstSnmpCredentialsV3Result;
        private List<JobProfile> lstJobProfiles;
        /// <summary>
        /// Old-side inputs; their objects are edited in place during merging, with IDs remapped and
        /// statuses set, and some of them end up in the result lists.
        /// </summary>
        private List<DiscoveredNodeEntry> oldDNodes;
        private List<DiscoveredNodeEntry> oldDNodesOriginalData;
        private List<StoredDiscoveredInterface> oldDInterfaces;
        private List<TopologyDataEntry> oldTopologyEntries;
        /// <summary>
        /// Name and type of each custom property, taken from the first old node.
        /// </summary>
        private List<Tuple<string, CustomPropertyType>> oldCustomPropertyDefinitions;
        /// <summary>
        /// New-side inputs; newDNodes and newDInterfaces shrink as matches are removed, leaving
        /// only the unmatched entries that are then marked New.
        /// </summary>
        private List<DiscoveredNodeEntry> newDNodes;
        private List<StoredDiscoveredInterface> newDInterfaces;
        private List<TopologyDataEntry> newTopologyEntries;
        /// <summary>
        /// Maps loaded from the old store; their node IDs are rewritten and stored during
        /// MergeDiscoveredNodes.
        /// </summary>
        private List<MapData> mapDataList;
        /// <summary>
        /// Deep copies of mapDataList taken before the node IDs are rewritten, used by
        /// CancelManualMergingResults.
        /// </summary>
        private List<MapData> mapDataListBackup;
        /// <summary>
        /// Returns the live list, not a copy, so edits made by callers change what SaveResults
        /// writes; null before MergeMapFiles.
        /// </summary>
        public List<StoredDiscoveredInterface> DInterfacesResult => this.lstDInterfacesResult;

        public List<DiscoveredNodeEntry> DNodesResult => this.lstDNodesResult;

        public List<TopologyDataEntry> TopologyResult => this.lstTopologyResult;

        private List<NodeData> newNodeData;
        private List<EdgeData> newEdgeData;
        /// <summary>
        /// Route table data keyed by node ID.
        /// </summary>
        private Dictionary<int, List<RouteTableData>> routeData;
        private List<VlanEntry> vlanEntries;

        public List<VlanEntry> VlanResult => this.vlanEntries;

        /// <summary>
        /// Each store gets its own accessor factory. FillLists then reads everything the merge
        /// needs, so construction already queries both databases.
        /// </summary>
        public MergingDiscoveryResults(ConnectionProviderBase newMapConnection, ConnectionProviderBase oldMapConnection)
        {
            this.oldStorage = new DefaultStorage(oldMapConnection);
            this.newStorage = new DefaultStorage(newMapConnection);
            this.oldFactory = new DirectDataAccessorsFactory();
            this.newFactory = new DirectDataAccessorsFactory();
            this.oldFactory.Initialize(this.oldStorage);
            this.newFactory.Initialize(this.newStorage);
            this.FillLists();
        }

        /// <summary>
        /// Order matters. Node merging fills changedOldNodeIds and rewrites node IDs in the old
        /// interfaces and topology. Interface merging then fills changedOldInterfaceIds and
        /// rewrites interface IDs in the old topology, and only then is topology merged. Exceptions
        /// are logged and rethrown unchanged.
        /// </summary>
        public void MergeMapFiles()
        {
            try
            {
                this.MergeDiscoveredNodes();
                this.MergeDiscoveredInterfaces();
                this.MergeTopologyData();
            }
            catch (Exception ex)
            {
                Log.Error("Error during merging of discovery results", ex);
                throw;
            }
        }

        /// <summary>
        /// Must follow MergeMapFiles, since it reads the merged lists. The history record is built
        /// while the node list still includes Removed nodes, and custom-edited nodes are restored
        /// only after removals are dropped. Each result kind is then written by clearing its data
        /// in the old store and storing the merged list.
        /// </summary>
        public void SaveResults(bool addHistoryRecord = true, bool copyNewHistoryRecords = false, bool overwriteCustomEditedNodes = true)
        {
            // Moves the new store's history into the old store before the record for this run is
            // added.
            if (copyNewHistoryRecords)
                this.CopyHistory();

            if (addHistoryRecord)
                this.SaveHistory();

            // Drops removed nodes and their data before anything is written or custom edits are
            // restored.
            this.DeleteRemovedNodesFromResult();

            if (!overwriteCustomEditedNodes)
                this.CopyCustomEditedNodes();

            // Update discovery job results
            if (this.lstJobProfiles.Count > 0)
            {
                // Only the first profile is updated; the whole list is stored back either way,
                // even when it is empty.
                this.lstJobProfiles[0].DateModified = DateTime.Now;
                this.lstJobProfiles[0].LatestJobResult = null;
            }

            this.oldFactory.GetDataAccessor<IJobProfileDataAccessor>().StoreProfiles(this.lstJobProfiles);
            IDiscoveredNodesDataAccessor discoveredNodesDA = this.oldFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
            discoveredNodesDA.DeleteAllDiscoveredNodes();

            // Custom property definitions are stored again after the nodes are deleted and before
            // the merged nodes are written.
            ICustomPropertiesDataAccessor customPropertiesDA = this.oldFactory.GetDataAccessor<ICustomPropertiesDataAccessor>();
            foreach (var customPropertyDefinition in oldCustomPropertyDefinitions)
            {
                customPropertiesDA.StoreDefinition(null, customPropertyDefinition.Item1, customPropertyDefinition.Item2);
            }

            // Removed nodes were already dropped by DeleteRemovedNodesFromResult; this filter also
            // leaves out nodes whose MergedStatus is null.
            discoveredNodesDA.StoreDiscoveredNodes(this.lstDNodesResult.Where(i => i.MergedStatus.HasValue && i.MergedStatus.Value != MergedStatus.Removed).ToList());


            IDiscoveredInterfacesDataAccessor discoveredInterfacesDA = this.oldFactory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
            discoveredInterfacesDA.DeleteDiscoveredInterfaces();
            discoveredInterfacesDA.StoreDiscoveredInterfaces(this.lstDInterfacesResult, true);


            IConnectionsDataAccessor topologyDA = this.oldFactory.GetDataAccessor<IConnectionsDataAccessor>();
            topologyDA.DeleteAllTopologyData();
            topologyDA.RewriteTopologyData(this.lstTopologyResult);

            Log.DebugFormat("Storing CDP lstNodeCiscoCdpResult count : {0}", this.lstNodeCiscoCdpResult.Count);
            ICdpDataAccessor cdpAccessor = this.oldFactory.GetDataAccessor<ICdpDataAccessor>();
            cdpAccessor.Clear();
            cdpAccessor.StoreConnections(this.lstNodeCiscoCdpResult);

            IIpAddressesDataAccessor ipAddressDA = this.oldFactory.GetDataAccessor<IIpAddressesDataAccessor>();
            ipAddressDA.Clear();
            ipAddressDA.StoreIPAddresses(this.lstNodeIPAddressResult);

            var l2ConnectivityDA = this.oldFactory.GetDataAccessor<IBridgeDataAccessor>();
            l2ConnectivityDA.Clear();
            l2ConnectivityDA.StoreConnections(this.lstNodeL2Result);

            var l3ConnectivityDA = this.oldFactory.GetDataAccessor<IArpCacheDataAccessor>();
            l3ConnectivityDA.Clear();
            l3ConnectivityDA.StoreConnections(this.lstNodeL3Result);

            var lldpConnectivityDA = this.oldFactory.GetDataAccessor<ILldpDataAccessor>();
            lldpConnectivityDA.Clear();
            lldpConnectivityDA.StoreConnections(this.lstNodeLldpResult);

            var macConnectivityDA = this.oldFactory.GetDataAccessor<IMacDataAccessor>();
            macConnectivityDA.Clear();
            macConnectivityDA.StoreMACAddresses(this.lstNodeMacAddressResult);

            var portInterfaceMapsDA = this.oldFactory.GetDataAccessor<IPortToInterfaceMapDataAccessor>();
            portInterfaceMapsDA.Clear();
            portInterfaceMapsDA.StorePortToInterfaceMap(this.lstNodePortInterfaceMapsResult);

            var stpResultsDA = this.oldFactory.GetDataAccessor<IStpDataAccessor>();
            stpResultsDA.Clear();
            stpResultsDA.StoreSTPResult(this.lstStpEntriesResult);

            var etherchannelDA = this.oldFactory.GetDataAccessor<IEtherchannelDataAccessor>();
            etherchannelDA.Clear();
            etherchannelDA.StoreChannels(this.lstEtherchannel);

            ILacpDataAccessor lacpDataAccessor = this.oldFactory.GetDataAccessor<ILacpDataAccessor>();
            lacpDataAccessor.Clear();
            // Aggregations and their ports are both written after a single Clear.
            lacpDataAccessor.StoreAggregations(this.lstDot3adAggTable);
            lacpDataAccessor.StoreAggregationPorts(this.lstDot3adAggPortTable);

            var pagpDataAccessor = this.oldFactory.GetDataAccessor<IPagpDataAccessor>();
            pagpDataAccessor.Clear();
            pagpDataAccessor.StoreChannels(this.lstPagpEtherChannel);
            pagpDataAccessor.StoreConfigs(this.lstPagpProtocolConfig);

            IRoutingDataAccessor routingAccessor = this.oldFactory.GetDataAccessor<IRoutingDataAccessor>();
            // Routing data is stored one node at a time from the dictionary keyed by node ID.
            routingAccessor.RemoveAllRoutingData();

            foreach (var r in this.routeData)
            {
                routingAccessor.StoreRoutingData(r.Key, r.Value);
            }

            var vlanAccessor = this.oldFactory.GetDataAccessor<IVlanDataAccessor>();
            vlanAccessor.RemoveAllVlanData();
            vlanAccessor.StoreVlansData(this.vlanEntries);


            // Username, SNMPv2 and SNMPv3 credentials are stored as one list; Union drops entries
            // that compare equal.
            var credentialsManager = new CredentialsManagerBuilder().Build(oldFactory);
            credentialsManager.StoreCredentials(this.lstUsernameCredentialsResult
                .Union<Credential>(lstSnmpCredentialsV2Result)
                .Union<Credential>(lstSnmpCredentialsV3Result)
                .ToList());

            IVimDataAccessor vimDataAccessor = this.oldFactory.GetDataAccessor<IVimDataAccessor>();
            vimDataAccessor.DeleteVimDiscoveryPluginNodes();
            vimDataAccessor.SaveVimDiscoveryPluginNodes(this.lstDpNodesVimResult);

            IDiscoveredPollersDataAccessor discPollingDataAccessor = this.oldFactory.GetDataAccessor<IDiscoveredPollersDataAccessor>();
            discPollingDataAccessor.DeleteAllDiscoveredPollers();
            discPollingDataAccessor.StoreDiscoveredPollers(this.lstDPollersResult);

            IDiscoveredVolumesDataAccessor discoveredVolumesDataAccessor = this.oldFactory.GetDataAccessor<IDiscoveredVolumesDataAccessor>();
            discoveredVolumesDataAccessor.DeleteDiscoveredVolumes();
            discoveredVolumesDataAccessor.StoreDiscoveredVolumes(this.lstDVolumesResult);

            IVimUriDataAccessor serviceUriDataAccessor = this.oldFactory.GetDataAccessor<IVimUriDataAccessor>();
            serviceUriDataAccessor.ClearServiceUris();
            serviceUriDataAccessor.SaveServiceUris(this.lstServiceUriResult);

            // Runs last and clears the original-data table before writing
            // lstDNodesOriginalDataResult.
            this.StoreOriginalNodeData();
        }

        /// <summary>
        /// Call between MergeMapFiles and SaveResults. Each rejected new node is stripped from the
        /// merged node list, together with its interfaces, its connections and every per-node data
        /// list. Rejected removals are then turned back into kept nodes by CancelNodeRemoving.
        /// </summary>
        public void ApplyManualMergingResults(List<DiscoveredNodeEntry> rejectedNewNodes, List<DiscoveredNodeEntry> rejectedRemovedNodes)
        {
            foreach (var node in rejectedNewNodes)
            {
                Log.Debug($"Rejecting new Node: ID:{node.NodeID}");

                this.lstDNodesResult.RemoveAll(i => i.NodeID == node.NodeID);
                this.lstDInterfacesResult.RemoveAll(i => i.DiscoveredNodeId == node.NodeID);
                // A connection is dropped when the node appears in any of its three node ID
                // fields.
                this.lstTopologyResult.RemoveAll(i => i.SourceNodeID == node.NodeID || i.DataSourceNodeID == node.NodeID || i.MappedNodeID == node.NodeID);
                this.lstNodeCiscoCdpResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodeIPAddressResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodeL2Result.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodeL3Result.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodeLldpResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodeMacAddressResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodePortInterfaceMapsResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstStpEntriesResult.RemoveAll(i => i.NodeID == node.NodeID);
                this.lstDpNodesVimResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstDPollersResult.RemoveAll(i => i.NetObjectId == node.NodeID);
                this.lstDVolumesResult.RemoveAll(i => i.DiscoveredNodeId == node.NodeID);
                this.routeData.Remove(node.NodeID);
                this.vlanEntries.RemoveAll(v => v.NodeId == node.NodeID);

                // Remove map data
                newNodeData.RemoveAll(n => n.Id == node.NodeID);
                newEdgeData.RemoveAll(e => e.TargetNodeId == node.NodeID || e.SourceNodeId == node.NodeID);
            }

            this.CancelNodeRemoving(rejectedRemovedNodes);
        }

        /// <summary>
        /// Writes the pre-merge copies back to the old store, undoing the node ID rewrite that
        /// StoreMapData already stored during MergeMapFiles. Before MergeMapFiles has run the
        /// backup list is empty, so nothing is written.
        /// </summary>
        public void CancelManualMergingResults()
        {
            if (this.mapDataListBackup != null)
            {
                foreach (var i in this.mapDataListBackup)
                {
                    new MapDataDAL(((DefaultStorage)this.oldStorage).Connection).StoreMapData(i);
                }
            }
        }


        /// <summary>
        /// Job profiles and the previous nodes, original data, interfaces, topology and maps come
        /// from the old store. Everything else, including the per-node data that becomes the
        /// starting point of the result, comes from the new store.
        /// </summary>
        private void FillLists()
        {
            IJobProfileDataAccessor jobsDataAccessor = this.oldFactory.GetDataAccessor<IJobProfileDataAccessor>();
            this.lstJobProfiles = jobsDataAccessor.GetProfiles().ToList();

            ICdpDataAccessor cdpAccessor = this.newFactory.GetDataAccessor<ICdpDataAccessor>();
            this.lstNodeCiscoCdpResult = cdpAccessor.GetAllNodeCdpEntries();

            IIpAddressesDataAccessor ipAddressDA = this.newFactory.GetDataAccessor<IIpAddressesDataAccessor>();
            this.lstNodeIPAddressResult = ipAddressDA.FetchAll().ToList();

            IBridgeDataAccessor l2ConnectivityDA = this.newFactory.GetDataAccessor<IBridgeDataAccessor>();
            this.lstNodeL2Result = l2ConnectivityDA.GetAllNodeL2Connections().ToList();

            IArpCacheDataAccessor l3ConnectivityDA = this.newFactory.GetDataAccessor<IArpCacheDataAccessor>();
            this.lstNodeL3Result = l3ConnectivityDA.GetAllNodeL3Entries().ToList();

            ILldpDataAccessor lldpConnectivityDA = this.newFactory.GetDataAccessor<ILldpDataAccessor>();
            this.lstNodeLldpResult = lldpConnectivityDA.GetAllNodeLldpConnections().ToList();

            IMacDataAccessor macConnectivityDA = this.newFactory.GetDataAccessor<IMacDataAccessor>();
            this.lstNodeMacAddressResult = macConnectivityDA.GetAllNodeMacAddresses().ToList();

            IPortToInterfaceMapDataAccessor portInterfaceMapsDA = this.newFactory.GetDataAccessor<IPortToInterfaceMapDataAccessor>();
            this.lstNodePortInterfaceMapsResult = portInterfaceMapsDA.FetchAll().ToList();

            IStpDataAccessor stpResultsDA = this.newFactory.GetDataAccessor<IStpDataAccessor>();
            this.lstStpEntriesResult = stpResultsDA.GetAllStroredStpEntries().ToList();

            IRoutingDataAccessor routingAccessor = this.newFactory.GetDataAccessor<IRoutingDataAccessor>();
            this.routeData = routingAccessor.GetAllRoutingData();

            var etherchannelDA = this.newFactory.GetDataAccessor<IEtherchannelDataAccessor>();
            this.lstEtherchannel = etherchannelDA.GetAll();

            ILacpDataAccessor lacpDA = this.newFactory.GetDataAccessor<ILacpDataAccessor>();
            this.lstDot3adAggTable = lacpDA.GetAllDot3AdAggTableEntries();
            this.lstDot3adAggPortTable = lacpDA.GetAllDot3AdAggPortTableEntries(0, 0);
            var pagpDA = this.newFactory.GetDataAccessor<IPagpDataAccessor>();
            this.lstPagpEtherChannel = pagpDA.GetAllChannels();
            this.lstPagpProtocolConfig = pagpDA.GetAllConfigs();

            IVlanDataAccessor vlanAccessor = this.newFactory.GetDataAccessor<IVlanDataAccessor>();
            this.vlanEntries = vlanAccessor.GetAllVlanEntries();

            var credentialsDA = this.newFactory.GetDataAccessor<IUsernamePasswordDataAccessor>();
            this.lstUsernameCredentialsResult = credentialsDA.GetAllStoredCredentials(true).ToList();
            ISnmpV2DataAccessor credentialsSnmpV2DA = this.newFactory.GetDataAccessor<ISnmpV2DataAccessor>();

            this.lstSnmpCredentialsV2Result = credentialsSnmpV2DA.GetAllStoredCredentials();
            ISnmpV3DataAccessor credentialsSnmpV3DA = this.newFactory.GetDataAccessor<ISnmpV3DataAccessor>();
            this.lstSnmpCredentialsV3Result = credentialsSnmpV3DA.GetAllStoredCredentials().ToList();

            IVimDataAccessor vimDataAccessor = this.newFactory.GetDataAccessor<IVimDataAccessor>();
            this.lstDpNodesVimResult = vimDataAccessor.FetchAll();

            IDiscoveredPollersDataAccessor discPollingDataAccessor = this.newFactory.GetDataAccessor<IDiscoveredPollersDataAccessor>();
            this.lstDPollersResult = discPollingDataAccessor.GetAllStoredPollers();

            IDiscoveredVolumesDataAccessor discoveredVolumesDataAccessor = this.newFactory.GetDataAccessor<IDiscoveredVolumesDataAccessor>();
            this.lstDVolumesResult = discoveredVolumesDataAccessor.GetAllVolumes().ToList();

            IVimUriDataAccessor serviceUriDataAccessor = this.newFactory.GetDataAccessor<IVimUriDataAccessor>();
            this.lstServiceUriResult = serviceUriDataAccessor.GetUris();

            IDiscoveredNodesDataAccessor discoveredNodesDA = this.oldFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
            this.oldDNodes = discoveredNodesDA.GetAllNodes().ToList();

            IDiscoveredNodesOriginalDataAccessor originalDataAccessor = this.oldFactory.GetDataAccessor<IDiscoveredNodesOriginalDataAccessor>();
            this.oldDNodesOriginalData = originalDataAccessor.GetAllNodes();
            this.lstDNodesOriginalDataResult = new List<DiscoveredNodeEntry>();

            IDiscoveredInterfacesDataAccessor discoveredInterfacesDA = this.oldFactory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
            this.oldDInterfaces = discoveredInterfacesDA.GetAllInterfaces().ToList();

            IDiscoveredNodesDataAccessor discoveredNodesDAFromNew = this.newFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>();
            this.newDNodes = discoveredNodesDAFromNew.GetAllNodes().ToList();

            IDiscoveredInterfacesDataAccessor discoveredInterfacesDAFromNew = this.newFactory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
            this.newDInterfaces = discoveredInterfacesDAFromNew.GetAllInterfaces().ToList();

            IConnectionsDataAccessor topologyDA = this.oldFactory.GetDataAccessor<IConnectionsDataAccessor>();
            this.oldTopologyEntries = topologyDA.GetAllTopologyData();

            IConnectionsDataAccessor topologyDAFromNew = this.newFactory.GetDataAccessor<IConnectionsDataAccessor>();
            this.newTopologyEntries = topologyDAFromNew.GetAllTopologyData();

            // Definitions are read from the first old node only, so every old node is treated as
            // carrying the same set; with no old nodes the list is empty and new nodes get no
            // custom properties.
            this.oldCustomPropertyDefinitions = this.oldDNodes.Count != 0
                ? this.oldDNodes[0].CustomProperties.Select(property => new Tuple<string, CustomPropertyType>(property.Name, property.PropertyType)).ToList()
                : new List<Tuple<string, CustomPropertyType>>();

            this.newNodeData = new List<NodeData>();
            this.newEdgeData = new List<EdgeData>();
            this.mapDataList = new MapDataDAL(((DefaultStorage)this.oldStorage).Connection).LoadAllMapData(false);
            this.mapDataListBackup = new List<MapData>();
        }

        /// <summary>
        /// Drops everything tied to nodes marked Removed. Per-node data is removed by node ID; the
        /// node, interface and topology lists are then filtered by their own MergedStatus.
        /// Interfaces and connections are therefore removed by their status, not by the node they
        /// belong to.
        /// </summary>
        private void DeleteRemovedNodesFromResult()
        {
            foreach (var node in lstDNodesResult.Where(i => i.MergedStatus == MergedStatus.Removed).ToList())
            {
                Log.Debug($"Removing node data for node id {node.NodeID}");
                this.lstNodeCiscoCdpResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodeIPAddressResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodeL2Result.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodeL3Result.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodeLldpResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodeMacAddressResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstNodePortInterfaceMapsResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstStpEntriesResult.RemoveAll(i => i.NodeID == node.NodeID);
                this.lstDpNodesVimResult.RemoveAll(i => i.NodeId == node.NodeID);
                this.lstDPollersResult.RemoveAll(i => i.NetObjectId == node.NodeID);
                this.lstDVolumesResult.RemoveAll(i => i.DiscoveredNodeId == node.NodeID);
                this.routeData.Remove(node.NodeID);
                this.vlanEntries.RemoveAll(v => v.NodeId == node.NodeID);
            }

            this.lstDNodesResult.RemoveAll(i => i.MergedStatus == MergedStatus.Removed);
            this.lstDInterfacesResult.RemoveAll(i => i.MergedStatus == MergedStatus.Removed);
            this.lstTopologyResult.RemoveAll(i => i.MergedStatus == MergedStatus.Removed);
        }

        /// <summary>
        /// Passes the first job profile, or null when there are none, together with the merged node
        /// list.
        /// </summary>
        private void SaveHistory()
        {
            DiscoveryHistory history = MergeHelper.GenerateHistoryRecord(this.lstJobProfiles.Count > 0 ? this.lstJobProfiles[0] : null, this.lstDNodesResult);

            IDiscoveryHistoryDataAccessor historyDataAccessor = this.oldFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>();
            historyDataAccessor.Insert(history);
        }

        /// <summary>
        /// The history is deleted from the new store before it is inserted into the old one.
        /// </summary>
        private void CopyHistory()
        {
            IDiscoveryHistoryDataAccessor sourceDA = this.newFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>();
            var history = sourceDA.GetAllDiscoveryHistory();
            sourceDA.DeleteDiscoveryHistory();

            this.oldFactory.GetDataAccessor<IDiscoveryHistoryDataAccessor>().InsertMany(history);
        }

        /// <summary>
        /// Follows the same pattern as node merging. The result starts as a shallow copy of the new
        /// interfaces, so result entries and newDInterfaces share objects. Each old interface is
        /// matched against the new ones still unclaimed, so a new interface pairs with at most one
        /// old interface. Matches become Known under the new ID, unmatched old interfaces are
        /// appended as Removed under a fresh ID, and whatever is left in newDInterfaces is marked
        /// New afterwards.
        /// </summary>
        private void MergeDiscoveredInterfaces()
        {
            Log.Debug("Merging interfaces...");

            this.lstDInterfacesResult = this.newDInterfaces.ToList();
            Log.Debug($"Newly detected interfaces count = {this.newDInterfaces.Count}");
            foreach (var dInterface in this.oldDInterfaces)
            {
                Log.Debug($"Processing old interface: IfID = {dInterface.DiscoveredInterfaceId}; NodeID= {dInterface.DiscoveredNodeId}; IfIndex = {dInterface.InterfaceIndex}; IfName = {dInterface.InterfaceName}");
                // Runs after UpdateOldDNodeIds, so the old interface already carries its merged
                // node ID.
                StoredDiscoveredInterface newDInterface = MergeHelper.DetectOldInterface(dInterface, this.newDInterfaces);
                if (newDInterface != null)
                {
                    Log.Debug($"Found interface match: IfID = {newDInterface.DiscoveredInterfaceId}; NodeID = {newDInterface.DiscoveredNodeId}; IfIndex = {newDInterface.InterfaceIndex}; ifName = {newDInterface.InterfaceName}");
                    this.lstDInterfacesResult.First(item => item.DiscoveredInterfaceId.Equals(newDInterface.DiscoveredInterfaceId)).MergedStatus = MergedStatus.Known;
                    // Dictionary.Add throws if two old interfaces share an ID.
                    this.changedOldInterfaceIds.Add(dInterface.DiscoveredInterfaceId, newDInterface.DiscoveredInterfaceId);
                    Log.Debug($"Known interface Id changed: OldID = {dInterface.DiscoveredInterfaceId}; NewID = {newDInterface.DiscoveredInterfaceId}");
                    // Removing the match keeps it from pairing with another old interface and
                    // leaves only unmatched interfaces for the New pass.
                    this.newDInterfaces.Remove(newDInterface);
                }
                else
                {
                    Log.Debug("No match found marking as removed...");
                    dInterface.MergedStatus = MergedStatus.Removed;
                    // When the result list is empty, the removed interface keeps its old id and
                    // no remapping is recorded for it, because there is nothing to collide with.
                    if (this.lstDInterfacesResult.Count > 0)
                    {
                        var oldDiscoveredInterfaceId = dInterface.DiscoveredInterfaceId;
                        // The fresh ID is one above the highest ID in the result, which includes
                        // Removed interfaces added earlier; with result IDs up to 40, two
                        // unmatched old interfaces get 41 and then 42.
                        dInterface.DiscoveredInterfaceId = this.lstDInterfacesResult.OrderByDescending(i => i.DiscoveredInterfaceId).First().DiscoveredInterfaceId + 1;
                        this.changedOldInterfaceIds.Add(oldDiscoveredInterfaceId, dInterface.DiscoveredInterfaceId);
                        Log.Debug($"Assigned IDs reassigned: OldId = {oldDiscoveredInterfaceId}; NewId = {dInterface.DiscoveredInterfaceId}");
                    }

                    this.lstDInterfacesResult.Add(dInterface);
                }
            }

            // Old topology entries still hold old interface IDs; they are rewritten here, before
            // MergeTopologyData reads them.
            this.UpdateOldDInterfaceIds();

            // The entries left here are new interfaces that no old interface matched.
            this.newDInterfaces.ForEach(item =>
            {
                var newInstance = this.lstDInterfacesResult.First(res => res.DiscoveredInterfaceId.Equals(item.DiscoveredInterfaceId));
                Log.Debug($"No match found marking as New: DiscoveredNodeId = {newInstance.DiscoveredNodeId}, DiscoveredInterfaceId = {newInstance.DiscoveredInterfaceId}; IfIndex = {newInstance.InterfaceIndex}; ifName = {newInstance.InterfaceName}");
                newInstance.MergedStatus = MergedStatus.New;
            });
        }

        /// <summary>
        /// Rewrites the mapped and source interface IDs of old topology entries through
        /// changedOldInterfaceIds; null IDs and IDs without a mapping stay as they are. Each field
        /// is looked up once, so an ID is never remapped twice even when its new value is itself a
        /// key in the map.
        /// </summary>
        private void UpdateOldDInterfaceIds()
        {
            this.oldTopologyEntries.ForEach(item =>
            {
                if (item.MappedInterfaceID.HasValue)
                {
                    int newInterfaceId;
                    if (this.changedOldInterfaceIds.TryGetValue(item.MappedInterfaceID.Value, out newInterfaceId))
                    {
                        Log.Debug($"For connection [SrcN:{item.SourceNodeID};SrcI:{item.SourceInterfaceID};TrgN:{item.MappedNodeID};TrgI:{item.MappedInterfaceID};Type:{item.ConnectionType}], mapped interface Id changed. OldInterfaceID = {item.MappedInterfaceID}, new InterfaceId = {newInterfaceId}");
                        item.MappedInterfaceID = newInterfaceId;
                    }
                }

                if (item.SourceInterfaceID.HasValue)
                {
                    int newInterfaceId;
                    if (this.changedOldInterfaceIds.TryGetValue(item.SourceInterfaceID.Value, out newInterfaceId))
                    {
                        Log.Debug($"For connection [SrcN:{item.SourceNodeID};SrcI:{item.SourceInterfaceID};TrgN:{item.MappedNodeID};TrgI:{item.MappedInterfaceID};Type:{item.ConnectionType}], source interface Id changed. OldInterfaceID = {item.SourceInterfaceID}, new InterfaceId = {newInterfaceId}");
                        item.SourceInterfaceID = newInterfaceId;
                    }
                }
            });
        }

        /// <summary>
        /// All new nodes start as Known, and unmatched ones are switched to New at the end. Each
        /// old node is matched by the duplicate detectors against the new nodes not yet claimed. A
        /// match hands the old node's custom properties and edit state to the new node and records
        /// old ID to new ID. An unmatched old node is kept as Removed under a fresh ID. Old
        /// interface and topology references are then rewritten, and the maps are backed up and
        /// rewritten in the old store.
        /// </summary>
        private void MergeDiscoveredNodes()
        {
            Log.Debug("Merging nodes...");

            this.lstDNodesResult = this.newDNodes.ToList();
            this.lstDNodesResult.ForEach(n => n.MergedStatus = MergedStatus.Known);
            Log.Debug($"Newly detected nodes count = {this.lstDNodesResult.Count}");

            Log.Debug("Merging detectors initialization started...");
            NtmDuplicateDetectorProvider provider = new NtmDuplicateDetectorProvider();
            IEnumerable<INtmDuplicateDetector> detectors = provider.CreateDetectors();
            Log.Debug("Merging detectors initialization finished...");
            Log.Debug("Detectors merging started...");
            foreach (DiscoveredNodeEntry oldDNode in this.oldDNodes)
            {
                // Detection uses the IP from the node's original data when it has one other than
                // IPAddress.None. The entry's own IP is saved here and put back right after, so
                // only the match sees the swapped value.
                var ipFromCache = oldDNode.IPAddress;
                var nodeFromOriginal = this.oldDNodesOriginalData.FirstOrDefault(n => n.NodeID.Equals(oldDNode.NodeID));

                if (nodeFromOriginal != null && nodeFromOriginal.IPAddress != null && !nodeFromOriginal.IPAddress.Equals(IPAddress.None))
                {
                    oldDNode.IPAddress = nodeFromOriginal.IPAddress;
                }

                Log.Debug($"Processing old node: ID = {oldDNode.NodeID}; IP = {oldDNode.IPAddress}; HostName = {oldDNode.HostName}");
                DiscoveredNodeEntry newDNode = MergeHelper.DetectOldNode(oldDNode, this.newDNodes, detectors);
                oldDNode.IPAddress = ipFromCache;

                if (newDNode != null)
                {
                    Log.Debug($"Found node match: ID = {newDNode.NodeID}; IP = {newDNode.IPAddress}; HostName = {newDNode.HostName}");
                    var mergedNode = this.lstDNodesResult.First(item => item.NodeID.Equals(newDNode.NodeID));
                    // Edited marks a match whose old node was changed by the user;
                    // CopyCustomEditedNodes selects nodes by this status.
                    mergedNode.MergedStatus = oldDNode.IsEditedByUser ? MergedStatus.Edited : MergedStatus.Known;
                    // The new node takes over the old node's custom property objects, re-pointed
                    // at the new node ID.
                    mergedNode.CustomProperties = oldDNode.CustomProperties;
                    foreach (var customProperty in mergedNode.CustomProperties)
                    {
                        customProperty.NetObjectId = mergedNode.NodeID;
                    }

                    this.changedOldNodeIds.Add(oldDNode.NodeID, newDNode.NodeID);
                    Log.Debug($"Known node Id changed: OldID = {oldDNode.NodeID}; NewID = {newDNode.NodeID}");
                    this.newDNodes.Remove(newDNode);
                }
                else
                {
                    oldDNode.MergedStatus = MergedStatus.Removed;
                    Log.Debug("No match found marking as removed...");
                    // With no nodes in the result at all, the removed node keeps its old ID and no
                    // mapping is recorded for it.
                    if (this.lstDNodesResult.Count > 0)
                    {
                        var oldNodeId = oldDNode.NodeID;
                        // The maximum also covers old nodes not yet processed, so the fresh ID
                        // cannot collide with any pending old ID or any new ID. For example, new
                        // IDs 1 to 5 and old IDs 3 and 7, with 7 unmatched, give 8.
                        oldDNode.NodeID = this.lstDNodesResult.Union(this.oldDNodes).Max(i => i.NodeID) + 1;
                        Log.Debug($"Assigned IDs reassigned: OldId = {oldNodeId}; NewId = {oldDNode.NodeID}");
                        foreach (var cp in oldDNode.CustomProperties)
                        {
                            cp.NetObjectId = oldDNode.NodeID;
                        }
                        this.changedOldNodeIds.Add(oldNodeId, oldDNode.NodeID);
                    }

                    this.lstDNodesResult.Add(oldDNode);
                }
            }

            Log.Debug("Detectors merging finished...");

            Log.Debug("Updating Old Node Ids started....");

            // Must run before interface and topology merging, so the old interfaces and
            // connections carry merged node IDs by then.
            this.UpdateOldDNodeIds();
            Log.Debug("Updating Old Node Ids Finished....");

            Log.Debug("Storing merged result started....");

            this.newDNodes.ForEach(item =>
            {
                var i = this.lstDNodesResult.First(res => res.NodeID.Equals(item.NodeID));
                i.MergedStatus = MergedStatus.New;
                Log.Debug($"No match found marking as New: NodeID = {i.NodeID}, IP = {i.IPAddress}; HostName = {i.HostName}");

                // Unmatched new nodes get one empty property per old definition, so they carry the
                // same property names and types as the old nodes.
                foreach (var cp in this.oldCustomPropertyDefinitions)
                {
                    i.CustomProperties.Add(new CustomProperty(cp.Item2)
                    {
                        Name = cp.Item1
                    });
                }
            });

            // The backup must be taken before StoreMapData rewrites node IDs in the same objects.
            this.MakeMapDataBackup();

            this.StoreMapData();

            Log.Debug("Storing merged result finished....");
            Log.Debug("Merging nodes finished!");
        }

        /// <summary>
        /// Deep-copies each map by serializing it to XML and reading it back, so later edits to
        /// mapDataList do not reach the backup.
        /// </summary>
        private void MakeMapDataBackup()
        {
            if (this.mapDataList == null)
                return;

            foreach (MapData mapData in this.mapDataList)
            {
                var xml = SerializationHelper.ToXmlString(mapData);
                this.mapDataListBackup.Add(SerializationHelper.FromXmlString<MapData>(xml));
            }
        }

        /// <summary>
        /// Rewrites node IDs in the old interfaces and in the data source, mapped and source fields
        /// of old topology entries; IDs without a mapping stay as they are. Each field is looked up
        /// once, so with mappings 3 to 2 and 2 to 5, a field holding 3 ends as 2, not 5.
        /// </summary>
        private void UpdateOldDNodeIds()
        {
            int newNodeId;

            // Update node Ids for all dInterfaces and TopologyEntries
            this.oldDInterfaces.ForEach(item =>
            {
                if (this.changedOldNodeIds.TryGetValue(item.DiscoveredNodeId, out newNodeId))
                {
                    Log.Debug($"For interface with Id = {item.DiscoveredInterfaceId}, discovered node Id changed. OldNodeID = {item.DiscoveredNodeId}, new NodeId = {newNodeId}");
                    item.DiscoveredNodeId = newNodeId;
                }
            });

            this.oldTopologyEntries.ForEach(item =>
            {
                if (this.changedOldNodeIds.TryGetValue(item.DataSourceNodeID, out newNodeId))
                {
                    Log.Debug($"For connection [SrcN:{item.SourceNodeID};SrcI:{item.SourceInterfaceID};TrgN:{item.MappedNodeID};TrgI:{item.MappedInterfaceID};Type:{item.ConnectionType}], data source node Id changed. OldNodeID = {item.DataSourceNodeID}, new NodeId = {newNodeId}");
                    item.DataSourceNodeID = newNodeId;
                }

                if (this.changedOldNodeIds.TryGetValue(item.MappedNodeID, out newNodeId))
                {
                    Log.Debug($"For connection [SrcN:{item.SourceNodeID};SrcI:{item.SourceInterfaceID};TrgN:{item.MappedNodeID};TrgI:{item.MappedInterfaceID};Type:{item.ConnectionType}], mapped node Id changed. OldNodeID = {item.MappedNodeID}, new NodeId = {newNodeId}");
                    item.MappedNodeID = newNodeId;
                }

                if (this.changedOldNodeIds.TryGetValue(item.SourceNodeID, out newNodeId))
                {
                    Log.Debug($"For connection [SrcN:{item.SourceNodeID};SrcI:{item.SourceInterfaceID};TrgN:{item.MappedNodeID};TrgI:{item.MappedInterfaceID};Type:{item.ConnectionType}], source node Id changed. OldNodeID = {item.SourceNodeID}, new NodeId = {newNodeId}");
                    item.SourceNodeID = newNodeId;
                }
            });
        }

        /// <summary>
        /// Old topology entries already carry merged node and interface IDs at this point.
        /// </summary>
        private void MergeTopologyData()
        {
            this.lstTopologyResult = MergingCalculationResults.MergeTopologyData(this.oldTopologyEntries, this.newTopologyEntries);
        }

        /// <summary>
        /// Deep copy of a node through an XML round trip.
        /// </summary>
        private NodeData CloneNodeData(NodeData nodeData)
        {
            var xml = SerializationHelper.ToXmlString(nodeData);
            return SerializationHelper.FromXmlString<NodeData>(xml);
        }

        /// <summary>
        /// Rewrites node IDs in each map's nodes and edges and stores the map in the old store
        /// right away, before SaveResults is called. An end-point shape survives only when its ID
        /// equals a remapped map node, and it takes that node's new ID; all other shapes are
        /// dropped. With 7 mapped to 8, node 7 and shape 7 both become 8, while shape 5, which
        /// matches no remapped node, is removed.
        /// </summary>
        private void StoreMapData()
        {
            if (this.mapDataList == null) return;

            var mapDAL = new MapDataDAL(((DefaultStorage)this.oldStorage).Connection);

            foreach (var mapData in this.mapDataList.Where(x => x != null))
            {
                Log.DebugFormat("StoreMapData = {0}", mapData);
                var endPoints = mapData.EndPointShapes != null
                    ? mapData.EndPointShapes.ToList()
                    : new List<EndPointData>();
                var unknownNodes = new List<EndPointData>();
                foreach (var node in mapData.Nodes)
                {
                    if (this.changedOldNodeIds.ContainsKey(node.Id))
                    {
                        // The shape is looked up under the old ID, before the node is renamed.
                        var removedUnknown = endPoints.FirstOrDefault(i => i.EndPointDataId == node.Id);
                        node.Id = this.changedOldNodeIds[node.Id];

                        if (removedUnknown != null)
                        {
                            removedUnknown.EndPointDataId = node.Id;
                            unknownNodes.Add(removedUnknown);
                            endPoints.Remove(removedUnknown);
                        }
                    }
                }
                mapData.EndPointShapes = unknownNodes.ToList();

                // Each end of an edge is remapped on its own; ends without a mapping keep their
                // IDs.
                foreach (var connection in mapData.Edges)
                {
                    if (this.changedOldNodeIds.ContainsKey(connection.SourceNodeId))
                    {
                        connection.SourceNodeId = this.changedOldNodeIds[connection.SourceNodeId];
                    }

                    if (this.changedOldNodeIds.ContainsKey(connection.TargetNodeId))
                    {
                        connection.TargetNodeId = this.changedOldNodeIds[connection.TargetNodeId];
                    }
                }
                mapDAL.StoreMapData(mapData);
            }
        }

        /// <summary>
        /// Keeps nodes the user chose not to remove; they arrive under their merged IDs. They,
        /// their interfaces and every connection naming them go back to Known. Because the per-node
        /// result lists were loaded from the new store, these nodes' data is fetched from the old
        /// store by old ID, relabelled with the merged ID and appended. Their original data is
        /// queued for StoreOriginalNodeData.
        /// </summary>
        private void CancelNodeRemoving(List<DiscoveredNodeEntry> rejectedRemovedNodes)
        {
            if (rejectedRemovedNodes == null || rejectedRemovedNodes.Count == 0)
            {
                return;
            }

            foreach (var node in rejectedRemovedNodes)
            {
                Log.Debug($"Keeping old node with new ID: {node.NodeID}");

                this.lstDNodesResult.ForEach(item =>
                {
                    if (item.NodeID == node.NodeID)
                    {
                        item.MergedStatus = MergedStatus.Known;
                    }
                });
                this.lstDInterfacesResult.ForEach(item =>
                {
                    if (item.DiscoveredNodeId == node.NodeID)
                    {
                        item.MergedStatus = MergedStatus.Known;
                    }
                });
                this.lstTopologyResult.ForEach(item =>
                {
                    if (item.SourceNodeID == node.NodeID || item.DataSourceNodeID == node.NodeID || item.MappedNodeID == node.NodeID)
                    {
                        Log.Debug($"Keeping old connection: [SrcN:{item.SourceNodeID};SrcI:{item.SourceInterfaceID};TrgN:{item.MappedNodeID};TrgI:{item.MappedInterfaceID};Type:{item.ConnectionType}]");
                        item.MergedStatus = MergedStatus.Known;
                    }
                });
            }

            // Reverse lookup from old ID to merged ID for each kept node. A removed node that kept
            // its old ID because the result was empty has no entry here, so none of its old data
            // is fetched.
            var removedNodes = this.changedOldNodeIds.Where(i => rejectedRemovedNodes.Any(n => n.NodeID.Equals(i.Value))).ToDictionary(i => i.Key, i => i.Value);

            var foundCdpRecords = this.oldFactory.GetDataAccessor<ICdpDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundCdpRecords.Count != 0)
            {
                foundCdpRecords.ForEach(i => { i.NodeId = removedNodes[i.NodeId]; });
                this.lstNodeCiscoCdpResult.AddRange(foundCdpRecords);
            }
            var foundIpAddressRecords = this.oldFactory.GetDataAccessor<IIpAddressesDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundIpAddressRecords.Count != 0)
            {
                foundIpAddressRecords.ForEach(i => { i.NodeId = removedNodes[i.NodeId]; });
                this.lstNodeIPAddressResult.AddRange(foundIpAddressRecords);
            }
            var foundL2EntryRecords = this.oldFactory.GetDataAccessor<IBridgeDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundL2EntryRecords.Count != 0)
            {
                foundL2EntryRecords.ForEach(i => { i.NodeId = removedNodes[i.NodeId]; });
                this.lstNodeL2Result.AddRange(foundL2EntryRecords);
            }
            var foundL3EntryRecords = this.oldFactory.GetDataAccessor<IArpCacheDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundL3EntryRecords.Count != 0)
            {
                foundL3EntryRecords.ForEach(i => { i.NodeId = removedNodes[i.NodeId]; });
                this.lstNodeL3Result.AddRange(foundL3EntryRecords);
            }
            var foundLldpEntryRecords = this.oldFactory.GetDataAccessor<ILldpDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundLldpEntryRecords.Count != 0)
            {
                foundLldpEntryRecords.ForEach(i => { i.NodeId = removedNodes[i.NodeId]; });
                this.lstNodeLldpResult.AddRange(foundLldpEntryRecords);
            }
            var foundMacRecords = this.oldFactory.GetDataAccessor<IMacDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundMacRecords.Count != 0)
            {
                foundMacRecords.ForEach(i => { i.NodeId = removedNodes[i.NodeId]; });
                this.lstNodeMacAddressResult.AddRange(foundMacRecords);
            }
            var foundPortToInterfaceRecords = this.oldFactory.GetDataAccessor<IPortToInterfaceMapDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundPortToInterfaceRecords.Count != 0)
            {
                foundPortToInterfaceRecords.ForEach(i => { i.NodeId = removedNodes[i.NodeId]; });
                this.lstNodePortInterfaceMapsResult.AddRange(foundPortToInterfaceRecords);
            }
            var foundStpRecords = this.oldFactory.GetDataAccessor<IStpDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundStpRecords.Count != 0)
            {
                foundStpRecords.ForEach(i => { i.NodeID = removedNodes[i.NodeID]; });
                this.lstStpEntriesResult.AddRange(foundStpRecords);
            }
            var foundRouteDataRecords = this.oldFactory.GetDataAccessor<IRoutingDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundRouteDataRecords.Count != 0)
            {
                // Dictionary.Add requires that the merged ID has no route data yet.
                foreach (var n in foundRouteDataRecords.Keys)
                {
                    this.routeData.Add(removedNodes[n], foundRouteDataRecords[n]);
                }
            }
            var foundVlanRecords = this.oldFactory.GetDataAccessor<IVlanDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundVlanRecords.Count != 0)
            {
                foundVlanRecords.ForEach(i => { i.NodeId = removedNodes[i.NodeId]; });
                this.vlanEntries.AddRange(foundVlanRecords);
            }
            var foundVimRecords = this.oldFactory.GetDataAccessor<IVimDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundVimRecords.Count != 0)
            {
                foundVimRecords.ForEach(i => { i.NodeId = removedNodes[i.NodeId]; });
                this.lstDpNodesVimResult.AddRange(foundVimRecords);
            }
            var foundPollerRecords = this.oldFactory.GetDataAccessor<IDiscoveredPollersDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundPollerRecords.Count != 0)
            {
                foundPollerRecords.ForEach(i => { i.NetObjectId = removedNodes[i.NetObjectId]; });
                this.lstDPollersResult.AddRange(foundPollerRecords);
            }
            var foundVolumeRecords = this.oldFactory.GetDataAccessor<IDiscoveredVolumesDataAccessor>().FetchAllByNodeIds(removedNodes.Keys.ToArray());
            if (foundVolumeRecords.Count != 0)
            {
                foundVolumeRecords.ForEach(i => { i.DiscoveredNodeId = removedNodes[i.DiscoveredNodeId]; });
                this.lstDVolumesResult.AddRange(foundVolumeRecords);
            }
            // These original-data objects are relabelled in place and later written by
            // StoreOriginalNodeData under the merged ID.
            var foundOriginalRecords = this.oldDNodesOriginalData.Where(n => removedNodes.Keys.Any(k => k == n.NodeID)).ToList();
            if (foundOriginalRecords.Count != 0)
            {
                foundOriginalRecords.ForEach(i => { i.NodeID = removedNodes[i.NodeID]; });
                this.lstDNodesOriginalDataResult.AddRange(foundOriginalRecords);
            }
        }

        /// <summary>
        /// Clears all stored original data, then writes back only lstDNodesOriginalDataResult, so
        /// original data survives only for kept removals and restored custom edits. Each entry
        /// becomes a list of member name, runtime type and value for the fields it overrides.
        /// </summary>
        private void StoreOriginalNodeData()
        {
            this.oldFactory.GetDataAccessor<IDiscoveredNodesOriginalDataAccessor>().ClearData();
            foreach (var n in this.lstDNodesOriginalDataResult)
            {
                var calculatedValues = new List<Tuple<string, Type, object>>();
                // A custom name is recorded by storing the DisplayName value.
                if (!string.IsNullOrEmpty(n.CustomName))
                {
                    calculatedValues.Add(new Tuple<string, Type, object>(ClassMemberHelper.GetMemberName<DiscoveredNodeEntry, string>(x => x.DisplayName), n.DisplayName.GetType(), n.DisplayName));
                }

                if (n.IPAddress != null)
                {
                    calculatedValues.Add(new Tuple<string, Type, object>(ClassMemberHelper.GetMemberName<DiscoveredNodeEntry, IPAddress>(x => x.IPAddress), n.IPAddress.GetType(), n.IPAddress));
                }

                // Roles are saved together with the primary role, as an array.
                if (n.PrimaryRole.HasValue)
                {
                    calculatedValues.Add(new Tuple<string, Type, object>(ClassMemberHelper.GetMemberName<DiscoveredNodeEntry, NodeRole?>(x => x.PrimaryRole), n.PrimaryRole.GetType(), n.PrimaryRole));
                    calculatedValues.Add(new Tuple<string, Type, object>(ClassMemberHelper.GetMemberName<DiscoveredNodeEntry, List<NodeRole>>(x => x.Roles), n.Roles.GetType(), n.Roles.ToArray()));
                }

                if (!string.IsNullOrEmpty(n.NamesHistory))
                {
                    calculatedValues.Add(new Tuple<string, Type, object>(ClassMemberHelper.GetMemberName<DiscoveredNodeEntry, string>(x => x.NamesHistory), n.NamesHistory.GetType(), n.NamesHistory));
                }

                this.oldFactory.GetDataAccessor<IDiscoveredNodesOriginalDataAccessor>().StoreNodeData(n.NodeID, calculatedValues);
            }
        }

        /// <summary>
        /// Runs only when custom edits must not be overwritten. For each Edited node it finds the
        /// old ID through changedOldNodeIds. If both the old node and its original data exist, it
        /// copies the user-edited fields from the old node onto the merged node, moves the original
        /// data to the merged ID and queues it for storage. Custom links between two edited nodes
        /// are then carried over from the old topology.
        /// </summary>
        private void CopyCustomEditedNodes()
        {
            // This query is lazy; it is evaluated again inside the edge check below.
            IEnumerable<DiscoveredNodeEntry> editedNodes = this.lstDNodesResult.Where(n => n.MergedStatus.Equals(MergedStatus.Edited));
            foreach (var node in editedNodes)
            {
                // If no mapping points at the node, FirstOrDefault yields 0 and the next two
                // lookups search for ID 0.
                var oldNodeId = this.changedOldNodeIds.Where(i => i.Value.Equals(node.NodeID)).Select(n => n.Key).FirstOrDefault();
                var nodeFromOriginal = this.oldDNodesOriginalData.FirstOrDefault(n => n.NodeID == oldNodeId);
                var oldNode = this.oldDNodes.FirstOrDefault(n => n.NodeID == oldNodeId);

                if (nodeFromOriginal != null && oldNode != null)
                {
                    node.IsEditedByUser = true;
                    nodeFromOriginal.NodeID = node.NodeID;

                    // Each field is restored only when the original data marks it as overridden;
                    // NamesHistory is always copied.
                    if (nodeFromOriginal.IPAddress != null)
                    {
                        node.IPAddress = oldNode.IPAddress;
                        // The restored IP also gets an IP address record with a fresh GUID.
                        this.lstNodeIPAddressResult.Add(new NodeIPAddress(node.NodeID, node.IP, null, null, Guid.NewGuid()));
                    }
                    if (!string.IsNullOrEmpty(nodeFromOriginal.CustomName))
                    {
                        node.CustomName = oldNode.CustomName;
                    }
                    if (nodeFromOriginal.PrimaryRole.HasValue)
                    {
                        node.PrimaryRole = oldNode.PrimaryRole;
                        node.Roles = oldNode.Roles;
                    }

                    node.NamesHistory = nodeFromOriginal.NamesHistory = oldNode.NamesHistory;

                    this.lstDNodesOriginalDataResult.Add(nodeFromOriginal);
                }

                // Old topology was already remapped, so its node IDs are compared with the merged
                // ID.
                var relatedEdges = this.oldTopologyEntries.Where(e => e.ConnectionType == (int)LinkType.Custom && (e.DataSourceNodeID == node.NodeID || e.MappedNodeID == node.NodeID || e.SourceNodeID == node.NodeID)).ToList();
                if (relatedEdges.Any())
                {
                    foreach (var edge in relatedEdges)
                    {
                        // A custom link is kept only when another edited node sits at one of its
                        // ends. For edited nodes A and B joined by one link, the link is added
                        // while handling A, and the Contains check skips it while handling B.
                        if (editedNodes.Any(n => n.NodeID != node.NodeID && (edge.DataSourceNodeID == n.NodeID || edge.MappedNodeID == n.NodeID || edge.SourceNodeID == n.NodeID)))
                        {
                            node.IsEditedByUser = true;
                            edge.MergedStatus = MergedStatus.Known;
                            if (!this.lstTopologyResult.Contains(edge))
                            {
                                this.lstTopologyResult.Add(edge);
                            }
                        }
                    }
                }
            }
        }
    }
}
