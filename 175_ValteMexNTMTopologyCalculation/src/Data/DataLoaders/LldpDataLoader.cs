/*
 * Gathers LLDP neighbor entries into one LldpInfo record per discovered node that has an IP
 * address, and stores all records at once. It reuses the LldpEntry objects themselves rather than
 * copies.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    class LldpDataLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var lldpEntries = calculationStoreAccessor.GetDataCollection<LldpEntry>();
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();
            List<LldpInfo> allEntries = new List<LldpInfo>();
            foreach (DiscoveredNodeEntry node in nodes)
            {
                // The node's IP string keys the record, so nodes without one are left out
                // entirely.
                if (node.IPAddress == null) continue;

                LldpInfo nodeEntries = new LldpInfo { IpAddress = node.IPAddress.ToString(), Entries = new List<LldpEntry>() };

                // Entries match when NodeId equals the node's NodeID. Every node rescans the full
                // LLDP collection, and a node with none still gets an empty record.
                var nodeLldpEntries = lldpEntries.Where(i => i.NodeId == node.NodeID).ToList();
                foreach (LldpEntry entry in nodeLldpEntries)
                {
                    nodeEntries.Entries.Add(entry);
                }
                allEntries.Add(nodeEntries);
            }

            collectionsStore.InsertDataIntoStore(allEntries);
        }

        public string LoaderName => KnownDataLoaders.LldpDataLoader;
    }
}
