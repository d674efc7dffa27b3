/*
 * Groups layer-2 forwarding entries by the discovered node that reported them and stores one
 * bridge record per node that has an IP address. Each record is keyed by that address in string
 * form, and each entry's MAC, port, status and VLAN are copied into a new BridgeEntry.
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
    class BridgeDataLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var bridges = calculationStoreAccessor.GetDataCollection<Layer2Entry>();
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();

            List<BridgeInfo> allEntries = new List<BridgeInfo>();
            foreach (DiscoveredNodeEntry node in nodes)
            {
                if (node.IPAddress == null) continue;

                // Entries is not set in this initializer, so the Add calls below depend on
                // BridgeInfo creating its own list.
                BridgeInfo nodeEntries = new BridgeInfo {IpAddress = node.IPAddress.ToString()};
                // Matching is on NodeId against the node's NodeID. Nodes with no matches still get
                // an empty record.
                var nodeBridges = bridges.Where(e => e.NodeId == node.NodeID).ToList();
                foreach (Layer2Entry e in nodeBridges)
                {
                    nodeEntries.Entries.Add(new BridgeEntry
                    {
                        MacAddress = e.MacAddress,
                        Port = e.Port,
                        Status = e.Status,
                        VlanId = e.VlanId
                    });
                }
                allEntries.Add(nodeEntries);
            }

            collectionsStore.InsertDataIntoStore(allEntries);
        }
        public string LoaderName => KnownDataLoaders.BridgeDataLoader;
    }
}
