/*
 * Builds one ARP cache record per discovered node from the layer-3 entries in the calculation
 * data, and writes the list to the collections store. Nodes without an IP address are skipped, and
 * each remaining node's IP string keys its entries.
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
    class ArpDataLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();
            var arpEntries = calculationStoreAccessor.GetDataCollection<Layer3Entry>();

            List<ArpCacheInfo> allEntries = new List<ArpCacheInfo>();
            foreach (DiscoveredNodeEntry node in nodes)
            {
                // Skipping here keeps the ToString call below from ever being reached with a null
                // address.
                if (node.IPAddress == null) continue;

                ArpCacheInfo nodeEntries = new ArpCacheInfo {Entries = new List<ArpCacheInfoEntry>(), IpAddress = node.IPAddress.ToString()};
                // The full layer-3 collection is rescanned for every node, so the work grows with
                // nodes times entries. A node with no matches still yields a record with an empty
                // list.
                var nodeArpEntries = arpEntries.Where(e => e.NodeId == node.NodeID).ToList();
                foreach (Layer3Entry e in nodeArpEntries)
                {
                    nodeEntries.Entries.Add(new ArpCacheInfoEntry
                    {
                        IpAddress = e.IpAddress,
                        IfIndex = e.InterfaceIndex,
                        MacAddress = e.MacAddress
                    });
                }
                allEntries.Add(nodeEntries);

            }
            // All records go to the store in a single call after the loop.
            collectionsStore.InsertDataIntoStore(allEntries);
            return;
        }

        public string LoaderName => KnownDataLoaders.ArpDataLoader;

    }
}
