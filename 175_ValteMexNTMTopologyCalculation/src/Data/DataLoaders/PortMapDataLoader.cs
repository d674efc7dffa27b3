/*
 * Maps each discovered node's port-to-interface entries into a PortMapInfo record keyed by the
 * node's IP string. The full list is stored once all nodes are processed, and nodes without an IP
 * address are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Topology.Calculation.Models;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    class PortMapDataLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var portMap = calculationStoreAccessor.GetDataCollection<PortInterfaceMapEntry>();
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();
            List<PortMapInfo> allEntries = new List<PortMapInfo>();
            foreach (DiscoveredNodeEntry node in nodes)
            {
                if (node.IPAddress == null) continue;

                PortMapInfo nodeEntries = new PortMapInfo { IPAddress = node.IPAddress.ToString(), Entries = new List<PortMapInfoEntry>() };

                // The whole port map is rescanned for every node. A node with no rows still gets
                // an empty record.
                var nodePortMap = portMap.Where(e => e.NodeId == node.NodeID).ToList();
                foreach (PortInterfaceMapEntry entry in nodePortMap)
                {
                    // Each row's IfIndex, PortID and VlanID are copied across. A missing VLAN id
                    // becomes 0, so a port with VlanID null is recorded with VLAN 0.
                    nodeEntries.Entries.Add(new PortMapInfoEntry
                    {
                        InterfaceIndex = entry.IfIndex,
                        Port = entry.PortID,
                        VLAN = entry.VlanID ?? 0
                    });
                }
                allEntries.Add(nodeEntries);
            }

            collectionsStore.InsertDataIntoStore(allEntries);
        }

        public string LoaderName => KnownDataLoaders.PortMapDataLoader;
    }
}
