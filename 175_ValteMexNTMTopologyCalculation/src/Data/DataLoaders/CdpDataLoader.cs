/*
 * Collects the CDP neighbor entries reported by each discovered node with an IP address into one
 * record per node, and stores the whole list at once. Unlike the ARP and bridge loaders, it adds
 * the same CdpEntry objects rather than converted copies.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Topology.Calculation;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    class CdpDataLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var cdpEntries = calculationStoreAccessor.GetDataCollection<CdpEntry>();
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();
            List<CdpInfo> allEntries = new List<CdpInfo>();
            foreach (DiscoveredNodeEntry node in nodes)
            {
                // A node without an IP address produces no record, since its address is the
                // record's key.
                if (node.IPAddress == null) continue;

                CdpInfo nodeEntries = new CdpInfo { IpAddress = node.IPAddress.ToString(), Entries = new List<CdpEntry>() };

                // Each node rescans all CDP entries. A node with none still gets a record with an
                // empty list.
                var nodeCdpEntries = cdpEntries.Where(i => i.NodeId == node.NodeID).ToList();
                foreach (CdpEntry entry in nodeCdpEntries)
                {
                    nodeEntries.Entries.Add(entry);
                }
                allEntries.Add(nodeEntries);
            }

            collectionsStore.InsertDataIntoStore(allEntries);
        }

        public string LoaderName => KnownDataLoaders.CdpDataLoader;
    }
}
